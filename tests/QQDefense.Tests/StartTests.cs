/*
 * Starts with OK on the cross-promotion popup, expecting its download URL opened, then after six
 * seconds expects a live enemy on a path block, exactly one unit on a unit block, and the screen
 * showing stage 1 and that unit at level 1.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void SceneStartsWithEnemiesOnThePathAndAUnitOnAUnitBlock()
    {
        Host host = Scene.Start(true, true, "POPUP_CrossPromotion/btn_ok");
        Assert.Equal(GameGlobal.Instance._crossPromotionInfo.downloadUrl, Application.lastOpenedURL);
        host.Wait(6f);

        GameScene scene = host._gameScene;
        Enemy enemy = scene._lstEnemy.First(x => scene.IsAlive(x));
        Assert.Equal(BLOCK_TYPE.ENEMY_PASS, gameutil.GetBlockTypeFamiliy(enemy._path._block._blockInfo.type));
        Block block = scene._map._lstBlock.Single(x => x._unit != null);
        Assert.Equal(BLOCK_TYPE.UNIT, block._blockInfo.type);

        string screen = host.Screen();
        Assert.Contains("AnchorTop/stage = Stage 1", screen);
        Assert.Contains("board: " + block._index + ":1 |", screen);
    }
}

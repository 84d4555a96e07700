/*
 * Runs combat on simulated time: units placed on the board kill enemies, the tests poll in
 * one-second steps for a stage clear or a boss failure, then check gold, round and stage in
 * Scene.Data, the HUD text and the saved in-game data.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class BattleTests
{
    [Fact]
    public void KillsPayGoldRoundsAdvanceAndTheBossClearsTheStage()
    {
        Host host = Scene.Start();
        int clearedStage = 0;
        EH.ON_STAGE_CLEAR += stage => clearedStage = stage;
        for (int i = 0; i < 6; i++)
        {
            host._gameScene.SpawnNewUnit();
        }

        host.Wait(10f);
        Assert.True(Scene.Data._gold > 0);
        Assert.True(Scene.Data._curRound > 1);
        Assert.Contains("AnchorTop/gold/label = " + gameutil.GetNumberString(Scene.Data._gold), host.Screen());
        // Snapshot of the stage-1 non-mimic enemies, used at the end to check that none of them
        // outlives the stage change.
        Enemy[] stage1 = host._gameScene._lstEnemy.Where(x => x._isMimic == false).ToArray();

        // Up to 120 simulated seconds; the clear event reports the new stage, 2.
        for (int i = 0; i < 120 && clearedStage == 0; i++)
        {
            host.Wait(1f);
        }
        Assert.Equal(2, clearedStage);
        Assert.Equal(1, Scene.Data._curRound);
        Assert.Contains("\"_curStage\":2", PlayerPrefs.GetString(PlayerPrefabsKey.INGAME_DATA));
        host.Wait(3f);
        Assert.DoesNotContain(host._gameScene._lstEnemy, x => host._gameScene.IsAlive(x) && stage1.Contains(x));
    }

    [Fact]
    public void TheBossFailsAtThePathEndAndTheHudButtonRetriesIt()
    {
        Host host = Scene.Start();
        bool failed = false;
        EH.ON_BOOS_FAIL += () => failed = true;
        Scene.Data._curUnitSpawnDuration = 1000f;
        // One round before the boss, so ToNextRound enters the boss round.
        Scene.Data._curRound = DataManager.Instance._stageDesiginInfo.bossStageDuration - 1;
        host._gameScene.ToNextRound();
        Assert.True(StageHelper.IsBoss());

        for (int i = 0; i < 60 && failed == false; i++)
        {
            host.Wait(1f);
        }
        Assert.True(failed);
        Assert.True(Scene.Data._canTryBoss);
        Assert.False(StageHelper.IsBoss());
        Assert.DoesNotContain(host._gameScene._lstEnemy, x => x._isBoss && x._state != Enemy.STATE.NONE);

        // After the failure, 30 more seconds must not bring the round forward into the boss again;
        // only btn_boss retries it, and the button then disappears.
        host.Wait(30f);
        Assert.Equal(DataManager.Instance._stageDesiginInfo.bossStageDuration - 1, Scene.Data._curRound);

        Assert.True(host.Click("btn_boss"));
        Assert.False(Scene.Data._canTryBoss);
        Assert.True(StageHelper.IsBoss());
        Assert.DoesNotContain("btn_boss", host.Screen());
    }
}

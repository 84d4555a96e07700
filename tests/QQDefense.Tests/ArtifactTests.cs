/*
 * Checks artifact draws, upgrades, resale and rebirth through Host clicks and direct GameScene
 * calls, reading gas, cash and owned artifacts from Scene.Data. Draw prices come from the gacha
 * table row whose count equals the number of that kind already owned, and resale refunds are
 * compared with table rows plus the upgrade gas spent. Rebirth is expected to reset the run while
 * keeping artifacts, cash and achievements.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ArtifactTests
{
    /// <summary>
    /// Counts artifact kinds in the data table that are legend (true) or not (false); the first
    /// test draws exactly this many legends.
    /// </summary>
    static int KindCount(bool isLegend)
    {
        return DataManager.Instance._dicArtifactInfo.Keys.Count(x => ArtifactHelper.IsLegend(x) == isLegend);
    }

    [Fact]
    public void GachaCostsTheRowOfTheOwnedCountAndDrawsEachArtifactOnce()
    {
        Host host = Scene.Start();
        host.Click("btn_artifact");
        // Pressed with no gas, the draw only shows a toast.
        host.Click("item1/artifact_gacha/btn_upgrade_legend");
        Assert.Contains("[toast] " + StringManager.Instance.Get("msg_not_enough_gas"), Scene._printed);

        Scene.Data._gas = 100000;
        for (int count = 0; count < KindCount(true); count++)
        {
            // Price is read before the click: with 2 legends owned, the row with count 2 gives the
            // buyGas that should be taken.
            long price = DataManager.Instance._lstArtifactGachaLegendInfo.Find(x => x.count == count).buyGas;
            long gas = Scene.Data._gas;
            host.Click("item1/artifact_gacha/btn_upgrade_legend");
            // The gas is expected to leave only after the yes/no popup is confirmed.
            host.Click("POPUP_YesNo/btn_ok");
            Assert.Equal(gas - price, Scene.Data._gas);
            Assert.Equal(count + 1, ArtifactHelper.GetUserArtifactCount(true));
            Assert.Contains("POPUP_ArtifactGacha/desc/name", host.Screen());
            host.Click("POPUP_ArtifactGacha/btn_ok");
        }
        Assert.All(Scene.Data._lstUserArtifact, x => Assert.True(ArtifactHelper.IsLegend(x.id) && x.level == 1));
        // Distinct ids equal the kind count, so no legend was drawn twice.
        Assert.Equal(KindCount(true), Scene.Data._lstUserArtifact.Select(x => x.id).Distinct().Count());

        long before = Scene.Data._gas;
        host.Click("item1/artifact_gacha/btn_upgrade_legend");
        // Once every legend is owned the button shows the max toast and charges nothing; calling
        // ArtifactGacha(true) directly must not charge either.
        Assert.Contains("[toast] " + StringManager.Instance.Get("notice_max_artifact"), Scene._printed);
        Assert.Equal(before, Scene.Data._gas);
        host._gameScene.ArtifactGacha(true);
        Assert.Equal(before, Scene.Data._gas);
        Assert.Equal(0, ArtifactHelper.GetUserArtifactCount(false));
    }

    [Fact]
    public void UpgradeAndResellPayAndRefundGas()
    {
        Host host = Scene.Start();
        Scene.Data._gas = 1000;
        Scene.Data._cash = 100;
        host._gameScene.ArtifactGacha(false);
        host.Click("POPUP_ArtifactGacha/btn_ok");
        User_Artifact art = Scene.Data._lstUserArtifact[0];
        // Upgrade price from level 1, read while the artifact is still at level 1; it is a double,
        // and the assertion truncates it to long.
        double upgradeGas = DataManager.Instance.GetArtifactUpgradeGas(art.id, 1);
        long gas = Scene.Data._gas;
        host.Click("btn_artifact");
        host.Click("item2/artifact/btn_upgrade");
        Assert.Equal(2, art.level);
        Assert.Equal(gas - (long)upgradeGas, Scene.Data._gas);

        // Forcing the maximum level makes the next upgrade a no-op that leaves the gas unchanged.
        art.level = DataManager.Instance._dicArtifactInfo[art.id]._maxLevel;
        gas = Scene.Data._gas;
        host._gameScene.ArtifactUpgrade(art);
        Assert.Equal(gas, Scene.Data._gas);
        // Back to level 2 so the expected refund covers the single upgrade actually paid.
        art.level = 2;

        host.Click("menu/List/pivot/ScrollView/grid/item2");
        host.Click("bg_recell/btn_recell");
        host.Click("POPUP_YesNo/btn_ok");
        // Expected refund is the first draw price plus that one upgrade; the resale also costs the
        // first sell row's resetCash, so cash 100 falls by it.
        long refund = DataManager.Instance._lstArtifactGachaInfo[0].buyGas + (long)upgradeGas;
        Assert.Equal(gas + refund, Scene.Data._gas);
        Assert.Equal(100 - DataManager.Instance._lstArtifactSellInfo[0].resetCash, Scene.Data._cash);
        Assert.Empty(Scene.Data._lstUserArtifact);

        // With the first gacha row removed, the next resale is expected to refund the last row's
        // buyGas.
        DataManager.Instance._lstArtifactGachaInfo.RemoveAt(0);
        host._gameScene.ArtifactGacha(false);
        host.Click("POPUP_ArtifactGacha/btn_ok");
        gas = Scene.Data._gas;
        host.Click("menu/List/pivot/ScrollView/grid/item2");
        host.Click("bg_recell/btn_recell");
        host.Click("POPUP_YesNo/btn_ok");
        Assert.Equal(gas + DataManager.Instance._lstArtifactGachaInfo[^1].buyGas, Scene.Data._gas);
    }

    [Fact]
    public void RebirthGivesGasAndResetsTheRunButKeepsArtifactsWalletsAndAchievements()
    {
        Host host = Scene.Start();
        Scene.Data._gas = 1000;
        host._gameScene.ArtifactGacha(false);
        host.Click("POPUP_ArtifactGacha/btn_ok");
        host._gameScene.SpawnNewUnit();
        Scene.Data._cash = 50;
        Scene.Data._gold = 500;
        Scene.Data._lstPassiveSkill[0].SetLevel(3);

        // At stage 1 Rebirth(false) is expected to change nothing: the passive level still reads 3
        // afterwards.
        host._gameScene.Rebirth(false);
        Assert.Equal(3, Scene.Data._lstPassiveSkill[0]._level);

        Scene.Data._curStage = DataManager.Instance._stageDesiginInfo.rebirthStage;
        // Expected gas is computed before rebirth, from the stage at which rebirth is allowed.
        long gas = Scene.Data._gas + DataManager.Instance.GetRebirthGas(Scene.Data._curStage);
        host.Click("btn_artifact");
        host.Click("item0/rebirth/btn_upgrade");
        host.Click("POPUP_Rebirth/btn_ok");
        Assert.Equal(gas, Scene.Data._gas);
        Assert.Equal(1, Scene.Data._curStage);
        Assert.Equal(1, Scene.Data._curRound);
        Assert.Equal(0, Scene.Data._gold);
        // Cash and the artifact are kept; gold, stage, round, passive levels and units are reset.
        Assert.Equal(50, Scene.Data._cash);
        Assert.Single(Scene.Data._lstUserArtifact);
        Assert.All(Scene.Data._lstPassiveSkill, x => Assert.Equal(1, x._level));
        Assert.Empty(Scene.Data._lstUnitData);
        Assert.DoesNotContain(host._gameScene._map._lstBlock, x => x._unit != null);
        Assert.Equal(1, AchivementHelper.GetUserAchivementInfo(ACHIVEMENT_TYPE.REBIRTH_COUNT).value);
        // The reset must also be saved: the stored in-game JSON holds stage 1.
        Assert.Contains("\"_curStage\":1", PlayerPrefs.GetString(PlayerPrefabsKey.INGAME_DATA));
    }
}

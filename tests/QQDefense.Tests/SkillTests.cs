/*
 * Checks passive upgrades, active skill timing and buffs, and stage locks on menu tabs, using
 * clicks, direct GameScene calls and ClearStage to skip to the next stage. Prices and levels are
 * read from Scene.Data and the saved in-game JSON; skill states move from WAIT to PLAYING to
 * COOLTIME and back to WAIT on simulated time.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class SkillTests
{
    /// <summary>
    /// Puts the run at the boss round and advances, which clears the stage; the extra frame lets
    /// the screen show the unlocks.
    /// </summary>
    static void ClearStage(Host host)
    {
        Scene.Data._curRound = DataManager.Instance._stageDesiginInfo.bossStageDuration;
        host._gameScene.ToNextRound();
        host.Frame();
    }

    [Fact]
    public void UpgradesArePaidInGoldAndRefusedWhenShort()
    {
        Host host = Scene.Start();
        PassiveSkill passive = Scene.Data._lstPassiveSkill[0];
        host.Click("btn_passive");
        host.Click("item0/skill_passive/btn_upgrade");
        Assert.Equal(1, passive._level);
        // The toast is searched in all printed lines joined together.
        Assert.Contains("[toast] " + StringManager.Instance.Get("msg_not_enough_gold"), string.Join("\n", Scene._printed));

        Scene.Data._gold = 100;
        // Price read before the upgrade, since it belongs to the current level.
        double price = passive.GetUpgradeGold();
        host.Click("item0/skill_passive/btn_upgrade");
        Assert.Equal(2, passive._level);
        Assert.Equal(100 - price, Scene.Data._gold);
        Assert.Contains("item0/skill_passive/level = Lv.2", host.Screen());
        // The saved JSON must already hold the new level, e.g. {"id":1,"level":2} for a skill with
        // id 1.
        Assert.Contains("{\"id\":" + passive._id + ",\"level\":2}", PlayerPrefs.GetString(PlayerPrefabsKey.INGAME_DATA));
    }

    [Fact]
    public void ASkillPlaysCoolsDownAndWaitsWithItsBuffOnlyWhilePlaying()
    {
        Host host = Scene.Start();
        ActiveSkill skill = Scene.Data._lstActiveSkill.Find(x => x._info.type == ACTIVE_SKILL_TYPE.ATTACK_POWER_INCREASE);
        Assert.Equal(ActiveSkill.STATE.WAIT, skill._state);
        Assert.Equal(1d, StageHelper._attackPowerBuffRatio);

        host.Click("skill" + (Scene.Data._lstActiveSkill.IndexOf(skill) + 1) + "/icon_bg");
        Assert.Equal(ActiveSkill.STATE.PLAYING, skill._state);
        // While playing the buff ratio is 1 plus value percent, e.g. value 20 gives 1.2, compared
        // to 5 decimal places.
        Assert.Equal(1d + skill._value * 0.01, StageHelper._attackPowerBuffRatio, 5);
        Assert.Contains("buffs/UI_AdjustedBuff/progress/label", host.Screen());

        // Each wait adds 0.1 s so the state change has surely passed.
        host.Wait(skill._duration + 0.1f);
        Assert.Equal(ActiveSkill.STATE.COOLTIME, skill._state);
        Assert.Equal(1d, StageHelper._attackPowerBuffRatio);
        Assert.DoesNotContain("UI_AdjustedBuff", host.Screen());

        host.Wait(skill._cooldown + 0.1f);
        Assert.Equal(ActiveSkill.STATE.WAIT, skill._state);
    }

    [Fact]
    public void TabsStayLockedUntilTheirStageAndLightANewMarkWhenAStageClearUnlocksSomething()
    {
        Host host = Scene.Start();
        // Before stage 2 the active tab shows the stage it needs.
        Assert.Contains("menu/tab/btn_active/disable/label = Stage 2", host.Screen());
        ActiveSkill locked = Scene.Data._lstActiveSkill.Find(x => x._info.activeStage == 2);
        Assert.False(locked.IsActive());

        ClearStage(host);
        string screen = host.Screen();
        Assert.DoesNotContain("btn_active/disable", screen);
        Assert.Contains("menu/tab/btn_active/new", screen);
        Assert.Contains("menu/tab/btn_artifact/disable", screen);
        Assert.Equal(ActiveSkill.STATE.WAIT, locked._state);

        host.Click("btn_active");
        Assert.DoesNotContain("btn_active/new", host.Screen());
        // Opening the tab clears both the new mark and its red ball; the second click closes the
        // list.
        Assert.False(RedBallHelper.GetActiveRedBall(RedBallHelper.TYPE.ACTIVE_SKILL));
        host.Click("btn_active");
        Assert.DoesNotContain("menu/List", host.Screen());

        // Rebirth(true) is expected to unlock the artifact tab at once.
        host._gameScene.Rebirth(true);
        host.Frame();
        Assert.DoesNotContain("btn_artifact/disable", host.Screen());

        // One stage below the second artifact unlock stage, so clearing reaches it and lights the
        // artifact tab's new mark.
        Scene.Data._curStage = DataManager.Instance._dicArtifactStageInfo.Values.ElementAt(1).stage - 1;
        ClearStage(host);
        Assert.Contains("menu/tab/btn_artifact/new", host.Screen());
    }

    [Fact]
    public void ARebirthEndsThePlayingSkillAndItsBuff()
    {
        Host host = Scene.Start();
        host.Click("skill1/icon_bg");
        // Clicking debug btn1 while skill1 plays must remove the buff display.
        host.Click("debug/AnchorTop/btns/btn1");
        Assert.DoesNotContain("UI_AdjustedBuff", host.Screen());
    }
}

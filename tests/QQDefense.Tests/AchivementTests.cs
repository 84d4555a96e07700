/*
 * Checks achievement progress and rewards by driving a started scene through the Host and reading
 * its text screen and Scene.Data. The first test lets placed units kill enemies until the
 * monster-kill count meets its level-1 goal, then checks the completion event, the alarm popup, a
 * later goal reached by setting the count directly, and the fusion counter after a merge drag. The
 * second presses the reward button before the goal, at it, and again after taking it.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class AchivementTests
{
    [Fact]
    public void KillsAndFusionsCountAndAReachedGoalShowsTheAlarm()
    {
        Host host = Scene.Start();
        User_Achivement kill = AchivementHelper.GetUserAchivementInfo(ACHIVEMENT_TYPE.MONSTER_KILL);
        AchivementLevelInfo goal = DataManager.Instance.GetAchivementLevelInfo(kill.id, 1);
        AchivementLevelInfo completed = null;
        EH.ON_ACHIVEMENT_COMPLETED += info => completed = info;
        for (int i = 0; i < 6; i++)
        {
            host._gameScene.SpawnNewUnit();
        }
        // Polls in half-second steps for up to 30 simulated seconds, stopping once kills reach the
        // goal.
        for (int i = 0; i < 60 && kill.value < goal.value; i++)
        {
            host.Wait(0.5f);
        }
        Assert.Same(goal, completed);
        Assert.Contains("Popup_AchivementAlram/AnchorTop/pivot/Sprite/Sprite/label = " + StringManager.Instance.GetAchivementDesc(kill.id, 1), host.Screen());

        AchivementLevelInfo goal2 = DataManager.Instance.GetAchivementLevelInfo(kill.id, 2);
        // Setting value past the level-2 goal is expected to fire the completion event again
        // without any waiting.
        kill.value = goal2.value + 1;
        Assert.Same(goal2, completed);

        Block[] full = host._gameScene._map._lstBlock.Where(x => x._unit != null).ToArray();
        // Drags the first filled block onto another holding a unit of the same level, which should
        // count as one fusion.
        host.Drag(full[0]._index, full.First(x => x != full[0] && x._unit._level == full[0]._unit._level)._index);
        Assert.Equal(1, AchivementHelper.GetUserAchivementInfo(ACHIVEMENT_TYPE.UNIT_FUSION).value);
    }

    [Fact]
    public void ARewardIsGivenOnceAndOnlyAfterItsGoal()
    {
        Host host = Scene.Start();
        User_Achivement kill = AchivementHelper.GetUserAchivementInfo(ACHIVEMENT_TYPE.MONSTER_KILL);
        AchivementLevelInfo goal = DataManager.Instance.GetAchivementLevelInfo(kill.id, 1);
        host.Click("btn_achivement");
        // Before the goal the reward button pays nothing, so cash stays 0.
        host.Click("item0/btn_reward");
        Assert.Equal(0, Scene.Data._cash);

        kill.value = goal.value;
        host.Click("item0/btn_reward");
        Assert.Equal(goal.rewardCash, Scene.Data._cash);
        Assert.Equal(1, kill.level);
        Assert.Contains("POPUP_AchivementReward/icon/label = " + goal.rewardCash, host.Screen());
        // The row then shows progress against the level-2 goal, e.g. "100/300" for goals of 100
        // and 300.
        Assert.Contains("item0/level/value = " + goal.value + "/" + DataManager.Instance.GetAchivementLevelInfo(kill.id, 2).value, host.Screen());

        host.Click("POPUP_AchivementReward/btn_ok");
        // Pressing again after closing the popup must pay nothing more.
        host.Click("item0/btn_reward");
        Assert.Equal(goal.rewardCash, Scene.Data._cash);
        Assert.False(AchivementHelper.CanGetReward(kill));
    }
}

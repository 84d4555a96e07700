/*
 * Saves a game by quitting the Host and starts again with Scene.Start(false), which keeps the same
 * save folder, so the second host loads what the first one wrote. The first test compares wallets,
 * skill levels and states, artifacts, the achievement count and the board line of the screen
 * before and after; the second checks that a fever skill still playing when saved resumes and
 * merges units shortly after loading.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class SaveTests
{
    [Fact]
    public void AContinuedGameHasTheSameStageWalletsSkillsArtifactsAchievementsAndUnits()
    {
        Host host = Scene.Start();
        Scene.Data._curStage = 3;
        Scene.Data._cash = 70;
        Scene.Data._gas = 500;
        host._gameScene.ArtifactGacha(false);
        host.Click("POPUP_ArtifactGacha/btn_ok");
        host._gameScene.SpawnNewUnit();
        host._gameScene.SpawnNewUnit();
        host._gameScene.SpawnNewUnit();
        host.Wait(0.5f);
        Block[] full = host._gameScene._map._lstBlock.Where(x => x._unit != null).ToArray();
        // Both blocks hold freshly spawned level-1 units, so this drag is expected to make the
        // level-2 unit checked after loading.
        host.Drag(full[0]._index, full[1]._index);
        Scene.Data._gold = 1000;
        host._gameScene.UpgradePassiveSkill(Scene.Data._lstPassiveSkill[0]._id);
        host._gameScene.UseSkill(Scene.Data._lstActiveSkill[0]._id);
        AchivementHelper.GetUserAchivementInfo(ACHIVEMENT_TYPE.MONSTER_KILL).value = 7;
        // The board summary is the last screen line; the part before the first '|' holds entries
        // such as "board: 5:1 " (block index, unit level).
        string board = host.Screen().Split('\n').Last().Split('|')[0];
        host.Quit();

        host = Scene.Start(false);
        Assert.Equal(3, Scene.Data._curStage);
        Assert.Equal(70, Scene.Data._cash);
        Assert.Equal(2, Scene.Data._lstPassiveSkill[0]._level);
        Assert.Equal(ActiveSkill.STATE.PLAYING, Scene.Data._lstActiveSkill[0]._state);
        Assert.Contains("skill1/lblTime", host.Screen());
        Assert.Single(Scene.Data._lstUserArtifact);
        Assert.Equal(7, AchivementHelper.GetUserAchivementInfo(ACHIVEMENT_TYPE.MONSTER_KILL).value);
        Assert.Equal(board, host.Screen().Split('\n').Last().Split('|')[0]);
        Assert.Contains(host._gameScene._map._lstBlock, x => x._unit != null && x._unit._level == 2);
    }

    [Fact]
    public void AFeverSkillPlayingWhenSavedMergesAfterTheContinueAtItsLevelsSpeed()
    {
        Host host = Scene.Start();
        Scene.Data._curUnitSpawnDuration = 1000f;
        Scene.Data._curStage = 3;
        // At the boss round, ToNextRound moves past stage 3 with the same steps as
        // SkillTests.ClearStage.
        Scene.Data._curRound = DataManager.Instance._stageDesiginInfo.bossStageDuration;
        host._gameScene.ToNextRound();
        ActiveSkill fever = Scene.Data._lstActiveSkill.Find(x => x._info.type == ACTIVE_SKILL_TYPE.FEVER_TIME);
        Scene.Data._gold = 1000;
        host._gameScene.UpgradeActiveSkill(fever._id);
        host._gameScene.UpgradeActiveSkill(fever._id);
        host._gameScene.SpawnNewUnit();
        host._gameScene.SpawnNewUnit();
        // Skill buttons are numbered from 1, so list index 0 maps to "skill1".
        host.Click("skill" + (Scene.Data._lstActiveSkill.IndexOf(fever) + 1) + "/icon_bg");
        host.Quit();

        host = Scene.Start(false);
        Assert.Contains("skill" + (Scene.Data._lstActiveSkill.FindIndex(x => x._id == fever._id) + 1) + "/progress_active", host.Screen());
        host.Wait(0.8f);
        // 0.8 s after loading a level-2 unit must appear, i.e. the two level-1 units merged at the
        // upgraded fever speed.
        Assert.Matches(@"board: \d+:2 \|", host.Screen());
    }
}

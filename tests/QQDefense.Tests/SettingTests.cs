/*
 * Checks the settings popup, tutorials and the back key through Host clicks and the text screen.
 * Settings changes are expected to reach PlayerPrefs at once and show again when the popup
 * reopens; tutorials run with Scene.Start(true, false) so their prefs are not preset.
 */
using UnityEngine;
using Xunit;

public class SettingTests
{
    [Fact]
    public void TheLanguageButtonSwitchesTheHudTextsAndTheSlidersKeepTheirVolumes()
    {
        Host host = Scene.Start();
        host.Click("btn_setting");
        host.Slide("pivot/music", 0.3f);
        Assert.Equal(0.3f, PlayerPrefs.GetFloat(PlayerPrefabsKey.VOLUME_BGM));
        Assert.Contains("AnchorTop/btn_setting/label = Settings", host.Screen());

        host.Click("pivot/language");
        // The language button is expected to switch to Korean and redraw HUD labels immediately.
        Assert.Contains("AnchorTop/btn_setting/label = 설정", host.Screen());
        Assert.Contains("pivot/language/lblLang = 한국어", host.Screen());
        Assert.Equal((int)StringManager.LANG_TYPE.KR, PlayerPrefs.GetInt(PlayerPrefabsKey.LANG_TYPE));

        host.Back();
        host.Wait(0.5f);
        host.Click("btn_setting");
        Assert.Contains("pivot/music [0.30]", host.Screen());
    }

    [Fact]
    public void ATutorialShowsOnceStopsTimeAndStepsOnTouchesASecondApart()
    {
        Host host = Scene.Start(true, false);
        host._gameScene.SpawnNewUnit();
        host.Frame();
        // After one frame the tutorial is up and has frozen game time with a time scale of 0.
        Assert.Equal(0f, Time.timeScale);
        Assert.Contains("TUTORIAL_MENU_DESC/step1", host.Screen());

        // A touch right away does not advance; touches must be more than a second apart, hence the
        // 1.1 s waits.
        host.Click("collider");
        Assert.Contains("TUTORIAL_MENU_DESC/step1", host.Screen());
        host.Wait(1.1f);
        host.Click("collider");
        Assert.Contains("TUTORIAL_MENU_DESC/step2", host.Screen());
        host.Wait(1.1f);
        host.Click("collider");
        Assert.DoesNotContain("TUTORIAL_MENU_DESC", host.Screen());
        Assert.Equal(1f, Time.timeScale);

        // A second spawn shows no tutorial: it appears only once.
        host._gameScene.SpawnNewUnit();
        host.Frame();
        Assert.DoesNotContain("TUTORIAL_MENU_DESC", host.Screen());
    }

    [Fact]
    public void BackClosesTheNewestOpenPopup()
    {
        Host host = Scene.Start();
        host.Wait(0.5f);
        User_Achivement kill = AchivementHelper.GetUserAchivementInfo(ACHIVEMENT_TYPE.MONSTER_KILL);
        kill.value = DataManager.Instance.GetAchivementLevelInfo(kill.id, 1).value;
        host.Click("btn_achivement");
        host.Click("item0/btn_reward");
        // Back closes only the newest popup, the reward one, leaving the achievement list open; a
        // second Back closes that and releases the input lock.
        host.Back();
        host.Wait(0.5f);
        Assert.DoesNotContain("POPUP_AchivementReward", host.Screen());
        Assert.Contains("POPUP_Achivement", host.Screen());

        host.Back();
        host.Wait(0.5f);
        Assert.DoesNotContain("POPUP_Achivement", host.Screen());
        Assert.False(InputManager.Instance._lock);
    }
}

using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

public class ShopTests
{
    static UserClickBuffInfo WaitForBuff(Host host, USER_CLICK_BUFF_STATE state)
    {
        // Polls up to 60 s of game time, one second at a time; gives null if no buff reaches the
        // state.
        for (int i = 0; i < 60; i++)
        {
            UserClickBuffInfo info = ClickBuffManager.Instance._lstUserClickBuffInfo.Find(x => x.state == state);
            if (info != null)
            {
                return info;
            }
            host.Wait(1f);
        }
        return null;
    }

    static void OnlyBuff(CLICK_BUFF_TYPE type)
    {
        // Weight 10 for the chosen type and 0 for all others, so only that type can be offered.
        DataManager.Instance._lstClickBuffInfo.ForEach(x => x.prob = x.type == type ? 10 : 0);
    }

    [Fact]
    public void ShopItemsArePaidInCashRefusedWhenShortAndFusionOnlyOnce()
    {
        Host host = Scene.Start();
        host.Click("btn_shop");
        host.Click("item0/shop/btn_buy");
        Assert.Contains("[toast] " + StringManager.Instance.Get("msg_not_enough_cash"), Scene._printed);
        Assert.Equal(0, Scene.Data._gold);

        Scene.Data._cash = 1000;
        ShopInfo gold = DataManager.Instance._lstShopInfo[0];
        host.Click("item0/shop/btn_buy");
        Assert.Equal(1000 - gold.price, Scene.Data._cash);
        // Gold paid is stage 1, round 1 total enemy gold times the item's value.
        Assert.Equal(gameutil.GetEnemyTotalGold(1, 1) * gold.value, Scene.Data._gold);
        Assert.Contains("[toast] " + StringManager.Instance.GetItemCount(ITEM_TYPE.GOLD, Scene.Data._gold), Scene._printed);

        // The first click buys fusion; the second must be refused with no charge.
        host.Click("item1/shop/btn_buy");
        long cash = Scene.Data._cash;
        host.Click("item1/shop/btn_buy");
        Assert.Equal(cash, Scene.Data._cash);
        Assert.Contains("[toast] " + StringManager.Instance.Get("msg_already_fusion"), Scene._printed);
        Assert.True(ClickBuffManager.Instance.HasBuffType(CLICK_BUFF_TYPE.FUSION));
        // The cash after the purchase must already be saved.
        Assert.Contains("\"_cash\":" + cash, PlayerPrefs.GetString(PlayerPrefabsKey.INGAME_DATA));

        host.Click("item3/shop/btn_buy");
        // Item 3 opens the cross-promotion download link instead of charging.
        Assert.Equal(GameGlobal.Instance._crossPromotionInfo.downloadUrl, Application.lastOpenedURL);
    }

    [Fact]
    public void AClickBuffWaitsGoesUnclickedAndWhenClickedWorksForItsDuration()
    {
        Host host = Scene.Start();
        OnlyBuff(CLICK_BUFF_TYPE.ATTACK_SPEED_INCRESE);
        UserClickBuffInfo buff = WaitForBuff(host, USER_CLICK_BUFF_STATE.WAIT_CLICK);
        Assert.Contains("pivotClickBuff/UI_ClickBuff/ani/ico", host.Screen());
        // A buff left unclicked must disappear after remainTime; the extra 0.5 s is a margin.
        host.Wait(DataManager.Instance._clickBuffDataInfo.remainTime + 0.5f);
        Assert.Equal(USER_CLICK_BUFF_STATE.NONE, buff.state);
        Assert.DoesNotContain("UI_ClickBuff", host.Screen());

        buff = WaitForBuff(host, USER_CLICK_BUFF_STATE.WAIT_CLICK);
        host.Click("UI_ClickBuff/ani/ico");
        Assert.Equal(USER_CLICK_BUFF_STATE.ON_BUFF, buff.state);
        Assert.True(StageHelper._attackDurationBuffRatio > 1f);
        Assert.Contains("UI_ClickBuff/PI_COOLTIME/UI_CoolTime/lblTime", host.Screen());
        host.Wait(buff.info.duration + 0.5f);
        Assert.Equal(1f, StageHelper._attackDurationBuffRatio);
        Assert.DoesNotContain(ClickBuffManager.Instance._lstUserClickBuffInfo, x => x == buff);
    }

    [Fact]
    public void AdBuffsNeedAReadyAdAndPayAfterASuccessfulOne()
    {
        Host host = Scene.Start();
        Scene.Data._curUnitSpawnDuration = 1000f;
        OnlyBuff(CLICK_BUFF_TYPE.GOLD);
        // Below adUnlockStage the gold buff is never offered in the 60 s polled.
        Assert.Null(WaitForBuff(host, USER_CLICK_BUFF_STATE.WAIT_CLICK));
        Scene.Data._curStage = DataManager.Instance._stageDesiginInfo.adUnlockStage;
        host.Click("btn_shop");
        host.Click("item2/shop/btn_buy");
        // With no ad ready, item 2 shows ad_empty and must not give fusion.
        Assert.Contains("[toast] " + StringManager.Instance.Get("ad_empty"), Scene._printed);
        Assert.False(ClickBuffManager.Instance.HasBuffType(CLICK_BUFF_TYPE.FUSION));
        host.Click("btn_shop");

        // From here an ad is ready and always finishes.
        Advertisement.SetTestState(true, ShowResult.Finished);
        UserClickBuffInfo buff = WaitForBuff(host, USER_CLICK_BUFF_STATE.WAIT_CLICK);
        // Expected gold is worked out before the click from the current total enemy gold times the
        // buff's value, and compared to 5 decimals.
        double gold = Scene.Data._gold + StageHelper.GetEnemyTotalGold() * buff.info.value;
        host.Click("UI_ClickBuff/ani/ico");
        host.Click("POPUP_YesNo/btn_ok");
        Assert.Equal(USER_CLICK_BUFF_STATE.ON_BUFF, buff.state);
        host.Wait(2f);
        Assert.Equal(gold, Scene.Data._gold, 5);
    }

    [Fact]
    public void AClickPastTheStageLimitAndTheDelayShowsAnInterstitialTwoSecondsLater()
    {
        Host host = Scene.Start();
        StageDesignInfo design = DataManager.Instance._stageDesiginInfo;
        // Probability 100 makes the achievement click always ask for an interstitial.
        design.interstitialAchivementProb = 100;
        Scene.Data._curStage = design.interstitialStageLimit;
        // Moving the resume time back by the delay makes the delay count as already passed.
        GameGlobal.Instance._onApplicationPauseFalseTime -= design.interstitialDelay;
        Advertisement.SetTestState(true, ShowResult.Finished);
        // Ads write to stdout, so the console is captured to see that nothing shows by 1.9 s and
        // the video shows by 2.1 s.
        TextWriter stdout = Console.Out;
        StringWriter console = new StringWriter();
        Console.SetOut(console);
        host.Click("btn_achivement");
        host.Wait(1.9f);
        string before = console.ToString();
        host.Wait(0.2f);
        // Restored before the asserts, so a failing assert does not leave stdout redirected.
        Console.SetOut(stdout);
        Assert.DoesNotContain("[Ad] ", before);
        Assert.Contains("[Ad] video", console.ToString());
    }
}

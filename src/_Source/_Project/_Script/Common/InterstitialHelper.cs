/*
 * Listens for button clicks and, when allowed, shows an interstitial two seconds later through a
 * coroutine run on GameGlobal. A click passes only after the stage limit is reached, the resume
 * delay has elapsed and the cooldown since the last show is over. It then needs a per-button
 * probability roll. Initialize must be called to subscribe.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public static class InterstitialHelper
{
    /// <summary>
    /// UTC time of the last show that actually happened; it starts at 0 and is set only inside
    /// Co_Show.
    /// </summary>
    static long _lastShowTime;
    static IEnumerator _coShow;

    public static void Initialize()
    {
        RegisterEvent();
        // Creates the enumerator without starting it; the click handler stops any stored one
        // before making a fresh one.
        _coShow = Co_Show();
    }

    static void RegisterEvent()
    {
        // Removing before adding keeps one subscription even if Initialize runs more than once.
        EH.ON_CLICK_BUTTON -= ON_CLICK_BUTTON;
        EH.ON_CLICK_BUTTON += ON_CLICK_BUTTON;
    }

    static void ON_CLICK_BUTTON(CLICK_BUTTON_TYPE type)
    {
        StageDesignInfo designInfo = DataManager.Instance._stageDesiginInfo;
        long now = TimeManager.GetCurrntUTCTime();
        if (StageHelper._curStage < designInfo.interstitialStageLimit)
        {
            return;
        }
        if (now < GameGlobal.Instance._onApplicationPauseFalseTime + designInfo.interstitialDelay)
        {
            return;
        }
        if (now < _lastShowTime + designInfo.interstitialCoolTime)
        {
            return;
        }

        // Button types not listed keep prob 0. The ad goes on only when prob is at least the
        // util.Random(1, 100) roll.
        int prob = 0;
        switch (type)
        {
            case CLICK_BUTTON_TYPE.ACHIVEMENT:
                prob = designInfo.interstitialAchivementProb;
                break;
            case CLICK_BUTTON_TYPE.ACHIVEMENT_REWARD:
                prob = designInfo.interstitialAchivementRewardProb;
                break;
            case CLICK_BUTTON_TYPE.SKILL:
                prob = designInfo.interstitialSkillProb;
                break;
            case CLICK_BUTTON_TYPE.SKILL_UPGRADE:
                prob = designInfo.interstitialSkillUpgradeProb;
                break;
        }

        if (prob < util.Random(1, 100))
        {
            return;
        }

        // Only one pending show exists: a new passing click restarts the two-second wait.
        if (_coShow != null)
        {
            GameGlobal.Instance.StopCoroutine(_coShow);
            _coShow = null;
        }
        _coShow = Co_Show();
        GameGlobal.Instance.StartCoroutine(_coShow);
    }

    static IEnumerator Co_Show()
    {
        yield return new WaitForSeconds(2.0f);
        // In the editor a YesNo popup stands in for the ad and still starts the cooldown.
        if (Application.isEditor)
        {
            PopupManager.Show<Popup_YesNo>(new Popup_YesNo.ARG
            {
                _msg = "Show:Interstital"
            });
            _lastShowTime = TimeManager.GetCurrntUTCTime();
        }
        else if (AdManager.Instance.ShowInterstial())
        {
            _lastShowTime = TimeManager.GetCurrntUTCTime();
        }
        _coShow = null;
    }
}

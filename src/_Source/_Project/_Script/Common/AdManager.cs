/*
 * A lazily created singleton around Unity Ads. Rewarded videos use one placement and report a
 * result plus the requested reward type through a callback. Interstitials use another placement
 * and have no callback.
 */
using System;
using UnityEngine;
using UnityEngine.Advertisements;

public class AdManager : MonoBehaviour
{
    public enum AD_REWARD_TYPE
    {
        NONE,
        CASH_5,
    }

    public enum AD_SHOW_RESULT
    {
        SUCCESS,
        SKIPPED,
        FAILED,
        NOT_READY,
    }

    const string PLACEMENT_REWARD = "rewardedVideo";
    const string PLACEMENT_INTERSTITIAL = "video";

    static AdManager _instance;
    /// <summary>
    /// The first access creates a new GameObject. It is not marked DontDestroyOnLoad here, so a
    /// scene load can destroy it, and a later access then creates another.
    /// </summary>
    public static AdManager Instance
    {
        get
        {
            if (_instance == null)
            {
                GameObject go = new GameObject("AdManager");
                _instance = go.AddComponent<AdManager>();
            }
            return _instance;
        }
    }

    public bool IsAbleShowAnyVideoAd()
    {
        // Readiness is judged from the rewarded placement alone.
        return Advertisement.IsReady(PLACEMENT_REWARD);
    }

    public void ShowAd(AD_REWARD_TYPE type, Action<AD_SHOW_RESULT, AD_REWARD_TYPE> cb)
    {
        if (IsAbleShowAnyVideoAd() == false)
        {
            // When no ad is ready, a toast is shown and the callback gets NOT_READY at once,
            // without calling Advertisement.Show.
            PopupManager.ShowToastID("ad_empty");
            if (cb != null)
            {
                cb(AD_SHOW_RESULT.NOT_READY, type);
            }
            return;
        }

        ShowOptions options = new ShowOptions();
        options.resultCallback = (ShowResult result) =>
        {
            // Any result other than Finished or Skipped maps to FAILED.
            AD_SHOW_RESULT r = AD_SHOW_RESULT.FAILED;
            if (result == ShowResult.Finished)
            {
                r = AD_SHOW_RESULT.SUCCESS;
            }
            else if (result == ShowResult.Skipped)
            {
                r = AD_SHOW_RESULT.SKIPPED;
            }
            if (cb != null)
            {
                cb(r, type);
            }
        };
        Advertisement.Show(PLACEMENT_REWARD, options);
    }

    // 전면 광고
    public bool ShowInterstial()
    {
        // Returns false without showing anything when the interstitial is not ready; true means
        // only that Show was called.
        if (Advertisement.IsReady(PLACEMENT_INTERSTITIAL) == false)
        {
            return false;
        }
        Advertisement.Show(PLACEMENT_INTERSTITIAL, new ShowOptions());
        return true;
    }
}

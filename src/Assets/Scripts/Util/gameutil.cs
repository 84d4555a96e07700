/*
 * Game-wide helpers, most of which read GameGlobal's save data and DataManager's tables. They
 * cover wallet checks, artifact gacha prices and ownership, and gold per enemy round. They also
 * supply level colours and short number strings for display, along with UI chores such as placing
 * a blocker behind a popup or removing every popup. GetNumberString and GetUnitString work as a
 * pair to turn large values into about three significant digits plus a suffix.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public static class gameutil
{
    /// <summary>
    /// Ten colours indexed through GetColorIndex, so level 11 reuses level 1's colour.
    /// </summary>
    static Color[] _levelColors =
    {
        Define.COLOR_LEVEL1, Define.COLOR_LEVEL2, Define.COLOR_LEVEL3, Define.COLOR_LEVEL4, Define.COLOR_LEVEL5,
        Define.COLOR_LEVEL6, Define.COLOR_LEVEL7, Define.COLOR_LEVEL8, Define.COLOR_LEVEL9, Define.COLOR_LEVEL10,
    };
    static Color[] _damageLevelColors =
    {
        Define.COLOR_D_LEVEL1, Define.COLOR_D_LEVEL2, Define.COLOR_D_LEVEL3, Define.COLOR_D_LEVEL4, Define.COLOR_D_LEVEL5,
        Define.COLOR_D_LEVEL6, Define.COLOR_D_LEVEL7, Define.COLOR_D_LEVEL8, Define.COLOR_D_LEVEL9, Define.COLOR_D_LEVEL10,
    };

    // 팝업 뒤에 까는 막
    public static void AddLockBack(GameObject goPopup)
    {
        // Finds the lowest depth among all child widgets, inactive ones included; the first widget
        // sets the starting minimum.
        int minDepth = 0;
        UIWidget[] widgets = goPopup.GetComponentsInChildren<UIWidget>(true);
        for (int i = 0; i < widgets.Length; i++)
        {
            if (i == 0 || widgets[i].depth < minDepth)
            {
                minDepth = widgets[i].depth;
            }
        }

        GameObject go = new GameObject("lockBack");
        go.transform.parent = goPopup.transform;
        go.transform.localPosition = Vector3.zero;
        go.transform.localScale = Vector3.one;
        UISprite sp = go.AddComponent<UISprite>();
        sp.spriteName = "lock_back";
        // One below the lowest depth, so the blocker draws behind every widget of the popup: a
        // lowest depth of 10 gives 9. With no widgets the depth is −1.
        sp.depth = minDepth - 1;
    }

    // 광고 보는 동안 지난 시간을 액티브 스킬에 더한다
    public static void AddTicksActiveSkill(long ticks)
    {
        // Ticks are 100 ns units, so 30,000,000 ticks become 3 seconds. Only skills that are
        // playing or cooling down advance; idle skills are left alone.
        float sec = (float)((double)ticks / TimeSpan.TicksPerSecond);
        foreach (ActiveSkill skill in GameGlobal.Instance._ingameData._lstActiveSkill)
        {
            if (skill._state == ActiveSkill.STATE.PLAYING || skill._state == ActiveSkill.STATE.COOLTIME)
            {
                skill._elapsed += sec;
            }
        }
    }

    // 지불은 하지 않음
    public static bool CheckWallet(ITEM_TYPE type, double price, bool showToast)
    {
        InGameData data = GameGlobal.Instance._ingameData;
        double have = 0;
        string msgId = string.Empty;
        // An item type other than gold, cash or gas leaves have at 0 and msgId empty. Any positive
        // price then fails and passes an empty id to the toast.
        switch (type)
        {
            case ITEM_TYPE.GOLD:
                have = data._gold;
                msgId = "msg_not_enough_gold";
                break;
            case ITEM_TYPE.CASH:
                have = data._cash;
                msgId = "msg_not_enough_cash";
                break;
            case ITEM_TYPE.GAS:
                have = data._gas;
                msgId = "msg_not_enough_gas";
                break;
        }

        if (have >= price)
        {
            return true;
        }
        if (showToast)
        {
            PopupManager.ShowToastID(msgId);
        }
        return false;
    }

    // 게임 카메라와 UI 카메라 좌표가 같음
    public static Vector3 GameToUIPos(Vector3 pos)
    {
        return pos;
    }

    public static long GetArtifactGachaPrice(bool isLegend)
    {
        List<ArtifactGachaInfo> lst = isLegend ? DataManager.Instance._lstArtifactGachaLegendInfo : DataManager.Instance._lstArtifactGachaInfo;
        int count = ArtifactHelper.GetUserArtifactCount(isLegend);
        // Picks the row whose count equals the number of artifacts of that grade the player owns.
        // When no row matches, for example when the player owns more than any listed count, the
        // last row's price is reused. An empty table throws.
        ArtifactGachaInfo info = lst.Find(x => x.count == count);
        if (info == null)
        {
            info = lst[lst.Count - 1];
        }
        return info.buyGas;
    }

    public static BLOCK_TYPE GetBlockTypeFamiliy(BLOCK_TYPE type)
    {
        // The start and end tiles of the enemy path map to the plain path type, so callers can
        // treat all three alike.
        if (type == BLOCK_TYPE.ENEMY_PASS_START || type == BLOCK_TYPE.ENEMY_PASS_END)
        {
            return BLOCK_TYPE.ENEMY_PASS;
        }
        return type;
    }

    public static string GetCrossPromotionURL()
    {
        return GameGlobal.Instance._crossPromotionInfo.downloadUrl;
    }

    public static string GetMarketURL()
    {
        return "market://details?id=com.tormedex.qqdefense";
    }

    public static Color GetLevelColor(int level)
    {
        return _levelColors[GetColorIndex(level)];
    }

    public static Color GetDamageLevelColor(int level)
    {
        return _damageLevelColors[GetColorIndex(level)];
    }

    // 10레벨마다 반복
    static int GetColorIndex(int level)
    {
        // Adding 10 before the second modulo keeps the index in 0..9 for zero or negative levels.
        // Level 0 gives ((−1 % 10) + 10) % 10 = 9, and level 23 gives 2.
        return ((level - 1) % 10 + 10) % 10;
    }

    // 버프 없는 일반몹 한 라운드 골드
    public static double GetEnemyTotalGold(int stage, int round)
    {
        StageDesignInfo design = DataManager.Instance._stageDesiginInfo;
        // The enemy row is keyed by StageHelper.GetEnemyStage(stage), not by the stage number
        // itself.
        EnemyInfo info = DataManager.Instance._dicEnemyInfo[StageHelper.GetEnemyStage(stage)];
        // Gold grows geometrically: with a ratio of 1.1, stage 3 gives 1.1² = 1.21, and stage 1 or
        // round 1 gives a factor of 1. The result is spawn count × base gold × both factors.
        double stageRatio = Math.Pow(design.goldIncreaseRatioPerStage, stage - 1);
        double roundRatio = Math.Pow(design.goldIncreaseRatioPerRound, round - 1);
        return DataManager.Instance.GetStageSpawnCount(stage) * info.baseGold * stageRatio * roundRatio;
    }

    // 1234 -> 1.23K, 45678 -> 45.6K (유효숫자 3자리, 버림)
    public static string GetNumberString(double v)
    {
        if (v < 0)
        {
            // A negative value is formatted by its magnitude, with a leading minus.
            return "-" + GetNumberString(-v);
        }
        if (v < 1000)
        {
            // The value is cut off, not rounded, to two decimals, so 12.345 shows as 12.34. The
            // 1e-9 nudge keeps 0.29, which becomes 28.999… when multiplied by 100, from dropping
            // to 0.28.
            return (Math.Floor(v * 100 + 1e-9) / 100).ToString("0.##", CultureInfo.InvariantCulture);
        }

        // unit counts groups of three digits: 45678 has log10 ≈ 4.66, giving unit 1 and x =
        // 45.678. The checks that follow pull x back into [1, 1000) when the logarithm lands just
        // off a power of 1000.
        int unit = (int)Math.Floor(Math.Log10(v) / 3);
        double x = v / Math.Pow(10, unit * 3);
        if (x >= 1000)
        {
            unit++;
            x /= 1000;
        }
        else if (x < 1)
        {
            unit--;
            x *= 1000;
        }

        // The number of decimals keeps three significant digits: 45.678 keeps one and is cut to
        // 45.6 for "45.6K", while 1234 gives 1.234 → "1.23K". The "0.##" format drops trailing
        // zeros, so 100 stays "100".
        int decimals = x >= 100 ? 0 : (x >= 10 ? 1 : 2);
        double p = Math.Pow(10, decimals);
        x = Math.Floor(x * p + 1e-9) / p;
        return x.ToString("0.##", CultureInfo.InvariantCulture) + GetUnitString(unit);
    }

    // K, M, B, T, aa, ab, ac ...
    static string GetUnitString(int unit)
    {
        switch (unit)
        {
            case 1: return "K";
            case 2: return "M";
            case 3: return "B";
            case 4: return "T";
        }
        // Past T, two letters count upward from unit 5: unit 5 is "aa", 6 is "ab", 30 is "az" and
        // 31 is "ba".
        int n = unit - 5;
        return string.Empty + (char)('a' + n / 26) + (char)('a' + n % 26);
    }

    public static bool HasAllArtifact(bool isLegend)
    {
        List<User_Artifact> lstUser = GameGlobal.Instance._ingameData._lstUserArtifact;
        foreach (KeyValuePair<int, ArtifactInfo> kv in DataManager.Instance._dicArtifactInfo)
        {
            // Only entries of the requested grade are checked. The result is true when every one
            // is owned, and also when the table has none of that grade.
            if (ArtifactHelper.IsLegend(kv.Key) != isLegend)
            {
                continue;
            }
            if (lstUser.Exists(x => x.id == kv.Key) == false)
            {
                return false;
            }
        }
        return true;
    }

    public static void HideAllPopup()
    {
        UI_GameScene ui = GameGlobal.Instance._gameScene._ui;
        PopupBase[] popups = ui._pivotPopup.GetComponentsInChildren<PopupBase>(true);
        foreach (PopupBase popup in popups)
        {
            // Destroy 는 프레임 끝에 되므로 먼저 끈다
            popup.gameObject.SetActive(false);
            UnityEngine.Object.Destroy(popup.gameObject);
        }
        // After the popups are gone, the game menu is hidden and the input lock is released.
        ui._gameMenu.Hide();
        InputManager.Instance._lock = false;
    }

    public static IEnumerator PlayAni(Animation ani, string name, Action cb)
    {
        ani.Play(name);
        // Polls once per frame until the Animation stops, then calls cb. The method must run
        // through StartCoroutine to advance.
        while (ani.isPlaying)
        {
            yield return null;
        }
        if (cb != null)
        {
            cb();
        }
    }

    public static void ShowToastGetItem(ITEM_TYPE type, long count)
    {
        PopupManager.ShowToastWallet(type, count);
    }
}

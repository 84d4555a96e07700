/*
 * Tracks achievement progress kept in the in-game save. Clear seeds one level-0 record per
 * achievement table entry. Enemy-death and unit-fusion events raise the matching counters through
 * AddValue, and GetReward pays cash, sets the level, notifies and saves. Initialize removes the
 * handlers before adding them, so calling it more than once still leaves one subscription per
 * event.
 */
using System.Collections.Generic;
using UnityEngine;

public static class AchivementHelper {
    /// <summary>
    /// Reads through to the live save object on every access, so it follows GameGlobal when
    /// _ingameData is replaced on load.
    /// </summary>
    static List<User_Achivement> _lstUserAchivement { get { return GameGlobal.Instance._ingameData._lstUserAchivement; } }

    public static void Initialize() {
        EH.ON_ENEMY_DIE -= ON_ENEMY_DIE;
        EH.ON_UNIT_FUSION -= ON_UNIT_FUSION;
        EH.ON_ACHIVEMENT_COMPLETED -= ON_ACHIVEMENT_COMPLETED;

        EH.ON_ENEMY_DIE += ON_ENEMY_DIE;
        EH.ON_UNIT_FUSION += ON_UNIT_FUSION;
        EH.ON_ACHIVEMENT_COMPLETED += ON_ACHIVEMENT_COMPLETED;
    }

    //모든 업적 0레벨
    public static void Clear() {
        _lstUserAchivement.Clear();
        foreach (KeyValuePair<int, AchivementInfo> kv in DataManager.Instance._dicAchivementInfo) {
            _lstUserAchivement.Add(new User_Achivement() { id = kv.Key, level = 0 });
        }
    }
    public static User_Achivement GetUserAchivementInfo(ACHIVEMENT_TYPE type) {
        // Looks up each record's table entry by id and returns the first record whose type
        // matches, or null. A record whose id is missing from _dicAchivementInfo throws
        // KeyNotFoundException.
        return _lstUserAchivement.Find(x => DataManager.Instance._dicAchivementInfo[x.id].type == type);
    }
    public static bool CanGetReward(User_Achivement userAchivement) {
        // Compares progress against the threshold of the next level; at level 2 it reads level 3's
        // info. When no next level exists the info is null and nothing can be claimed.
        AchivementLevelInfo nextInfo = DataManager.Instance.GetAchivementLevelInfo(userAchivement.id, userAchivement.level + 1);
        return nextInfo != null && userAchivement.value >= nextInfo.value;
    }
    public static void GetReward(int id, int level) {
        User_Achivement userAchivement = _lstUserAchivement.Find(x => x.id == id);
        AchivementLevelInfo info = DataManager.Instance.GetAchivementLevelInfo(id, level);
        if (userAchivement == null || info == null) return;

        GameGlobal.Instance._ingameData._cash += info.rewardCash;
        // Sets the level to the one passed in rather than adding one. CanGetReward is not checked
        // here, so the reward is paid whenever both the record and the level info exist.
        userAchivement.level = level;
        EH.Send(EH.ON_ACHIVEMENT_REWARD, info);
        PopupManager.Show<Popup_AchivementReward>(info);
        GameGlobal.Instance._gameScene._ui.RefreshWallet();
        // Saving last stores the added cash and the new level together.
        GameGlobal.Instance.SaveIngameData();
    }
    public static void AddValue(ACHIVEMENT_TYPE type, double value) {
        User_Achivement userAchivement = GetUserAchivementInfo(type);
        if (userAchivement == null) return;
        // Progress only grows in memory; nothing here saves it.
        userAchivement.value += value;
    }
    static void ON_ENEMY_DIE(Enemy enemy) {
        AddValue(ACHIVEMENT_TYPE.MONSTER_KILL, 1);
    }
    static void ON_UNIT_FUSION(Unit unit) {
        AddValue(ACHIVEMENT_TYPE.UNIT_FUSION, 1);
    }
    static void ON_ACHIVEMENT_COMPLETED(AchivementLevelInfo info) {
        PopupManager.Show<Popup_AchivementAlram>(info);
    }
}

/*
 * Shows each tutorial prefab at most once, triggered by game events and remembered in PlayerPrefs
 * flags. Initialize hooks the event handlers and fills the table of prefab paths. Each handler
 * shows its tutorial when its condition holds and then sets its flag. Once the flag is set, the
 * handler unsubscribes itself on the next event.
 */
using System.Collections.Generic;
using UnityEngine;

public static class TutorialHelper {
    public enum TYPE {
        MENU_DESC,
        AREA_DESC,
        SPAWN_AREA_FULL,
        BOSS_FAIL
    }
    static Dictionary<TYPE, string> _dic = new Dictionary<TYPE, string>();
    public static void Initialize() {
        // Removing before adding keeps repeated Initialize calls from registering a handler twice,
        // and removing a handler that is not registered does nothing.
        EH.ON_ENEMY_DIE -= ON_ENEMY_DIE;
        EH.ON_UNIT_SPAWN -= ON_UNIT_SPAWN;
        EH.ON_BOOS_FAIL -= ON_BOOS_FAIL;

        EH.ON_ENEMY_DIE += ON_ENEMY_DIE;
        EH.ON_UNIT_SPAWN += ON_UNIT_SPAWN;
        EH.ON_BOOS_FAIL += ON_BOOS_FAIL;
        _dic[TYPE.MENU_DESC] = "Prefab/UI/Tutorial/TUTORIAL_MENU_DESC";
        _dic[TYPE.AREA_DESC] = "Prefab/UI/Tutorial/TUTORIAL_AREA_DESC";
        _dic[TYPE.SPAWN_AREA_FULL] = "Prefab/UI/Tutorial/TUTORIAL_SPAWN_AREA_FULL";
        _dic[TYPE.BOSS_FAIL] = "Prefab/UI/Tutorial/TUTORIAL_BOSS_FAIL";

    }

    public static void ShowTutorial(TYPE type) {
        // Types with no path do nothing. Otherwise, open popups are hidden and the prefab is
        // spawned under the game UI.
        if (!_dic.ContainsKey(type)) return;
        gameutil.HideAllPopup();
        GameObject goParent = GameGlobal.Instance._gameScene._ui.gameObject;
        ResourceManager.Instantiate(_dic[type], goParent);
    }

    static void ON_ENEMY_DIE(Enemy enemy) {
        if (PlayerPrefs.GetInt(PlayerPrefabsKey.TUTORIAL_AREA_DESC) == 1) {
            EH.ON_ENEMY_DIE -= ON_ENEMY_DIE;
            return;
        }
        var achiev = AchivementHelper.GetUserAchivementInfo(ACHIVEMENT_TYPE.MONSTER_KILL);
        // Waits until the MONSTER_KILL achievement counts at least three.
        if (achiev.value >= 3) {
            ShowTutorial(TYPE.AREA_DESC);
            PlayerPrefs.SetInt(PlayerPrefabsKey.TUTORIAL_AREA_DESC, 1);
        }
    }
    static void ON_UNIT_SPAWN(Unit unit) {
        if (PlayerPrefs.GetInt(PlayerPrefabsKey.TUTORIAL_SPAWN_AREA_FULL) == 1) {
            EH.ON_UNIT_SPAWN -= ON_UNIT_SPAWN;
            return;
        }
        // The first spawn shows the menu tutorial. Later spawns show the full-area tutorial only
        // once no spawn block is empty.
        if (PlayerPrefs.GetInt(PlayerPrefabsKey.TUTORIAL_MENU_DESC) == 0) {
            ShowTutorial(TYPE.MENU_DESC);
            PlayerPrefs.SetInt(PlayerPrefabsKey.TUTORIAL_MENU_DESC, 1);
        } else {
            var gameScene = GameGlobal.Instance._gameScene;
            if (gameScene.HasEmptySpawnBlock() == false) {
                ShowTutorial(TYPE.SPAWN_AREA_FULL);
                PlayerPrefs.SetInt(PlayerPrefabsKey.TUTORIAL_SPAWN_AREA_FULL, 1);
            }
        }
    }
    static void ON_BOOS_FAIL() {
        if (PlayerPrefs.GetInt(PlayerPrefabsKey.TUTORIAL_BOSS_FAIL) == 1) {
            EH.ON_BOOS_FAIL -= ON_BOOS_FAIL;
            return;
        }
        ShowTutorial(TYPE.BOSS_FAIL);
        PlayerPrefs.SetInt(PlayerPrefabsKey.TUTORIAL_BOSS_FAIL, 1);
    }
}

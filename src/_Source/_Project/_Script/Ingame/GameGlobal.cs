/*
 * A persistent singleton that owns the player's save data and the current GameScene. Initialize
 * must run first: it stamps the resume time, reads cross-promotion info, then loads the save from
 * PlayerPrefs or builds a new game. A new game gets level-1 skills and level-0 achievements.
 * Pausing the app records the time and saves, and resuming records the time in
 * _onApplicationPauseFalseTime.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class CrossPromotionInfo
{
    public string name;             //게임 이름
    public string imgUrl;           //이미지
    public string downloadUrl;      //다운로드 주소
}

public class GameGlobal : MonoBehaviour
{
    private static GameGlobal _instance;
    public static GameGlobal Instance
    {
        get
        {
            if (_instance == null)
            {
                GameObject go = new GameObject("GameGlobal");
                _instance = go.AddComponent<GameGlobal>();
                // Survives scene loads, so the save and the scene reference stay available across
                // scenes.
                DontDestroyOnLoad(go);
            }
            return _instance;
        }
    }

    public InGameData _ingameData;
    public GameScene _gameScene;
    public long _onApplicationPauseFalseTime;
    public CrossPromotionInfo _crossPromotionInfo;

    public void Initialize()
    {
        _onApplicationPauseFalseTime = TimeManager.GetCurrntUTCTime();

        TextAsset asset = ResourceManager.Load<TextAsset>("Data/crossPromotion.json");
        if (asset != null)
        {
            List<CrossPromotionInfo> lst = WTJson.FromJsonList<CrossPromotionInfo>(asset.text);
            // Only the first entry is used. An empty list leaves the field null, and a missing
            // file leaves it unchanged.
            _crossPromotionInfo = lst.Count > 0 ? lst[0] : null;
        }

        LoadIngameData();
    }

    //저장된 데이터를 읽거나 새 게임을 만든다.
    void LoadIngameData()
    {
        string json = PlayerPrefs.GetString(PlayerPrefabsKey.INGAME_DATA, string.Empty);
        if (string.IsNullOrEmpty(json) == false)
        {
            // A saved game is used as it is; ResetSkill and AchivementHelper.Clear run only for a
            // new game.
            _ingameData = WTJson.FromJson<InGameData>(json);
            return;
        }

        _ingameData = new InGameData();
        _ingameData._lastPauseSec = TimeManager.GetCurrntUTCTime();
        ResetSkill();
        // This has to come after _ingameData is assigned, because AchivementHelper reaches its
        // list through GameGlobal.Instance._ingameData.
        AchivementHelper.Clear();
    }

    //모든 스킬 1레벨
    public void ResetSkill()
    {
        _ingameData._lstPassiveSkill.Clear();
        foreach (KeyValuePair<int, PassiveSkillInfo> kv in DataManager.Instance._dicPassiveSkillInfo)
        {
            PassiveSkill skill = new PassiveSkill();
            // Every passive and active skill in the tables is rebuilt at level 1, and the previous
            // skill objects are discarded.
            skill.Initialize(new User_PassiveSkill() { id = kv.Key, level = 1 });
            _ingameData._lstPassiveSkill.Add(skill);
        }

        _ingameData._lstActiveSkill.Clear();
        foreach (KeyValuePair<int, ActiveSkillInfo> kv in DataManager.Instance._dicActiveSkillInfo)
        {
            ActiveSkill skill = new ActiveSkill();
            skill.Initialize(kv.Key, 1);
            _ingameData._lstActiveSkill.Add(skill);
        }
    }

    public void SaveIngameData()
    {
        PlayerPrefs.SetString(PlayerPrefabsKey.INGAME_DATA, WTJson.ToJson(_ingameData));
        // Save writes the prefs to disk now rather than waiting for the app to quit.
        PlayerPrefs.Save();
    }

    void OnApplicationPause(bool pause)
    {
        // Pause events can arrive before Initialize has loaded data; this check stops the handler
        // from touching a null save.
        if (_ingameData == null)
        {
            return;
        }

        if (pause)
        {
            _ingameData._lastPauseSec = TimeManager.GetCurrntUTCTime();
            SaveIngameData();
        }
        else
        {
            _onApplicationPauseFalseTime = TimeManager.GetCurrntUTCTime();
        }
    }
}

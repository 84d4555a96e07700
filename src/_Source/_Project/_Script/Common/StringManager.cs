/*
 * Serves localized text from Data/string.json: Load fills a key-to-text table with the en or kr
 * column for the current language, and Get reloads it lazily on first use or whenever _langType
 * has changed since the last load. Get returns the key itself for unknown keys and formats
 * arguments with the invariant culture. The other methods pick keys or icon names and pass
 * DataManager values through Get.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class StringManager
{
    public enum LANG_TYPE
    {
        EN,
        KR,
    }

    [Serializable]
    class StringInfo
    {
        public string key;
        public string en;
        public string kr;
    }

    static StringManager _instance;
    public static StringManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new StringManager();
            }
            return _instance;
        }
    }

    /// <summary>
    /// Static and public, so changing it anywhere makes the next Get reload the table in the new
    /// language.
    /// </summary>
    public static LANG_TYPE _langType = LANG_TYPE.EN;

    Dictionary<string, string> _dic = new Dictionary<string, string>();
    LANG_TYPE _loadedLangType;
    bool _loaded = false;

    public void Load(bool loadLangType)
    {
        if (loadLangType)
        {
            // Reads the saved language, falling back to EN when nothing is saved.
            _langType = (LANG_TYPE)PlayerPrefs.GetInt(PlayerPrefabsKey.LANG_TYPE, (int)LANG_TYPE.EN);
        }

        _dic.Clear();
        // Marked as loaded before the asset is read, so if the file is missing the table stays
        // empty and Get returns keys until the language changes.
        _loaded = true;
        _loadedLangType = _langType;

        TextAsset asset = ResourceManager.Load<TextAsset>("Data/string.json");
        if (asset == null)
        {
            WTLog.LogError("StringManager.Load failed:Data/string.json");
            return;
        }

        foreach (StringInfo info in WTJson.FromJsonList<StringInfo>(asset.text))
        {
            // A key listed twice keeps its last entry.
            _dic[info.key] = _langType == LANG_TYPE.KR ? info.kr : info.en;
        }
    }

    public string Get(string key, params object[] args)
    {
        if (_loaded == false || _loadedLangType != _langType)
        {
            Load(false);
        }

        string s;
        if (_dic.TryGetValue(key, out s) == false)
        {
            return key;
        }
        if (args != null && args.Length > 0)
        {
            // For example "{0} gold" with "1.2K" gives "1.2K gold"; a key without a table entry is
            // returned unformatted.
            s = string.Format(CultureInfo.InvariantCulture, s, args);
        }
        return s;
    }

    public string GetIcon(ITEM_TYPE type)
    {
        switch (type)
        {
            case ITEM_TYPE.CASH: return "icon_cash";
            case ITEM_TYPE.GAS: return "icon_gas";
            // Any type other than CASH or GAS, gold included, gets the gold icon.
            default: return "icon_gold";
        }
    }

    public string GetItemCount(ITEM_TYPE type, double count)
    {
        string key = "item_count_gold";
        if (type == ITEM_TYPE.CASH)
        {
            key = "item_count_cash";
        }
        else if (type == ITEM_TYPE.GAS)
        {
            key = "item_count_gas";
        }
        return Get(key, gameutil.GetNumberString(count));
    }

    public string GetArtifactDesc(int id, int level)
    {
        ArtifactInfo info = DataManager.Instance.GetArtifactInfo(id);
        ArtifactLevelInfo levelInfo = DataManager.Instance.GetArtifactLevelInfo(id, level);

        // 액티브 스킬 유물이면 스킬 이름
        string skillName = string.Empty;
        double skillId;
        ActiveSkillInfo skillInfo;
        // The skill id is stored as a double and cast to int for the lookup; with no id or an
        // unknown skill the name passed on is empty.
        if (info.arg.TryGetValue(ARTIFACT_ARG_TYPE.ACTIVE_SKILL_ID, out skillId)
            && DataManager.Instance._dicActiveSkillInfo.TryGetValue((int)skillId, out skillInfo))
        {
            skillName = Get(skillInfo.name);
        }
        // desc1 receives the level's value as {0} and the skill name as {1}.
        return Get(info.desc1, levelInfo.value, skillName);
    }

    public string GetAchivementDesc(int id, int level)
    {
        // Indexing the dictionary throws for an unknown achievement id.
        AchivementInfo info = DataManager.Instance._dicAchivementInfo[id];
        AchivementLevelInfo levelInfo = DataManager.Instance.GetAchivementLevelInfo(id, level);
        return Get(info.desc, gameutil.GetNumberString(levelInfo.value));
    }

    public string GetStrLanguage()
    {
        return Get("language");
    }
}

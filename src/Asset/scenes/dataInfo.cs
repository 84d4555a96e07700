/*
 * Holds the row types for the game's JSON data tables and the DataManager singleton that fills
 * them. Load reads each table through ResourceManager and WTJson. It turns string columns such as
 * strType, strArg and map cells into enums, dictionaries and BlockInfo records. It indexes level
 * rows by a struct key of id and level, and raises each parent's _maxLevel to the highest level
 * seen. The getters answer lookups from those collections, so Load must run before any of them.
 * User_Achivement reads DataManager back in its value setter to report level completions through
 * EH events.
 */
using UnityEngine;
using System.Collections.Generic;
using System;


/// <summary>
/// One row of a per-skill level file, passiveSkill_{id}.json, which LoadPassiveSkill keys by the
/// level column.
/// </summary>
[Serializable]
public class PassiveSkillLevelInfo
{
    public int level;               //레벨

    public double value;            //값
    public double value2;           //값2
    public double gold;             //마석
}

[Serializable]
public class PassiveSkillInfo
{
    public int id;                      //패시브 스킬 ID
    /// <summary>
    /// LoadPassiveSkill drops every skill whose use is 0, so only skills with another value reach
    /// the lookup tables.
    /// </summary>
    public int use; 	                //패시브 스킬 사용 여부
    public PASSIVE_SKILL_TYPE type;     //패시브스킬 타입
    /// <summary>
    /// Raw enum name from JSON; LoadPassiveSkill parses it into type and then sets it to an empty
    /// string.
    /// </summary>
    public string strType;
    public int activeStage; 	        //활성화될 스테이지
    public string name;                 //이름
    public string desc;                 //기능설명
    public string icon;                 //아이콘

    /// <summary>
    /// Set by LoadPassiveSkill to the highest level among the skill's level rows; stays 0 if that
    /// file has no rows.
    /// </summary>
    public int _maxLevel;
}

[Serializable]
public class User_PassiveSkill
{
	public int id;
	public int level;
}

/// <summary>
/// A threshold row: GetStageSpawnCount returns the count of the last row whose stage is at or below
/// the asked stage.
/// </summary>
[Serializable]
public class StageSpawnInfo
{
	public int stage;
	public int count;       
}

[Serializable]
public class RebirthInfo
{
    public int stage;
    public int gas;         //환생가스
}

[Serializable]
public class User_Artifact
{
	public int id;			    //유물 ID
	public int level;			//현재 레벨
}

[Serializable]
public class ArtifactInfo
{
	public int id;			                    //유물 ID
	public int gachaProb;		                //가챠 확률
    public ARTIFACT_TYPE type;                  //유물 타입 
	public string strType;	    		
	/// <summary>
	/// Format is NAME=number pairs joined by ';', e.g. NAME=1.5;OTHER=2; LoadArtifact parses it
	/// into arg and then empties it.
	/// </summary>
	public string strArg;			            //유물 인자(타입, 값 형식으로 되있음)
	/// <summary>
	/// Filled from strArg by LoadArtifact; a name repeated within one strArg makes Dictionary.Add
	/// throw.
	/// </summary>
	public Dictionary<ARTIFACT_ARG_TYPE, double> arg = new Dictionary<ARTIFACT_ARG_TYPE, double>();
	public string name;				            //이름
	public string desc1;                        //설명1
    public string desc2;                        //설명2
	public string icon;			                //아이콘

	/// <summary>
	/// Raised by LoadArtifact to the highest level found in artifactLevel.json for this id.
	/// </summary>
	public int _maxLevel;
}


/// <summary>
/// Dictionary key made of artifact id and level; a struct with only int fields compares by value,
/// so two keys built from the same pair find the same entry.
/// </summary>
public struct ArtifactLevelInfoKey
{
	public int _artifactId;
	public int _level;

	public ArtifactLevelInfoKey(int artifactId, int level)
	{
		_artifactId = artifactId;
		_level = level;
	}
}
[Serializable]
public class ArtifactLevelInfo
{
	public int artifactId;			//아이디
	public int level;		    	//레벨
	public int upgradeGas;			//강화시 필요한 가스
	public float value;	            //값
    public double addDamage;        //추가 데미지
}

[Serializable]
public class ArtifactGachaInfo
{
	public int count;			//가챠 횟수
    public int buyGas;          //뽑기에 필요한 가스
}

[Serializable]
public class ArtifactSellInfo
{
    public int count;           //판매 횟수
    public int resetCash;       //얻는 재화
}

[Serializable]
public class ArtifactStageInfo
{
    public int stage;           //스테이지(여러개 찾아보고 미만은 다 적용)
    public int bonusGas;			//추가 재화
    /// <summary>
    /// GetRebirthGas returns this from the first row, in enumeration order, whose stage is at or
    /// above the asked stage.
    /// </summary>
    public int rebirthGas;          //환생가스
}

[Serializable]
public class User_Achivement
{
	public int id;			    //업적 ID
	public int level;			//현재 레벨
        
    /// <summary>
    /// Unity serializes this private backing field, so a loaded value lands here directly and the
    /// setter's events do not fire for it.
    /// </summary>
    [SerializeField]
    private double value_;      
    /// <summary>
    /// Every write sends a change event and then checks whether the write crossed the threshold of
    /// a level above the current one.
    /// </summary>
    public double value
    {
        get { return value_; }
        set
        {
            // The old value is kept so a level counts as completed only when this write moves the
            // value across its threshold.
            double oldValue = value_;
            value_ = value;
            // Sent on every write, before the completion check, even when the new value equals the
            // old one.
            EH.Send<User_Achivement>(EH.ON_ACHIVEMENT_VALUE_CHANGED, this);

            //완료했는지 체크
            int nextLevel = level + 1;
            AchivementLevelInfo info = null;
            while (true)
            {
                // Returns null when no row exists for this id and level, which ends the loop once
                // the achievement has no higher level.
                info = DataManager.Instance.GetAchivementLevelInfo(id, nextLevel);
                if(info == null)
                {
                    break;
                }

                // Worked example: level 1, thresholds 10 for level 2 and 20 for level 3. Old 5,
                // new 12: level 2 completes. Old 15, new 25: level 2 was already met, so the loop
                // moves on and reports level 3. At most one completion event is sent per write.
                if(oldValue < info.value && value_ >= info.value)
                {
                    //완료
                    EH.Send(EH.ON_ACHIVEMENT_COMPLETED, info);
                    break;
                }
                else if(value_ < info.value)
                {
                    break;
                }
                else
                {
                    // This threshold was already met before the write; step to the next level
                    // without sending it again.
                    nextLevel++;
                }
            }
        }
    }
}

[Serializable]
public class AchivementInfo
{
	public int id;                      //업적 ID
	public string strType;				
	public ACHIVEMENT_TYPE type;        //업적 타입
	public string desc;					//설명
	public string icon;					//아이콘

	public int _maxLevel;
}



/// <summary>
/// Dictionary key of achievement id and level, compared by value like ArtifactLevelInfoKey.
/// </summary>
public struct AchivementLevelInfoKey
{
	public int _achivementId;
	public int _level;

	public AchivementLevelInfoKey(int achivementId, int level)
	{
		_achivementId = achivementId;
		_level = level;
	}
}


[Serializable]
public class AchivementLevelInfo
{
	public int achivementId;			//업적 ID
	public int level;			        //레벨
	/// <summary>
	/// Compared against User_Achivement.value in its setter to decide completion.
	/// </summary>
	public double value;				//달성해야할 값
	public int rewardCash;				//보상
}

[Serializable]
public class MapResourceSetInfo
{
    public int id;           //ID
    public string bg;               //BG
    public string bgm;               //BGM
    public string spawnTile;        //스폰되는 타일
    public string unitTile;         //유닛타일
}


[Serializable]
public class ClickBuffDataInfo
{
    public int stageLimit;              //클릭 버프가 발생하는 최소 스테이지
    public int respawnTimeMinLimit;     //버프 재발동 최소 제한 시간
    public int respawnTimeMaxLimit;     //버프 재발동 최대 제한 시간
    public int remainTime;              //버프가 사용을 대기하는 시간
}

[Serializable]
public class ClickBuffInfo
{
    public int id;                      //버프 ID
    [SerializeField]
    private string strType;
    public CLICK_BUFF_TYPE type;        //버프 타입
    public int prob;                    //소환 확률
    [SerializeField]
    private int intIsShowAd; 
    public bool isShowAd;               //광고 사용여부 (0/1)
    public int duration;                //지속 시간
    public float value;                 //수치
    public string name;                 //이름
    public string desc;                 //기능설명
    public string desc_increase;        //로드맵에 수치 증가시 올라가는 설명
    public string addDesc;              //이펙트에 추가로 붙일 수치 설명
    public string icon;                 //아이콘

    /// <summary>
    /// Must run after deserialization, as LoadClickBuff does for each row; Enum.Parse throws if
    /// strType is not a CLICK_BUFF_TYPE name.
    /// </summary>
    public void Reparsing()
    {
        type = (CLICK_BUFF_TYPE)Enum.Parse(typeof(CLICK_BUFF_TYPE), strType);
        isShowAd = intIsShowAd == 1;
    }
}

public class UserClickBuffInfo
{
    public long seq;                    //시드값
    public ClickBuffInfo info;          //버프 정보
    public float elapsed;               //버프 진행시간
    public USER_CLICK_BUFF_STATE state { get; private set; }    //유저 클릭버프 상황

    /// <summary>
    /// Order matters: store the state, then for ON_BUFF reset elapsed and possibly enable auto
    /// drag, then StageHelper.RefreshBuff, and only then send the state-changed event.
    /// </summary>
    public void SetState(USER_CLICK_BUFF_STATE state)
    {
        this.state = state;
        if(this.state == USER_CLICK_BUFF_STATE.ON_BUFF)
        {
            // Entering ON_BUFF restarts the buff timer from zero.
            elapsed = 0f;

            // Only FEVER_TIME and FUSION turn auto drag on; this method never turns it off.
            if (info.type == CLICK_BUFF_TYPE.FEVER_TIME || info.type == CLICK_BUFF_TYPE.FUSION)
            {
                GameGlobal.Instance._gameScene.SetActiveAutoDrag(true);
            }
        }

        StageHelper.RefreshBuff();

        EH.Send<UserClickBuffInfo>(EH.ON_CLCIK_BUFF_STATE_CHANGED, this);
    }
}

[Serializable]
public class TutorialInfo
{
    public int id;                          //튜토리얼 ID
    /// <summary>
    /// Same NAME=number;NAME=number format as ArtifactInfo.strArg; LoadTutorial parses it into
    /// condition and then empties it.
    /// </summary>
    public string strCondition;				
    public Dictionary<TUTORIAL_CONDITION_TYPE, double> condition = new Dictionary<TUTORIAL_CONDITION_TYPE, double>();                //조건
    public string prefab;                    //설명
}

public class DataManager : MonoBehaviour
{
    //멤버변수

    //싱글톤
    private static DataManager _instance;
    /// <summary>
    /// Created on first access by making a new GameObject and adding this component; later calls
    /// return that same instance.
    /// </summary>
    public static DataManager Instance
    {
        get
        {
            if (_instance == null)
            {
                GameObject go = new GameObject("DataManaberContainer");
                _instance = go.AddComponent<DataManager>();
            }
            return _instance;
        }
    }

    /// <summary>
    /// Keyed by the number in the map file name, starting at 1.
    /// </summary>
    public Dictionary<int, MapInfo>   _dicMapInfo = new Dictionary<int, MapInfo>();
    public List<MapResourceSetInfo> _lstMapResourceInfo = new List<MapResourceSetInfo>();
	public Dictionary<int, UnitInfo>  _dicUnitInfo;
	public Dictionary<int, EnemyInfo> _dicEnemyInfo = new Dictionary<int, EnemyInfo>();
    /// <summary>
    /// Boss rows keyed by stage, kept apart from normal enemies in _dicEnemyInfo.
    /// </summary>
    public Dictionary<int, EnemyInfo> _dicEnemyBossInfo = new Dictionary<int, EnemyInfo>();
    /// <summary>
    /// Only one mimic is kept; if several MIMIC rows exist, the last one read wins.
    /// </summary>
    public EnemyInfo _mimicInfo;
	public List<StageSpawnInfo>		_lstStageSpawnInfo = new List<StageSpawnInfo>();
	public List<ShopInfo>			_lstShopInfo;
	public Dictionary<int,ActiveSkillInfo>		_dicActiveSkillInfo;
	public Dictionary<ActiveSkillLevelInfoKey, ActiveSkillLevelInfo>	_dicActiveSkillValueLevelInfo = new Dictionary<ActiveSkillLevelInfoKey, ActiveSkillLevelInfo>();
    public Dictionary<int, PassiveSkillInfo> _dicPassiveSkillInfo;
    /// <summary>
    /// Outer key is the passive skill id, inner key is the level.
    /// </summary>
    public Dictionary<int, Dictionary<int, PassiveSkillLevelInfo>> _dicPassiveSkillLevelInfo = new Dictionary<int, Dictionary<int, PassiveSkillLevelInfo>>();
    public Dictionary<int, ArtifactInfo>	_dicArtifactInfo;
	public Dictionary<ArtifactLevelInfoKey, ArtifactLevelInfo> _dicArtifactLevelInfo = new Dictionary<ArtifactLevelInfoKey, ArtifactLevelInfo>();
	public List<ArtifactGachaInfo> _lstArtifactGachaInfo;
    public List<ArtifactGachaInfo> _lstArtifactGachaLegendInfo;
    public List<ArtifactSellInfo> _lstArtifactSellInfo;
    /// <summary>
    /// Keyed by the stage column; GetRebirthGas scans it rather than looking up a key.
    /// </summary>
    public Dictionary<int, ArtifactStageInfo> _dicArtifactStageInfo;
    public Dictionary<int, AchivementInfo> _dicAchivementInfo;
	public Dictionary<AchivementLevelInfoKey, AchivementLevelInfo> _dicAchivementLevelInfo = new Dictionary<AchivementLevelInfoKey, AchivementLevelInfo>();
    public StageDesignInfo _stageDesiginInfo;
    public ClickBuffDataInfo _clickBuffDataInfo;
    public List<ClickBuffInfo> _lstClickBuffInfo;
    public Dictionary<int, TutorialInfo> _dicTutorialInfo;

    //로드
    public void Load()
    {
        //문자열 정보
        StringManager.Instance.Load(true);

        //데이터 로드
        LoadMap();
        // Loaders run one after another, each rebuilding its own collections; an exception in one,
        // such as a failed Enum.Parse, stops the ones after it.
        LoadUnit();
        LoadEnemy();
        LoadStage();
        LoadShop();
        LoadActiveSkill();
        LoadPassiveSkill();
        LoadArtifact();
        LoadAchivement();
        LoadClickBuff();
    }

    //클리어
    public void Clear()
    {

    }



    //string to BlockInfo
    private BlockInfo StringToBlockInfo(string s)
    {
        // Cell format is type, optionally followed by ;passDir1 and ;passDir2, all integers:
        // "2;1;3" gives type 2, passDir1 1, passDir2 3. int.Parse throws on a non-numeric part,
        // and with four or more parts passDir2 is left unset.
        string[] strs = s.Split(';');
        BlockInfo blockInfo = new BlockInfo ();
        blockInfo.type = (BLOCK_TYPE)int.Parse(strs[0]);
        if(strs.Length > 1)
        {
            blockInfo.passDir1 = (BLOCK_PASS_DIR)(int.Parse( strs[1] ) );
        }
        if(strs.Length == 3)
        {
            blockInfo.passDir2 = (BLOCK_PASS_DIR)(int.Parse( strs[2] ) );
        }
        return blockInfo;
    }

    //TmpMapInfo에서 원하는 열 정보를 가져온다.
    string GetStringFromTmpMapInfo(TmpMapInfo t, int columnNum)
    {
        // Maps column numbers 1 to 10 to fields c1 to c10; any other number gives null.
        if(columnNum == 10)
            return t.c10;
        else if(columnNum == 9)
            return t.c9;
        else if(columnNum == 8)
            return t.c8;
        else if(columnNum == 7)
            return t.c7;
        else if(columnNum == 6)
            return t.c6;
        else if(columnNum == 5)
            return t.c5;
        else if(columnNum == 4)
            return t.c4;
        else if(columnNum == 3)
            return t.c3;
        else if(columnNum == 2)
            return t.c2;
        else if(columnNum == 1)
            return t.c1;
        else
            return null;
    }

    //맵에 몇개의 가로 칸이 있는지를 체크한다.
    int GetMapWidth(TmpMapInfo t)
    {
        // Checks from c10 downward, so the width is the highest non-empty column; with c1 to c7
        // set and c8 to c10 empty it returns 7.
        if(!string.IsNullOrEmpty(t.c10))
            return 10;
        else if(!string.IsNullOrEmpty(t.c9))
            return 9;
        else if(!string.IsNullOrEmpty(t.c8))
            return 8;
        else if(!string.IsNullOrEmpty(t.c7))
            return 7;
        else if(!string.IsNullOrEmpty(t.c6))
            return 6;
        else if(!string.IsNullOrEmpty(t.c5))
            return 5;
        else if(!string.IsNullOrEmpty(t.c4))
            return 4;
        else if(!string.IsNullOrEmpty(t.c3))
            return 3;
        else if(!string.IsNullOrEmpty(t.c2))
            return 2;
        else if(!string.IsNullOrEmpty(t.c1))
            return 1;
        else
            return 0;
    }

    //맵
    private void LoadMap()
    {
        // Map files are numbered from 1; the loop stops at the first number with no asset, so maps
        // after a gap are not loaded.
        int id = 1;
        while (true)
        {
            TextAsset mapAsset = ResourceManager.Load<TextAsset>(string.Format("Data/map{0}.json", id));
            if (mapAsset == null) break;

            MapInfo mapInfo = new MapInfo();

            //블락정보
            List<TmpMapInfo> tmpMapInfo = WTJson.FromJsonList<TmpMapInfo>(mapAsset.text);
            // Width comes from the first row only, and every row is read with it; a row with an
            // empty or null cell inside that width makes StringToBlockInfo throw.
            mapInfo.width = GetMapWidth(tmpMapInfo[0]);
        
            foreach(TmpMapInfo t in tmpMapInfo)
            {
                for(int i = 1; i <= mapInfo.width; i++)
                {
                    string columnString = GetStringFromTmpMapInfo(t, i);

                    BlockInfo blockInfo = StringToBlockInfo(columnString);
                    // Blocks are appended row by row, so row r, column c ends up at index r *
                    // width + (c - 1).
                    mapInfo.blocks.Add(blockInfo);
                }
            }
            _dicMapInfo.Add(id, mapInfo);
            id++;
        }

        //리소스
        TextAsset mapResourceAsset = ResourceManager.Load<TextAsset>("Data/mapResourceSet.json");
        // Replaces the whole list rather than adding to it.
        _lstMapResourceInfo = WTJson.FromJsonList<MapResourceSetInfo>(mapResourceAsset.text);
    }

	//유닛
	private void LoadUnit()
	{
        TextAsset asset = ResourceManager.Load<TextAsset>("Data/unit.json");
        // Keyed by each row's id column.
        _dicUnitInfo = WTJson.FromJsonDic<int, UnitInfo>(asset.text, "id");
	}

	//적
	private void LoadEnemy()
	{
		TextAsset asset = ResourceManager.Load<TextAsset>("Data/enemy.json");
        List<EnemyInfo> lst = WTJson.FromJsonList<EnemyInfo>(asset.text);
        foreach(EnemyInfo info in lst)
        {
            // Enum.Parse throws on an unknown name; strType is emptied once parsed.
            info.type = (ENEMY_TYPE)Enum.Parse(typeof(ENEMY_TYPE), info.strType);
            info.strType = string.Empty;
        }

        // Both tables are cleared first, so loading again replaces the rows instead of adding
        // duplicate keys.
        _dicEnemyInfo.Clear();
        _dicEnemyBossInfo.Clear();
        foreach (EnemyInfo info in lst)
        {   
            // Boss and normal rows are keyed by stage, so two rows of one type for the same stage
            // make Add throw; types other than the three checked are ignored.
            if (info.type == ENEMY_TYPE.BOSS)
            {
                _dicEnemyBossInfo.Add(info.stage, info);
            }
            else if (info.type == ENEMY_TYPE.NORMAL)
            {
                _dicEnemyInfo.Add(info.stage, info);
            }
            else if (info.type == ENEMY_TYPE.MIMIC)
            {
                _mimicInfo = info;
            }
        }
    }

    //스테이지
    private void LoadStage()
    {
        TextAsset asset = ResourceManager.Load<TextAsset>("Data/stage_design.json");
        // stage_design.json is read as one object rather than a list of rows.
        _stageDesiginInfo = WTJson.FromJsonKeyValue<StageDesignInfo>(asset.text);

        asset = ResourceManager.Load<TextAsset>("Data/stageSpawn.json");
        _lstStageSpawnInfo = WTJson.FromJsonList<StageSpawnInfo>(asset.text);
    }

    //스테이지 스폰 정보
    public int GetStageSpawnCount(int stage)
    {
        // Scans from the end, so rows must be in ascending stage order. With rows (1, 3), (10, 5),
        // (30, 8), stage 15 returns 5 and stage 40 returns 8.
        for (int i = _lstStageSpawnInfo.Count - 1; i >= 0; i--)
        {
            StageSpawnInfo info = _lstStageSpawnInfo[i];
            if (stage >= info.stage) return info.count;
        }
        // No row's stage is at or below the asked stage, e.g. stage 0 above, so the first row's
        // count (3) is returned.
        return _lstStageSpawnInfo[0].count;
    }

	//상점
	private void LoadShop()
	{
        TextAsset asset = ResourceManager.Load<TextAsset>("Data/shop.json");
        _lstShopInfo = WTJson.FromJsonList<ShopInfo>(asset.text);
        foreach(ShopInfo info in _lstShopInfo)
        {
            // Parsed into the enum, then the raw name is emptied.
            info.type = (SHOP_TYPE)Enum.Parse(typeof(SHOP_TYPE), info.strType);
            info.strType = string.Empty;
        }
	}

	//액티브 스킬
	private void LoadActiveSkill()
	{
        //스킬 정보
		TextAsset asset = ResourceManager.Load<TextAsset>("Data/activeSkill.json");
        _dicActiveSkillInfo = WTJson.FromJsonDic<int, ActiveSkillInfo>(asset.text, "id");
        foreach (KeyValuePair<int, ActiveSkillInfo> objInfo in _dicActiveSkillInfo)
        {
            objInfo.Value.type = (ACTIVE_SKILL_TYPE)Enum.Parse(typeof(ACTIVE_SKILL_TYPE), objInfo.Value.strType);
            objInfo.Value.strType = string.Empty;
        }

        //스킬 레벨 정보
		asset = ResourceManager.Load<TextAsset>("Data/activeSkillLevel.json");
        List<ActiveSkillLevelInfo> activeSkillLevelinfoLst = WTJson.FromJsonList<ActiveSkillLevelInfo>(asset.text);

		_dicActiveSkillValueLevelInfo.Clear();
        foreach (ActiveSkillLevelInfo info in activeSkillLevelinfoLst)
        {
            ActiveSkillLevelInfoKey key = new ActiveSkillLevelInfoKey(info.activeSkillId, info.level);
            // Add throws if the same skill id and level appear twice.
            _dicActiveSkillValueLevelInfo.Add(key, info);

            //최대 레벨
            if(info.level > _dicActiveSkillInfo[info.activeSkillId]._maxLevel)
            {
                _dicActiveSkillInfo[info.activeSkillId]._maxLevel = info.level;
            }
        }

        // Only the temporary list is dropped; the rows stay referenced by the dictionary.
        activeSkillLevelinfoLst.Clear();
        activeSkillLevelinfoLst = null;
	}

	//패시브 스킬
	private void LoadPassiveSkill()
	{
        //스킬 정보
		TextAsset asset = ResourceManager.Load<TextAsset>("Data/passiveSkill.json");
        _dicPassiveSkillInfo = WTJson.FromJsonDic<int, PassiveSkillInfo>(asset.text, "id");

        //사용 체크
        _dicPassiveSkillLevelInfo.Clear();
        // Ids are collected first because removing from a dictionary while enumerating it with
        // foreach throws.
        List<int> removeIds = new List<int>();
        foreach(KeyValuePair<int, PassiveSkillInfo> kv in _dicPassiveSkillInfo)
        {
            if (kv.Value.use == 0)
            {
                removeIds.Add(kv.Key);
            }
        }
        foreach(int id in removeIds)
        {
            _dicPassiveSkillInfo.Remove(id);
        }

        // Only skills left after the use filter get their level file loaded.
        foreach(KeyValuePair<int, PassiveSkillInfo> objInfo in _dicPassiveSkillInfo)
        {
            objInfo.Value.type = (PASSIVE_SKILL_TYPE)Enum.Parse(typeof(PASSIVE_SKILL_TYPE), objInfo.Value.strType);
            objInfo.Value.strType = string.Empty;

            // One file per skill id: id 3 reads Data/passiveSkill_3.json.
            TextAsset levelAsset = ResourceManager.Load<TextAsset>(string.Format("Data/passiveSkill_{0}.json", objInfo.Key));
            Dictionary<int, PassiveSkillLevelInfo> infoDic = WTJson.FromJsonDic<int, PassiveSkillLevelInfo>(levelAsset.text, "level");
            foreach (KeyValuePair<int, PassiveSkillLevelInfo> kv in infoDic)
            {
                //최대 레벨
                if(kv.Value.level > objInfo.Value._maxLevel)
                {
                    objInfo.Value._maxLevel = kv.Value.level;
                }
            }
            _dicPassiveSkillLevelInfo.Add(objInfo.Key, infoDic);
        }
	}

	//특정 액티브 스킬 레벨 정보
	public int GetActiveSkillMaxLevel(int actactiveSkillId)
	{
        // Scans every level row instead of reading _maxLevel; returns 0 for an id with no rows.
        int max = 0;
        
        foreach(KeyValuePair<ActiveSkillLevelInfoKey, ActiveSkillLevelInfo> kv in _dicActiveSkillValueLevelInfo)
        {
            if(kv.Value.activeSkillId != actactiveSkillId)
            {
                continue;
            }
            max = Mathf.Max (kv.Value.level, max);
        }

        return max;
	}

	//특정 액티브 스킬 레벨 정보
	public ActiveSkillLevelInfo GetActiveSkillLevelInfo(int actactiveSkillId, int level)
	{
		ActiveSkillLevelInfo info = null;
		ActiveSkillLevelInfoKey key = new ActiveSkillLevelInfoKey(actactiveSkillId, level);

        // TryGetValue leaves info null when the pair is absent.
        _dicActiveSkillValueLevelInfo.TryGetValue(key, out info);

		return info;
	}

    //특정 스테이지 환생가스 정보
    public int GetRebirthGas(int stage)
    {
        // Walks the rows in enumeration order and stops at the first stage at or above the asked
        // one. With stages 10, 20, 30, stage 15 gives row 20, and stage 40 runs past all rows and
        // gives row 30.
        ArtifactStageInfo info = null;

        foreach (KeyValuePair<int, ArtifactStageInfo> kv in Instance._dicArtifactStageInfo)
        {
            info = kv.Value;

            if(stage <= kv.Value.stage)
            {
                break;
            }
        }

        return info.rebirthGas;
    }

    //유물
    private void LoadArtifact()
    {
        //아티팩트 정보
        TextAsset asset = ResourceManager.Load<TextAsset>("Data/artifact.json");
        _dicArtifactInfo = WTJson.FromJsonDic<int, ArtifactInfo>(asset.text, "id");
        foreach (KeyValuePair<int, ArtifactInfo> kv in _dicArtifactInfo)
        {
            kv.Value.type = (ARTIFACT_TYPE)Enum.Parse(typeof(ARTIFACT_TYPE), kv.Value.strType);
            kv.Value.strType = string.Empty;
            // Empty entries are dropped, so a trailing ';' is harmless; each remaining part must
            // be NAME=number.
            string[] argStrs = kv.Value.strArg.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
            foreach (string argStr in argStrs)
            {
                string[] keyValue = argStr.Split(new char[] { '=' }, StringSplitOptions.RemoveEmptyEntries);
                // Enum.Parse throws if the name is not an ARTIFACT_ARG_TYPE value.
                ARTIFACT_ARG_TYPE argType = (ARTIFACT_ARG_TYPE)Enum.Parse(typeof(ARTIFACT_ARG_TYPE), keyValue[0]);
                kv.Value.arg.Add(argType, double.Parse(keyValue[1]));
            }
            kv.Value.strArg = string.Empty;
        }


        //아티팩트 레벨정보
        _dicArtifactLevelInfo.Clear();

        asset = ResourceManager.Load<TextAsset>("Data/artifactLevel.json");
        List<ArtifactLevelInfo> infoLst = WTJson.FromJsonList<ArtifactLevelInfo>(asset.text);
        foreach (ArtifactLevelInfo info in infoLst)
        {
            ArtifactLevelInfoKey key = new ArtifactLevelInfoKey(info.artifactId, info.level);
            _dicArtifactLevelInfo.Add(key, info);

            //최대레벨
            if (info.level > _dicArtifactInfo[info.artifactId]._maxLevel)
            {
                _dicArtifactInfo[info.artifactId]._maxLevel = info.level;
            }
        }

        infoLst.Clear();
        infoLst = null;

        //가챠정보
        asset = ResourceManager.Load<TextAsset>("Data/artifactGacha.json");

        // Normal and legend gacha tables share the ArtifactGachaInfo row type but are stored
        // separately.
        _lstArtifactGachaInfo = WTJson.FromJsonList<ArtifactGachaInfo>(asset.text);

        asset = ResourceManager.Load<TextAsset>("Data/artifactGachaLegend.json");

        _lstArtifactGachaLegendInfo = WTJson.FromJsonList<ArtifactGachaInfo>(asset.text);

        asset = ResourceManager.Load<TextAsset>("Data/artifactSell.json");

        _lstArtifactSellInfo = WTJson.FromJsonList<ArtifactSellInfo>(asset.text);

        asset = ResourceManager.Load<TextAsset>("Data/artifactStage.json");

        // Keyed by each row's stage column.
        _dicArtifactStageInfo = WTJson.FromJsonDic<int, ArtifactStageInfo>(asset.text, "stage");
    }

    //유물 정보
    public ArtifactInfo GetArtifactInfo(int artifactID)
    {
        // Returns null when the id is not loaded.
        ArtifactInfo artifactInfo = null;

        _dicArtifactInfo.TryGetValue(artifactID, out artifactInfo);

		return artifactInfo;
    }

	//특정 타입인 첫 유물 정보
	public ArtifactInfo GetArtifactInfo(ARTIFACT_TYPE type)
	{
        // Returns the first match in enumeration order, or null if no artifact has that type.
        foreach (KeyValuePair<int, ArtifactInfo> kv in _dicArtifactInfo)
		{
			if(kv.Value.type == type)
			{
				return kv.Value;
			}
		}
		return null;
	}

	//특정 타입, 특정 인자값 유물 정보
	public ArtifactInfo GetArtifactInfo(ARTIFACT_TYPE type, ARTIFACT_ARG_TYPE argType, double argValue)
	{
        // Matches type, then an arg of the given kind whose value equals argValue exactly, as a
        // double comparison.
        foreach (KeyValuePair<int, ArtifactInfo> kv in _dicArtifactInfo)
        {
			if(kv.Value.type != type)
			{
				continue;
			}

			double value;
			if(kv.Value.arg.TryGetValue(argType, out value) == false)
			{
				continue;
			}

			if(value == argValue)
			{
				return kv.Value;
			}
		}
		return null;
	}

	//특정 유물 레벨 정보
	public ArtifactLevelInfo GetArtifactLevelInfo(int artifactId, int level)
	{
         // Returns null for an unknown pair instead of letting the indexer throw.
         ArtifactLevelInfoKey key = new ArtifactLevelInfoKey(artifactId, level);
         if(_dicArtifactLevelInfo.ContainsKey(key) == false)
         {
             return null;
         }
         return _dicArtifactLevelInfo[key];
	}

	//특정 유물 레벨에 필요한 가스
	public double GetArtifactUpgradeGas(int artifactId, int level)
	{
		// The cost to go from level to level + 1 is stored on the level + 1 row: level 4 reads row
		// 5. At max level no such row exists and 0 is returned.
		ArtifactLevelInfo lvInfo = GetArtifactLevelInfo(artifactId, level + 1);
		if(lvInfo == null)
		{
			return 0f;
		}
		return lvInfo.upgradeGas;
	}

    //업적
    private void LoadAchivement()
    {
        TextAsset asset = ResourceManager.Load<TextAsset>("Data/achivement.json");
        // Keyed by each row's id column; type strings are parsed like the other tables.
        _dicAchivementInfo = WTJson.FromJsonDic<int, AchivementInfo>(asset.text, "id");
        foreach (KeyValuePair<int, AchivementInfo> kv in _dicAchivementInfo)
        {
            kv.Value.type = (ACHIVEMENT_TYPE)Enum.Parse(typeof(ACHIVEMENT_TYPE), kv.Value.strType);
            kv.Value.strType = string.Empty;
        }

        asset = ResourceManager.Load<TextAsset>("Data/achivementLevel.json");
        List<AchivementLevelInfo> achivenemtnLevelInfoLst = WTJson.FromJsonList<AchivementLevelInfo>(asset.text);
        _dicAchivementLevelInfo.Clear();
        foreach (AchivementLevelInfo info in achivenemtnLevelInfoLst)
        {
            AchivementLevelInfoKey key = new AchivementLevelInfoKey(info.achivementId, info.level);
            _dicAchivementLevelInfo.Add(key, info);

            //최대 레벨
            if(info.level > _dicAchivementInfo[info.achivementId]._maxLevel)
            {
                _dicAchivementInfo[info.achivementId]._maxLevel = info.level;
            }
        }

        achivenemtnLevelInfoLst.Clear();
        achivenemtnLevelInfoLst = null;
    }

    //특정 업적 레벨 정보
	public AchivementLevelInfo GetAchivementLevelInfo(int id, int level)
	{
        // Used by User_Achivement's setter; returns null when the id and level have no row.
        AchivementLevelInfoKey key = new AchivementLevelInfoKey(id, level);
		AchivementLevelInfo info;
		_dicAchivementLevelInfo.TryGetValue(key, out info);
        return info;
	}

    //클릭버프
    private void LoadClickBuff()
    {
        TextAsset asset = ResourceManager.Load<TextAsset>("Data/clickBuffData.json");

        // clickBuffData.json is read as one settings object; clickBuff.json holds the list of
        // buffs.
        _clickBuffDataInfo = WTJson.FromJsonKeyValue<ClickBuffDataInfo>(asset.text);

        asset = ResourceManager.Load<TextAsset>("Data/clickBuff.json");
        _lstClickBuffInfo = WTJson.FromJsonList<ClickBuffInfo>(asset.text);
        foreach(ClickBuffInfo info in _lstClickBuffInfo)
        {
            // Each row's private strType and intIsShowAd are turned into type and isShowAd here.
            info.Reparsing();
        }
    }

    //튜토리얼
    private void LoadTutorial()
    {
        // Keyed by id; each row's strCondition is then split into the condition dictionary.
        TextAsset asset = ResourceManager.Load<TextAsset>("Data/tutorial.json");
        _dicTutorialInfo = WTJson.FromJsonDic<int, TutorialInfo>(asset.text, "id");

        //조건
        foreach (KeyValuePair<int, TutorialInfo> kv in _dicTutorialInfo)
        {
            // Same parsing as artifact args: empty parts are dropped, and every part must be
            // NAME=number with a TUTORIAL_CONDITION_TYPE name.
            string[] conditionStrs = kv.Value.strCondition.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
            foreach (string argStr in conditionStrs)
            {
                string[] keyValue = argStr.Split(new char[] { '=' }, StringSplitOptions.RemoveEmptyEntries);
                TUTORIAL_CONDITION_TYPE conditionType = (TUTORIAL_CONDITION_TYPE)Enum.Parse(typeof(TUTORIAL_CONDITION_TYPE), keyValue[0]);
                kv.Value.condition.Add(conditionType, double.Parse(keyValue[1]));
            }
            // The raw string is emptied once condition is filled.
            kv.Value.strCondition = string.Empty;
        }


    }
}

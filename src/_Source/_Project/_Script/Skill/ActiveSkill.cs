/*
 * Holds one active skill's id, level and run state, looking up its static data in DataManager by
 * id. The caller drives Update with elapsed time: PLAYING moves to COOLTIME after the duration,
 * and COOLTIME moves to WAIT after the cooldown. Each SetState zeroes the timer, refreshes buffs
 * and broadcasts the change.
 */
using System;
using UnityEngine;

[System.Serializable]
public class ActiveSkill
{
    public enum STATE
    {
        NONE,
        WAIT,
        PLAYING,
        COOLTIME,
    }

    /// <summary>
    /// Private but serialized, so id and level are saved with the skill while only read-only
    /// properties expose them.
    /// </summary>
    [SerializeField]
    int id_;
    [SerializeField]
    int level_;

    public STATE _state;
    public float _elapsed;

    public ActiveSkillInfo _info
    {
        get
        {
            return DataManager.Instance._dicActiveSkillInfo[id_];
        }
    }
    public int _id
    {
        get
        {
            return id_;
        }
    }

    public int _level
    {
        get
        {
            return level_;
        }
    }

    public float _value
    {
        get
        {
            return DataManager.Instance.GetActiveSkillLevelInfo(_id, _level).value;
        }
    }

    //지속시간 (유물로 증가)
    public float _duration
    {
        get
        {
            // Base duration plus the level value of every owned artifact whose ACTIVE_SKILL_ID
            // matches, e.g. 10 plus two matches worth 2 and 3 gives 15; it is recomputed on every
            // read.
            float duration = _info.duration;
            foreach (User_Artifact art in GameGlobal.Instance._ingameData._lstUserArtifact)
            {
                ArtifactInfo info = DataManager.Instance._dicArtifactInfo[art.id];
                double skillId;
                if (info.arg.TryGetValue(ARTIFACT_ARG_TYPE.ACTIVE_SKILL_ID, out skillId) && (int)skillId == _id)
                {
                    duration += DataManager.Instance.GetArtifactLevelInfo(art.id, art.level).value;
                }
            }
            return duration;
        }
    }

    public float _cooldown
    {
        get
        {
            return _info.cooldown;
        }
    }

    public void Initialize(int id, int level)
    {
        id_ = id;
        level_ = level;
        _state = STATE.NONE;
        _elapsed = 0f;
    }

    public void SetState(STATE state)
    {
        _state = state;
        _elapsed = 0f;

        StageHelper.RefreshBuff();

        EH.Send<ActiveSkill>(EH.ON_ACTIVE_SKILL_STATE_CHANGED, this);
    }

    //시간 진행
    public void Update(float deltaTime)
    {
        // NONE and WAIT do not advance the timer; time past the limit is dropped because SetState
        // zeroes _elapsed.
        if (_state == STATE.PLAYING)
        {
            _elapsed += deltaTime;
            if (_elapsed >= _duration)
            {
                SetState(STATE.COOLTIME);
            }
        }
        else if (_state == STATE.COOLTIME)
        {
            _elapsed += deltaTime;
            if (_elapsed >= _cooldown)
            {
                SetState(STATE.WAIT);
            }
        }
    }

    public bool IsActive()
    {
        return _info.activeStage <= GameGlobal.Instance._ingameData._curStage;
    }

    public double GetUpgradeGold()
    {
        // Looks up the next level; when there is none, the upgrade cost is reported as 0.
        ActiveSkillLevelInfo info = DataManager.Instance.GetActiveSkillLevelInfo(_id, _level + 1);
        if (info == null)
        {
            return 0.0d;
        }
        return info.gold;
    }

    public void SetLevel(int level)
    {
        if (IsMaxLevel())
        {
            return;
        }
        level_ = level;
    }

    public bool IsMaxLevel()
    {
        return _level >= _info._maxLevel;
    }
}

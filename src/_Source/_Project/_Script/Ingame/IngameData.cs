/*
 * Serializable state of a play session and the account: stage and round, gold, gas, cash, skills,
 * placed units, artifacts and achievements. Every gold assignment broadcasts ON_GOLD_GAIN. Clear
 * resets the run but keeps gas, cash, artifacts and achievements. ClearAll resets those and wipes
 * PlayerPrefs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class InGameData
{
    [Serializable]
    public struct UnitData
    {
        public int _blockIndex;
        public int _unitId;
        public int _unitLevel;
    }

    public bool _canTryBoss = false;

    /// <summary>
    /// Field initialisers run before this body, so _maxRound is 5 unless stage design data is
    /// already loaded.
    /// </summary>
    public InGameData()
    {
        if (DataManager.Instance._stageDesiginInfo != null)
        {
            _maxRound = DataManager.Instance._stageDesiginInfo.bossStageDuration;
        }
    }

    /// <summary>
    /// The backing field carries the serialized value, since properties are not serialized.
    /// </summary>
    [SerializeField]
    double gold_;
    public double _gold
    {
        get
        {
            return gold_;
        }
        set
        {
            gold_ = value;
            // The event carries the new total, not the change, and fires on resets to zero as
            // well.
            EH.Send(EH.ON_GOLD_GAIN, value);
        }
    }
    public long _gas;
    public long _cash;
    public int _curStage = 1;
    public int _curRound = 1;
    public int _maxRound = 5;
    public float _curUnitSpawnDuration = 5.0f;
    public List<ActiveSkill> _lstActiveSkill = new List<ActiveSkill>();
    public List<PassiveSkill> _lstPassiveSkill = new List<PassiveSkill>();
    public List<UnitData> _lstUnitData = new List<UnitData>();
    public long _lastPauseSec;
    public List<User_Artifact> _lstUserArtifact = new List<User_Artifact>();
    public List<User_Achivement> _lstUserAchivement = new List<User_Achivement>();

    public double _goldBucket;

    public void Clear()
    {
        _curStage = 1;
        _curRound = 1;
        _maxRound = DataManager.Instance._stageDesiginInfo.bossStageDuration;
        _canTryBoss = false;
        _gold = 0.0d;
        _curUnitSpawnDuration = 5.0f;
        // Marks now as the last pause, so time spent before the reset is not counted from the old
        // value.
        _lastPauseSec = TimeManager.GetCurrntUTCTime();
        _goldBucket = 0.0d;
        _lstActiveSkill.Clear();
        _lstPassiveSkill.Clear();
        _lstUnitData.Clear();
    }

    /// <summary>
    /// Does not call Clear. DeleteAll removes every PlayerPrefs key, not only this data.
    /// </summary>
    public void ClearAll()
    {
        _gas = 0;
        _cash = 0;
        ArtifactHelper.Clear();
        AchivementHelper.Clear();
        
        PlayerPrefs.DeleteAll();
    }
}

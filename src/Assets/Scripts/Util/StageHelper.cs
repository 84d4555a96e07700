/*
 * Holds the game's derived combat and economy numbers: buff multipliers cached in static
 * properties, plus formulas for enemy hp, gold, colour, spawn level and mimic rolls. RefreshBuff
 * rebuilds every cached value from the current stage and round, PLAYING active skills, passive
 * skills, click buffs in ON_BUFF, and owned artifacts. It must run again after any of these
 * change. Gold lookups multiply an enemy's base gold by the cached ratio for its kind, and hp
 * grows exponentially with stage and round.
 */
using System;
using UnityEngine;
using UnityEngine.Advertisements;

public static class StageHelper {
    /// <summary>
    /// Stage and round are read live from the in-game data, not cached.
    /// </summary>
    public static int _curStage { get { return GameGlobal.Instance._ingameData._curStage; } }
    public static int _curRound { get { return GameGlobal.Instance._ingameData._curRound; } }
    public static double _normalGoldBuffRatio { get; private set; }
    public static double _bossGoldBuffRatio { get; private set; }
    public static double _mimicGoldBuffRatio { get; private set; }
    public static double _attackPowerBuffRatio { get; private set; }
    public static double _attackPowerPlus { get; private set; }
    public static float _attackDurationBuffRatio { get; private set; }
    public static float _criticalBuffRatio { get; private set; }
    public static float _criticalDamageMaxRatio { get; private set; }
    public static float _additionalMimicProb { get; private set; }
    public static double _goldShowGold { get; private set; }
    public static void RefreshBuff() {
        SetCriticalDamageMaxBuffRatio();
        SetCriticalBuffRatio();
        SetAttackDurationBuffRatio();
        SetAttackPowerBuffRatio();
        SetAttackPowerPlus();
        SetGoldBuffRatio();
        SetAdditionalMimicProb();
        SetGoldShower();
    }
    /// <summary>
    /// Only the first artifact of this type counts, and its value is stored raw, without the 0.01
    /// scaling the crit ratio uses. The result is 0 when no such artifact is owned.
    /// </summary>
    private static void SetCriticalDamageMaxBuffRatio() {
        _criticalDamageMaxRatio = 0;
        foreach (User_Artifact art in GameGlobal.Instance._ingameData._lstUserArtifact) {
            ArtifactInfo info = DataManager.Instance._dicArtifactInfo[art.id];
            if (info.type == ARTIFACT_TYPE.INCREASE_CRITICAL_DAMAGE) {
                ArtifactLevelInfo levelInfo = DataManager.Instance.GetArtifactLevelInfo(art.id, art.level);
                _criticalDamageMaxRatio = levelInfo.value;
                break;
            }
        }
    }
    /// <summary>
    /// The three sources are percentages that are added and then scaled: skill 10, click buff 5 and
    /// artifact 3 give 0.18. Skills and click buffs are summed, but only the first matching
    /// artifact is taken.
    /// </summary>
    private static void SetCriticalBuffRatio() {
        _criticalBuffRatio = 0;
        float totalRatio = 0;
        foreach (ActiveSkill skill in GameGlobal.Instance._ingameData._lstActiveSkill) {
            if (skill._state != ActiveSkill.STATE.PLAYING) continue;
            if (skill._info.type != ACTIVE_SKILL_TYPE.CRITICAL_RATIO_INCREASE) continue;
            totalRatio += skill._value;
        }
        _criticalBuffRatio = totalRatio * 0.01f;
        totalRatio = 0;
        foreach (UserClickBuffInfo buff in ClickBuffManager.Instance._lstUserClickBuffInfo) {
            if (buff.state != USER_CLICK_BUFF_STATE.ON_BUFF) continue;
            if (buff.info.type != CLICK_BUFF_TYPE.CRITICAL_RATIO_INCREASE) continue;
            totalRatio += ClickBuffManager.Instance.GetValue(buff.info);
        }
        _criticalBuffRatio += totalRatio * 0.01f;
        totalRatio = 0;
        foreach (User_Artifact art in GameGlobal.Instance._ingameData._lstUserArtifact) {
            ArtifactInfo info = DataManager.Instance._dicArtifactInfo[art.id];
            if (info.type == ARTIFACT_TYPE.INCREASE_CRITICAL_RATIO) {
                ArtifactLevelInfo levelInfo = DataManager.Instance.GetArtifactLevelInfo(art.id, art.level);
                totalRatio = levelInfo.value;
                break;
            }
        }
        _criticalBuffRatio += totalRatio * 0.01f;
    }
    /// <summary>
    /// Each source group becomes its own factor, and the factors multiply: active 20, passive 10
    /// and click 0 give 1.2 × 1.1 × 1 = 1.32. With nothing active, the result is 1.
    /// </summary>
    private static void SetAttackDurationBuffRatio() {
        _attackDurationBuffRatio = 1;
        float totalRatio = 0;
        foreach (ActiveSkill skill in GameGlobal.Instance._ingameData._lstActiveSkill) {
            if (skill._state != ActiveSkill.STATE.PLAYING) continue;
            if (skill._info.type != ACTIVE_SKILL_TYPE.ATTACK_SPEED_INCRESE) continue;
            totalRatio += skill._value;
        }
        _attackDurationBuffRatio = 1 + totalRatio * 0.01f;

        totalRatio = 0;
        foreach (PassiveSkill skill in GameGlobal.Instance._ingameData._lstPassiveSkill) {
            if (skill._info.type != PASSIVE_SKILL_TYPE.ATTACK_SPEED_INCRESE) continue;
            totalRatio += (float)skill._value;
        }
        _attackDurationBuffRatio *= (1 + totalRatio * 0.01f);

        totalRatio = 0;
        foreach (UserClickBuffInfo buff in ClickBuffManager.Instance._lstUserClickBuffInfo) {
            if (buff.state != USER_CLICK_BUFF_STATE.ON_BUFF) continue;
            if (buff.info.type != CLICK_BUFF_TYPE.ATTACK_SPEED_INCRESE) continue;
            totalRatio += ClickBuffManager.Instance.GetValue(buff.info);
        }
        _attackDurationBuffRatio *= (1 + totalRatio * 0.01f);
    }
    /// <summary>
    /// Five factors multiply, each 1 plus a percentage: the first PLAYING active skill, the first
    /// passive of the type, all click buffs, the addDamage of every owned artifact, and the value
    /// of the artifact-damage artifact. For example, 50, 0, 0, 20 and 10 give 1.5 × 1 × 1 × 1.2 ×
    /// 1.1 = 1.98.
    /// </summary>
    private static void SetAttackPowerBuffRatio() {
        _attackPowerBuffRatio = 1;
        double totalRatio = 0;
        foreach (ActiveSkill skill in GameGlobal.Instance._ingameData._lstActiveSkill) {
            if (skill._state != ActiveSkill.STATE.PLAYING) continue;
            if (skill._info.type != ACTIVE_SKILL_TYPE.ATTACK_POWER_INCREASE) continue;
            totalRatio += skill._value;
            break;
        }
        _attackPowerBuffRatio = 1 + totalRatio * 0.01;

        totalRatio = 0;
        foreach (PassiveSkill skill in GameGlobal.Instance._ingameData._lstPassiveSkill) {
            if (skill._info.type != PASSIVE_SKILL_TYPE.ATTACK_POWER_INCREASE) continue;
            totalRatio += skill._value;
            break;
        }
        _attackPowerBuffRatio *= 1 + totalRatio * 0.01;

        totalRatio = 0;
        foreach (UserClickBuffInfo buff in ClickBuffManager.Instance._lstUserClickBuffInfo) {
            if (buff.state != USER_CLICK_BUFF_STATE.ON_BUFF) continue;
            if (buff.info.type != CLICK_BUFF_TYPE.ATTACK_POWER_INCREASE) continue;
            totalRatio += ClickBuffManager.Instance.GetValue(buff.info);
        }
        _attackPowerBuffRatio *= 1 + totalRatio * 0.01;

        totalRatio = 0;
        // addDamage is summed over all owned artifacts, whatever their type.
        foreach (User_Artifact art in GameGlobal.Instance._ingameData._lstUserArtifact) {
            ArtifactLevelInfo levelInfo = DataManager.Instance.GetArtifactLevelInfo(art.id, art.level);
            totalRatio += levelInfo.addDamage;
        }
        _attackPowerBuffRatio *= 1 + totalRatio * 0.01;

        totalRatio = 0;
        ArtifactInfo artInfo = DataManager.Instance.GetArtifactInfo(ARTIFACT_TYPE.INCREASE_ARTIFACT_DAMAGE);
        foreach (User_Artifact art in GameGlobal.Instance._ingameData._lstUserArtifact) {
            if (artInfo.id == art.id) {
                ArtifactLevelInfo levelInfo = DataManager.Instance.GetArtifactLevelInfo(art.id, art.level);
                totalRatio = levelInfo.value;
                break;
            }
        }
        _attackPowerBuffRatio *= 1 + totalRatio * 0.01;
    }
    /// <summary>
    /// When several passives match, the value of the last one is kept.
    /// </summary>
    private static void SetAttackPowerPlus() {
        foreach (PassiveSkill skill in GameGlobal.Instance._ingameData._lstPassiveSkill) {
            if (skill._info.type != PASSIVE_SKILL_TYPE.ATTACK_POWER_PLUS) continue;
            _attackPowerPlus = skill._value;
        }
    }
    private static void SetGoldBuffRatio() {
        // Compound growth: a per-stage ratio of 1.1 at stage 3 gives 1.1² = 1.21, and stage 1 with
        // round 1 gives 1.
        double stageRatio = System.Math.Pow(DataManager.Instance._stageDesiginInfo.goldIncreaseRatioPerStage, _curStage - 1);
        double roundRatio = System.Math.Pow(DataManager.Instance._stageDesiginInfo.goldIncreaseRatioPerRound, _curRound - 1);
        double normal = 1;
        double boss = 1;
        double mimic = 1;
        foreach (User_Artifact art in GameGlobal.Instance._ingameData._lstUserArtifact) {
            ArtifactInfo info = DataManager.Instance._dicArtifactInfo[art.id];
            if (info.type == ARTIFACT_TYPE.INCREASE_MONSTER_DROP_GOLD) {
                ArtifactLevelInfo levelInfo = DataManager.Instance.GetArtifactLevelInfo(art.id, art.level);
                // The artifact's ENEMY_TYPE argument picks which of the three bonuses it adds to.
                // Bonuses for the same kind add up, so two +50 artifacts make 2.0.
                ENEMY_TYPE enemyType = (ENEMY_TYPE)(int)info.arg[ARTIFACT_ARG_TYPE.ENEMY_TYPE];
                if (enemyType == ENEMY_TYPE.NORMAL) {
                    normal += levelInfo.value * 0.01;
                } else if (enemyType == ENEMY_TYPE.BOSS) {
                    boss += levelInfo.value * 0.01;
                } else if (enemyType == ENEMY_TYPE.MIMIC) {
                    mimic += levelInfo.value * 0.01;
                }
            }
        }
        // All three kinds share the stage and round growth and differ only in their artifact
        // bonus.
        _normalGoldBuffRatio = stageRatio * roundRatio * normal;
        _bossGoldBuffRatio = stageRatio * roundRatio * boss;
        _mimicGoldBuffRatio = stageRatio * roundRatio * mimic;
    }
    /// <summary>
    /// The value is a percentage that IsMimic adds to mimicProb. A later matching artifact replaces
    /// an earlier one.
    /// </summary>
    private static void SetAdditionalMimicProb() {
        _additionalMimicProb = 0;
        foreach (User_Artifact art in GameGlobal.Instance._ingameData._lstUserArtifact) {
            ArtifactInfo info = DataManager.Instance._dicArtifactInfo[art.id];
            if (info.type == ARTIFACT_TYPE.INCREASE_MIMIC_SPAWN_PROB) {
                ArtifactLevelInfo levelInfo = DataManager.Instance.GetArtifactLevelInfo(art.id, art.level);
                _additionalMimicProb = levelInfo.value;
            }
        }
    }

    private static void SetGoldShower() {
        // Uses the first GOLD_SHOWER skill. Its value is a percentage of the current enemy total
        // gold, and the amount is 0 unless the skill is PLAYING.
        var skill = GameGlobal.Instance._ingameData._lstActiveSkill.Find(x => x._info.type == ACTIVE_SKILL_TYPE.GOLD_SHOWER);
        bool isPlaying = skill != null && skill._state == ActiveSkill.STATE.PLAYING;
        if (isPlaying) {
            _goldShowGold = GetEnemyTotalGold() * skill._value * 0.01;
        } else {
            _goldShowGold = 0;
        }
    }

    public static bool IsBoss() {
        var stageInfo = DataManager.Instance._stageDesiginInfo;
        // The boss appears in the round whose number equals bossStageDuration.
        return stageInfo.bossStageDuration == _curRound;
    }

    public static double GetEnemyDamage(Enemy enemy) {
        return 0;
    }

    public static double GetNormalEnemyGold(Enemy enemy) {
        return enemy._info.baseGold * _normalGoldBuffRatio;
    }
    public static double GetEnemyGold(Enemy enemy) {
        // Boss takes precedence over mimic when both flags are set.
        if (enemy._isBoss) {
            return enemy._info.baseGold * _bossGoldBuffRatio;
        } else if (enemy._isMimic) {
            return enemy._info.baseGold * _mimicGoldBuffRatio;
        }else {
            return enemy._info.baseGold * _normalGoldBuffRatio;
        }
    }
    public static double GetEnemyHp(int stage, int round, bool isBoss) {
        // Both the boss and normal tables are keyed by the wrapped stage, while hp growth uses the
        // unwrapped stage.
        int enemyStage = GetEnemyStage(stage);
        EnemyInfo info = isBoss ? DataManager.Instance._dicEnemyBossInfo[enemyStage] : DataManager.Instance._dicEnemyInfo[enemyStage];
        double stageRatio = System.Math.Pow(DataManager.Instance._stageDesiginInfo.addEnemyHPRatioPerStage, stage - 1);
        double roundRatio = System.Math.Pow(DataManager.Instance._stageDesiginInfo.addEnemyHPRatioPerRound, round - 1);
        double hp = info.baseHp * stageRatio * roundRatio;
        return hp;
    }
    /// <summary>
    /// Maps any stage onto 1..Count: with 10 enemy kinds, stage 10 stays 10, 11 becomes 1 and 23
    /// becomes 3.
    /// </summary>
    public static int GetEnemyStage(int stage) {
        int enemyStage = stage % DataManager.Instance._dicEnemyInfo.Count;
        if (enemyStage == 0) enemyStage = DataManager.Instance._dicEnemyInfo.Count;
        return enemyStage;
    }
    public static Color GetEnemyColor() {
        int enemyKindCount = DataManager.Instance._dicEnemyInfo.Count;
        // The colour index rises each time the enemy table wraps. With 10 kinds, stages 1 to 10
        // use colour 0 and 11 to 20 use colour 1, and the index then cycles through
        // Settings._enemyColors.
        int colorIndex = (_curStage - 1) / enemyKindCount;
        colorIndex %= Settings._enemyColors.Length;
        return Settings._enemyColors[colorIndex];
    }
    public static int GetSpawnEnemyCount() {
        return DataManager.Instance.GetStageSpawnCount(_curStage);
    }
    public static double GetEnemyTotalGold() {
        return gameutil.GetEnemyTotalGold(_curStage, _curRound);
    }
    /// <summary>
    /// The level is drawn between the passive's _value and _value2, with max raised to min when it
    /// is lower. Grade is the offset from min, so a level at min gives grade 0. The passive must be
    /// in the list, because Find returns null otherwise and the dereference throws.
    /// </summary>
    public static int GetSpawnUnitLevel(out int grade) {
        InGameData data = GameGlobal.Instance._ingameData;
        PassiveSkill skill = data._lstPassiveSkill.Find(x => x._info.type == PASSIVE_SKILL_TYPE.SPAWN_UNIT_LEVEL_INCREASE);
        int minLevel = (int)skill._value;
        int maxLevel = (int)skill._value2;
        if (minLevel > maxLevel) {
            maxLevel = minLevel;
        }
        int level = util.Random(minLevel, maxLevel);
        grade = level - minLevel;
        return level;
    }

    public static bool IsMimic() {
        // The roll is a float from 0 to 100. With mimicProb 5 and 2 extra, rolls up to 7 succeed,
        // which is about a 7% chance.
        float rand = UnityEngine.Random.Range(0f, 100f);
        return DataManager.Instance._stageDesiginInfo.mimicProb + _additionalMimicProb >= rand;
    }
}

/*
 * Plain data records for the game's map layout, units, enemies, shop items, active skills and
 * stage tuning. Most are marked [Serializable] so Unity's serializer can handle them. BlockInfo
 * and MapInfo are not marked, and ActiveSkillLevelInfoKey pairs a skill id with a level so the two
 * can act as one key.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class TmpMapInfo
{
    public string c1;
    public string c2;
    public string c3;
    public string c4;
    public string c5;
    public string c6;
    public string c7;
    public string c8;
    public string c9;
    public string c10;
}

public class BlockInfo
{
    public BLOCK_TYPE type;                 //블락 타입
    public BLOCK_PASS_DIR passDir1;         //이동 방향
    /// <summary>
    /// passDir2 only matters for a block that is crossed twice. Any other block uses passDir1
    /// alone.
    /// </summary>
    public BLOCK_PASS_DIR passDir2;         //두번째 지날때 이동 방향(교차로)
}

public class MapInfo
{
    public int width;                       //가로 칸 수
    /// <summary>
    /// Blocks sit in one flat list, so width is the only grid size stored; the other size follows
    /// from blocks.Count divided by width.
    /// </summary>
    public List<BlockInfo> blocks = new List<BlockInfo>();
}

[Serializable]
public class UnitInfo
{
    public int id;
    public string unitResource;             //유닛 프리팹
    public string projectileResource;       //탄 프리팹
    public float attackDuration;            //공격 간격(초)
    public double attackPower;              //공격력
    public float criticalRatio;             //크리티컬 확률(0~1)
    /// <summary>
    /// The minimum and maximum bound the range of extra damage a critical hit deals, given in
    /// percent rather than as a 0–1 ratio like criticalRatio.
    /// </summary>
    public float criticalDamageMin;         //크리티컬 데미지 최소(%)
    public float criticalDamageMax;         //크리티컬 데미지 최대(%)
    public float projectileSpeed;           //탄 속도
    public float projectileAccel;           //탄 가속도
}

[Serializable]
public class EnemyInfo
{
    public int id;
    public int stage;                       //적 스테이지
    public string strType;
    public ENEMY_TYPE type;
    public string unitResource;             //프리팹
    public double baseHp;                   //기본 HP
    public double baseGold;                 //기본 골드
    public float speed;                     //이동 속도
    public float scale;                     //크기
}

[Serializable]
public class ShopInfo
{
    public int id;
    public string strType;
    public SHOP_TYPE type;
    public int priceType;                   //0:보석 1:광고 2:크로스 프로모션
    public int price;                       //가격
    public int value;                       //값
    public string name;
    public string desc;
    public string icon;
}

[Serializable]
public class ActiveSkillInfo
{
    public int id;
    public string strType;
    public ACTIVE_SKILL_TYPE type;
    public int activeStage;                 //활성화될 스테이지
    public float duration;                  //지속 시간(초)
    public float cooldown;                  //쿨타임(초)
    public string name;
    public string desc;
    public string desc_increase;            //수치 설명
    public string icon;

    public int _maxLevel;
}

/// <summary>
/// The struct declares no Equals or GetHashCode, so ValueType's defaults compare the field values.
/// Two keys with the same skill id and level are therefore equal, and the struct can serve as a
/// dictionary key.
/// </summary>
public struct ActiveSkillLevelInfoKey
{
    public int _activeSkillId;
    public int _level;

    public ActiveSkillLevelInfoKey(int activeSkillId, int level)
    {
        _activeSkillId = activeSkillId;
        _level = level;
    }
}

[Serializable]
public class ActiveSkillLevelInfo
{
    public int activeSkillId;
    public int level;
    public float value;                     //값
    public double gold;                     //업그레이드 골드
}

[Serializable]
public class StageDesignInfo
{
    public int bossStageDuration;           //보스가 나오는 라운드
    /// <summary>
    /// These ratios are bases for compound growth: gameutil.GetEnemyTotalGold raises the stage
    /// ratio to the power stage−1 and the round ratio to round−1.
    /// </summary>
    public double goldIncreaseRatioPerStage;
    public double goldIncreaseRatioPerRound;
    public double addEnemyHPRatioPerStage;
    public double addEnemyHPRatioPerRound;
    public double addUnitAttackPowerPerLevel;
    /// <summary>
    /// Given in percent, unlike UnitInfo.criticalRatio, which runs from 0 to 1.
    /// </summary>
    public float mimicProb;                 //미믹 확률(%)
    public int lightningBoltStage;
    public float lightningBoltPercent;
    public int rebirthStage;
    public int adUnlockStage;
    public int activeSkillUnlockStage;
    public int passiveSkillUnlockStage;
    public int artifactUnlockStage;
    public int interstitialStageLimit;
    public long interstitialDelay;
    public long interstitialCoolTime;
    public int interstitialAchivementProb;
    public int interstitialAchivementRewardProb;
    public int interstitialSkillProb;
    public int interstitialSkillUpgradeProb;
}

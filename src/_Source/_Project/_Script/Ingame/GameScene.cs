/*
 * Runs one in-game session. Initialize finds the pivot objects, loads map 1, restores saved units,
 * hooks skill and click-buff events and starts the first round. Each Update spawns units on a
 * timer, releases queued enemies, ticks active skills, performs automatic merges, checks for a
 * failed boss and starts the next round once nothing is queued and no enemy is alive. Enemies,
 * units, projectiles and lightning effects live in lists and are reused once idle, while stage,
 * round, gold, gas and units are kept in GameGlobal's shared InGameData and saved after changes.
 */
using System.Collections.Generic;
using DigitalRuby.LightningBolt;
using UnityEngine;

public class GameScene : MonoBehaviour
{
    public enum STATE
    {
        NONE,
        SPAWN,      //라운드의 적이 나오는 중
        PLAYING,
    }

    /// <summary>
    /// One pending enemy in the round's spawn queue; its flags decide which pooled enemy SpawnEnemy
    /// may reuse and what Enemy.Create makes.
    /// </summary>
    public class WillSpawnEnemyInfo
    {
        public bool _isBoss;
        public bool _isMimic;
    }

    /// <summary>
    /// Every newly spawned unit uses this id; restored units keep their saved id.
    /// </summary>
    const int UNIT_ID = 1;
    /// <summary>
    /// Seconds between two enemy spawns; StartRound presets the timer to it so the first enemy
    /// comes out on the next Update.
    /// </summary>
    const float ENEMY_SPAWN_DELAY = 0.2f;
    /// <summary>
    /// Base seconds between automatic merges, divided by GetAutoDragSpeed: at speed 2 a merge is
    /// tried every 0.5 s.
    /// </summary>
    const float AUTO_DRAG_DELAY = 1f;
    const string LIGHTNING_EFFECT = "Prefab/Effect/LightningBolt";

    public STATE _state { get; private set; }
    public UI_GameScene _ui;
    public Map _map;
    public GameObject _pivotTouch;
    public List<Enemy> _lstEnemy = new List<Enemy>();
    public Queue<WillSpawnEnemyInfo> _queueWillSpawnEnemyInfo = new Queue<WillSpawnEnemyInfo>();
    public Unit _onDragUnit;
    public bool _debugAutoDrag;

    /// <summary>
    /// Read through GameGlobal on every access rather than cached, so it follows whatever
    /// InGameData GameGlobal holds at the time.
    /// </summary>
    InGameData _ingameData { get { return GameGlobal.Instance._ingameData; } }

    GameObject _pivotUnit;
    GameObject _pivotEnemy;
    GameObject _pivotProjectile;
    GameObject _pivotEffect;
    List<Unit> _lstUnit = new List<Unit>();
    List<Projectile> _lstProjectile = new List<Projectile>();
    List<LightningBoltScript> _lstLightning = new List<LightningBoltScript>();

    float _unitSpawnElapsed;
    float _enemySpawnElapsed;
    long _enemySeq;
    bool _isAutoDrag;
    float _autoDragElapsed;

    public void Initialize()
    {
        _pivotTouch = util.Find(gameObject, "pivotTouch");
        _pivotUnit = util.Find(gameObject, "units");
        _pivotEnemy = util.Find(gameObject, "enemies");
        _pivotProjectile = util.Find(gameObject, "projectiles");
        _pivotEffect = util.Find(gameObject, "effects");

        _map = util.GetOrAddComponent<Map>(gameObject, "map");
        _map.LoadMap(DataManager.Instance._dicMapInfo[1]);

        // Removing before adding keeps a single subscription even if Initialize runs more than
        // once.
        EH.ON_ACTIVE_SKILL_STATE_CHANGED -= ON_ACTIVE_SKILL_STATE_CHANGED;
        EH.ON_ACTIVE_SKILL_STATE_CHANGED += ON_ACTIVE_SKILL_STATE_CHANGED;

        _ui = util.GetOrAddComponent<UI_GameScene>(gameObject, "UI");
        _ui.Initialize(this);

        //이어하기 유닛
        foreach (InGameData.UnitData data in _ingameData._lstUnitData)
        {
            // Saved units whose block no longer exists or is already taken are skipped, so of two
            // entries for one block only the first is restored.
            Block block = _map.GetBlock(data._blockIndex);
            if (block != null && block._unit == null)
            {
                CreateUnit(data._unitId, block, data._unitLevel);
            }
        }

        EH.ON_CLCIK_BUFF_STATE_CHANGED -= ON_CLCIK_BUFF_STATE_CHANGED;
        EH.ON_CLCIK_BUFF_STATE_CHANGED += ON_CLCIK_BUFF_STATE_CHANGED;

        ClickBuffManager.Instance.Initialize();
        AchivementHelper.Initialize();
        TutorialHelper.Initialize();
        InterstitialHelper.Initialize();

        EH.Send(EH.ON_GAMESCENE_START);
        StageHelper.RefreshBuff();
        StartRound();

        if (GameGlobal.Instance._crossPromotionInfo != null)
        {
            PopupManager.Show<Popup_CrossPromotion>();
        }
    }

    void Update()
    {
        UpdateUnitSpawn();
        UpdateEnemySpawn();
        UpdateActiveSkill();
        UpdateAutoDrag();
        CheckBossFail();

        // Enemies put back to NONE by ClearEnemy or CheckBossFail count as not alive, so the round
        // can end on the same frame they are retired.
        if (_queueWillSpawnEnemyInfo.Count == 0 && _lstEnemy.Exists(x => IsAlive(x)) == false)
        {
            OnRoundEnd();
        }
    }

    #region 라운드
    void StartRound()
    {
        _queueWillSpawnEnemyInfo.Clear();
        // A boss round queues exactly one boss; any other round queues GetSpawnEnemyCount enemies,
        // each rolling IsMimic separately.
        if (StageHelper.IsBoss())
        {
            _queueWillSpawnEnemyInfo.Enqueue(new WillSpawnEnemyInfo() { _isBoss = true });
        }
        else
        {
            int count = StageHelper.GetSpawnEnemyCount();
            for (int i = 0; i < count; i++)
            {
                _queueWillSpawnEnemyInfo.Enqueue(new WillSpawnEnemyInfo() { _isMimic = StageHelper.IsMimic() });
            }
        }
        _state = STATE.SPAWN;
        _enemySpawnElapsed = ENEMY_SPAWN_DELAY;

        EH.Send(EH.ON_ROUND_START, _ingameData._curStage, _ingameData._curRound);
        StageHelper.RefreshBuff();
        _ui.RefreshStage();
    }

    void OnRoundEnd()
    {
        // Finishing a boss round moves to round 1 of the next stage and saves; ON_STAGE_CLEAR
        // carries the new stage number.
        if (StageHelper.IsBoss())
        {
            _ingameData._curStage++;
            _ingameData._curRound = 1;
            EH.Send(EH.ON_STAGE_CLEAR, _ingameData._curStage);
            GameGlobal.Instance.SaveIngameData();
        }
        else if (_ingameData._canTryBoss == false)
        {
            // While a boss retry is pending the round number is held, so the same round is played
            // again.
            _ingameData._curRound++;
        }
        StartRound();
    }

    public void ToNextRound()
    {
        // ClearEnemy empties the queue and retires every enemy before the round is advanced as if
        // it had ended normally.
        ClearEnemy();
        OnRoundEnd();
    }

    //보스 재도전
    public void TryBoss()
    {
        // Clears the retry flag so rounds advance again and jumps straight to the boss round;
        // StartRound refills the queue so Update does not end it at once.
        _ingameData._canTryBoss = false;
        _ingameData._curRound = DataManager.Instance._stageDesiginInfo.bossStageDuration;
        ClearEnemy();
        StartRound();
    }

    void CheckBossFail()
    {
        // A boss fails when, while still alive, the block on its current path is of type
        // ENEMY_PASS_END.
        Enemy boss = _lstEnemy.Find(x => x._isBoss && IsAlive(x) && x._path._block._blockInfo.type == BLOCK_TYPE.ENEMY_PASS_END);
        if (boss == null)
        {
            return;
        }

        // Setting the boss to NONE keeps it from matching on later frames, so a failure is handled
        // once.
        boss.SetState(Enemy.STATE.NONE);
        _ingameData._canTryBoss = true;
        // One round below the boss round; with _canTryBoss true, OnRoundEnd does not advance a
        // non-boss round, so this round repeats until TryBoss.
        _ingameData._curRound = DataManager.Instance._stageDesiginInfo.bossStageDuration - 1;
        EH.Send(EH.ON_BOOS_FAIL);
    }

    void ClearEnemy()
    {
        _queueWillSpawnEnemyInfo.Clear();
        foreach (Enemy enemy in _lstEnemy)
        {
            // NONE returns the enemy to the pool that SpawnEnemy searches.
            if (enemy._state != Enemy.STATE.NONE)
            {
                enemy.SetState(Enemy.STATE.NONE);
            }
        }
    }
    #endregion

    #region 적
    void UpdateEnemySpawn()
    {
        if (_queueWillSpawnEnemyInfo.Count == 0)
        {
            return;
        }

        _enemySpawnElapsed += Time.deltaTime;
        if (_enemySpawnElapsed < ENEMY_SPAWN_DELAY)
        {
            return;
        }
        // The timer is reset to zero, not reduced by the delay, so at most one enemy comes out per
        // frame even after a long frame.
        _enemySpawnElapsed = 0f;

        SpawnEnemy(_queueWillSpawnEnemyInfo.Dequeue());
        if (_queueWillSpawnEnemyInfo.Count == 0)
        {
            _state = STATE.PLAYING;
        }
    }

    void SpawnEnemy(WillSpawnEnemyInfo info)
    {
        int enemyStage = StageHelper.GetEnemyStage(_ingameData._curStage);
        // A pooled enemy must be idle with matching boss and mimic flags; enemyStage is used only
        // when a new enemy has to be created.
        Enemy enemy = _lstEnemy.Find(x => x._state == Enemy.STATE.NONE && x._isBoss == info._isBoss && x._isMimic == info._isMimic && x._id == x._info.id);
        if (enemy == null)
        {
            enemy = Enemy.Create(enemyStage, info._isMimic, info._isBoss, _pivotEnemy);
            _lstEnemy.Add(enemy);
        }

        // Each spawn gets a new number, so a reused Enemy object is told apart from its earlier
        // life.
        enemy._seq = ++_enemySeq;
        enemy.Initialize(enemy._info.id, _map, _map.GetNextPath(-1));
        // Placed at the start block after Initialize, then made boss or not before it starts
        // moving.
        enemy._tr.position = _map.GetStartBlock()._tr.position;
        enemy.SetBoss(info._isBoss);
        enemy.SetState(Enemy.STATE.PLAYING);
    }

    public bool IsAlive(Enemy enemy)
    {
        // Null, an enemy not in PLAYING, or one with hp at or below zero counts as dead.
        return enemy != null && enemy._state == Enemy.STATE.PLAYING && enemy._hp > 0;
    }

    public Enemy GetRandomAlivedEnemy()
    {
        List<Enemy> lst = _lstEnemy.FindAll(x => IsAlive(x));
        if (lst.Count == 0)
        {
            return null;
        }
        return lst[util.Random(0, lst.Count - 1)];
    }

    public void OnEnemyHit(Enemy enemy, double damage, Projectile projectile)
    {
        // When the label pool gives nothing, the hit shows no damage number.
        UI_DamageLabel label = _ui.GetEmptyUI_DamageLabel();
        if (label != null)
        {
            label.Initialize(enemy._tr, projectile._level, damage, projectile._isCritical);
        }
    }

    public void OnEnemyDead(Enemy enemy)
    {
        EH.Send(EH.ON_ENEMY_DIE, enemy);

        double gold = StageHelper.GetEnemyGold(enemy);
        UI_Gold uiGold = _ui.GetEmptyUI_Gold();
        // Gold is credited by OnGoldArrived when the flying gold reaches its target, not at the
        // moment of death.
        uiGold._cb = OnGoldArrived;
        uiGold.Initialize(gold, gameutil.GameToUIPos(enemy._tr.position), _ui.GetGoldTargetPos());
    }

    public void OnGoldArrived(double gold)
    {
        _ingameData._gold += gold;
        SoundManager.Instance.PlaySound(Define.SOUND_GOLD);
    }
    #endregion

    #region 유닛
    void UpdateUnitSpawn()
    {
        _unitSpawnElapsed += Time.deltaTime;
        // The timer resets even when no spawn block is free, so a full board waits a whole
        // interval before the next try.
        if (_unitSpawnElapsed < _ingameData._curUnitSpawnDuration)
        {
            return;
        }
        _unitSpawnElapsed = 0f;

        if (HasEmptySpawnBlock())
        {
            SpawnNewUnit();
        }
    }

    List<Block> GetEmptySpawnBlocks()
    {
        // Free spawn blocks are blocks of the UNIT type family with no unit on them.
        return _map._lstBlock.FindAll(x => gameutil.GetBlockTypeFamiliy(x._blockInfo.type) == BLOCK_TYPE.UNIT && x._unit == null);
    }

    public bool HasEmptySpawnBlock()
    {
        return GetEmptySpawnBlocks().Count > 0;
    }

    public void SpawnNewUnit()
    {
        List<Block> lstBlock = GetEmptySpawnBlocks();
        if (lstBlock.Count == 0)
        {
            return;
        }

        Block block = lstBlock[util.Random(0, lstBlock.Count - 1)];
        int grade;
        // Only the level is used; the grade given back is ignored.
        int level = StageHelper.GetSpawnUnitLevel(out grade);
        Unit unit = CreateUnit(UNIT_ID, block, level);

        EH.Send(EH.ON_UNIT_SPAWN, unit);
        SoundManager.Instance.PlaySound(Define.SOUND_SPAWN);

        // The saved unit list is rebuilt from the board and written out after every spawn.
        RefreshUnitData();
        GameGlobal.Instance.SaveIngameData();
    }

    Unit CreateUnit(int id, Block block, int level)
    {
        // A unit is reused only when it is in NONE and its GameObject is inactive.
        Unit unit = _lstUnit.Find(x => x._state == Unit.STATE.NONE && x._go.activeSelf == false);
        if (unit == null)
        {
            unit = Unit.Create(id, _pivotUnit);
            _lstUnit.Add(unit);
        }

        unit.Initialize(this, id, block);
        unit._tr.position = block._tr.position;
        unit.SetLevel(level);
        unit.SetState(Unit.STATE.SPAWN);
        return unit;
    }

    public void OnLandingFinished(Unit unit)
    {
        RefreshUnitData();
        GameGlobal.Instance.SaveIngameData();
    }

    void RefreshUnitData()
    {
        // Rebuilt from the blocks in _lstBlock order; Initialize reads this list back to restore
        // units on the next start.
        _ingameData._lstUnitData.Clear();
        foreach (Block block in _map._lstBlock)
        {
            if (block._unit == null)
            {
                continue;
            }
            InGameData.UnitData data = new InGameData.UnitData();
            data._blockIndex = block._index;
            data._unitId = block._unit._id;
            data._unitLevel = block._unit._level;
            _ingameData._lstUnitData.Add(data);
        }
    }

    public Projectile GetEmptyProjectile(Unit unit)
    {
        // Any idle projectile is reused whatever unit it was made for; the unit's id matters only
        // when a new one is created.
        Projectile projectile = _lstProjectile.Find(x => x._state == Projectile.STATE.NONE);
        if (projectile == null)
        {
            projectile = Projectile.Create(unit._id, _pivotProjectile);
            _lstProjectile.Add(projectile);
        }
        return projectile;
    }

    public LightningBoltScript GetEmptyLightningEffect()
    {
        // An effect is free when its GameObject is inactive; a new one is instantiated under the
        // effects pivot and given the script if the prefab lacks it.
        LightningBoltScript lbs = _lstLightning.Find(x => x.gameObject.activeSelf == false);
        if (lbs == null)
        {
            lbs = util.GetOrAddComponent<LightningBoltScript>(ResourceManager.Instantiate(LIGHTNING_EFFECT, _pivotEffect));
            _lstLightning.Add(lbs);
        }
        return lbs;
    }
    #endregion

    #region 자동 합체
    public void SetActiveAutoDrag(bool flag)
    {
        // While _debugAutoDrag is set, turning auto merge off is ignored, so it stays on.
        if (flag == false && _debugAutoDrag)
        {
            return;
        }
        _isAutoDrag = flag;
        // Resetting the timer makes the first merge wait a full delay.
        _autoDragElapsed = 0f;
    }

    //합체 버프나 스킬이 남아 있는지
    bool HasAutoDragBuff()
    {
        if (_ingameData._lstActiveSkill.Exists(x => x._state == ActiveSkill.STATE.PLAYING && x._info.type == ACTIVE_SKILL_TYPE.FEVER_TIME))
        {
            return true;
        }
        // FUSION click buffs keep auto merge running but add no speed; only FEVER_TIME counts in
        // GetAutoDragSpeed.
        return ClickBuffManager.Instance._lstUserClickBuffInfo.Exists(x => x.state == USER_CLICK_BUFF_STATE.ON_BUFF
            && (x.info.type == CLICK_BUFF_TYPE.FEVER_TIME || x.info.type == CLICK_BUFF_TYPE.FUSION));
    }

    //피버 스킬이나 피버 클릭버프의 배속 (합체 버프와 디버그는 1배)
    float GetAutoDragSpeed()
    {
        float speed = 1f;
        foreach (ActiveSkill skill in _ingameData._lstActiveSkill.FindAll(x => x._state == ActiveSkill.STATE.PLAYING && x._info.type == ACTIVE_SKILL_TYPE.FEVER_TIME))
        {
            // Speeds are not multiplied: the largest wins, so a skill at 2 and a click buff at 3
            // give 3, one merge about every 0.33 s.
            speed = Mathf.Max(speed, skill._value);
        }
        foreach (UserClickBuffInfo info in ClickBuffManager.Instance._lstUserClickBuffInfo.FindAll(x => x.state == USER_CLICK_BUFF_STATE.ON_BUFF && x.info.type == CLICK_BUFF_TYPE.FEVER_TIME))
        {
            speed = Mathf.Max(speed, ClickBuffManager.Instance.GetValue(info.info));
        }
        return speed;
    }

    void ON_ACTIVE_SKILL_STATE_CHANGED(ActiveSkill skill)
    {
        // Only a fever skill entering PLAYING turns auto merge on; any other skill change turns it
        // off once no merge buff is left.
        if (skill._info.type == ACTIVE_SKILL_TYPE.FEVER_TIME && skill._state == ActiveSkill.STATE.PLAYING)
        {
            SetActiveAutoDrag(true);
        }
        else if (_isAutoDrag && HasAutoDragBuff() == false)
        {
            SetActiveAutoDrag(false);
        }
    }

    void ON_CLCIK_BUFF_STATE_CHANGED(UserClickBuffInfo info)
    {
        // Click buff changes can only turn auto merge off, never on.
        if (_isAutoDrag && HasAutoDragBuff() == false)
        {
            SetActiveAutoDrag(false);
        }
    }

    void UpdateAutoDrag()
    {
        if (_isAutoDrag == false)
        {
            return;
        }

        _autoDragElapsed += Time.deltaTime;
        if (_autoDragElapsed < AUTO_DRAG_DELAY / GetAutoDragSpeed())
        {
            return;
        }
        _autoDragElapsed = 0f;

        // No merge while a unit is landing or being dragged; the timer has already reset, so the
        // next try comes a full delay later.
        if (_lstUnit.Exists(x => x._state == Unit.STATE.LANDING || x._state == Unit.STATE.DRAGGING))
        {
            return;
        }

        List<Unit> lst = _lstUnit.FindAll(x => x._state == Unit.STATE.PLAYING);
        foreach (Unit from in lst)
        {
            // Takes the first playing unit, in list order, that has another playing unit of the
            // same level, and merges only that pair this tick.
            Unit to = lst.Find(x => x != from && x._level == from._level);
            if (to == null)
            {
                continue;
            }
            // The unit is set to LANDING and given the partner's block before ProcessLanding lands
            // it there.
            from.SetState(Unit.STATE.LANDING);
            from._blockTaraget = to._block;
            from.ProcessLanding();
            return;
        }
    }
    #endregion

    #region 스킬
    void UpdateActiveSkill()
    {
        foreach (ActiveSkill skill in _ingameData._lstActiveSkill)
        {
            skill.Update(Time.deltaTime);
        }
    }

    public void UseSkill(int id)
    {
        ActiveSkill skill = _ingameData._lstActiveSkill.Find(x => x._id == id);
        // A skill can start only from WAIT and when IsActive allows it; unknown ids do nothing.
        if (skill == null || skill._state != ActiveSkill.STATE.WAIT || skill.IsActive() == false)
        {
            return;
        }

        skill.SetState(ActiveSkill.STATE.PLAYING);
        if (skill._info.type == ACTIVE_SKILL_TYPE.GOLD_SHOWER)
        {
            // The gold shower animation runs as a coroutine on the UI component.
            _ui.StartCoroutine(_ui.Co_GoldMassDirection(StageHelper._goldShowGold, _ui.transform));
        }
        GameGlobal.Instance.SaveIngameData();
    }

    public void UpgradePassiveSkill(int id)
    {
        PassiveSkill skill = _ingameData._lstPassiveSkill.Find(x => x._id == id);
        // Through the short-circuit, Pay and its charge happen only for an existing skill that is
        // not at max level.
        if (skill != null && skill.IsMaxLevel() == false && Pay(ITEM_TYPE.GOLD, skill.GetUpgradeGold()))
        {
            skill.SetLevel(skill._level + 1);
            OnUpgraded();
        }
    }

    public void UpgradeActiveSkill(int id)
    {
        ActiveSkill skill = _ingameData._lstActiveSkill.Find(x => x._id == id);
        if (skill != null && skill.IsMaxLevel() == false && Pay(ITEM_TYPE.GOLD, skill.GetUpgradeGold()))
        {
            skill.SetLevel(skill._level + 1);
            OnUpgraded();
        }
    }

    //골드나 가스를 지불한다. 모자라면 토스트
    bool Pay(ITEM_TYPE type, double price)
    {
        if (gameutil.CheckWallet(type, price, true) == false)
        {
            return false;
        }
        if (type == ITEM_TYPE.GOLD)
        {
            _ingameData._gold -= price;
        }
        else
        {
            // Gas is a whole number, so the price is truncated: 12.9 charges 12.
            _ingameData._gas -= (long)price;
        }
        return true;
    }

    void OnUpgraded()
    {
        StageHelper.RefreshBuff();
        _ui.RefreshMenu();
        _ui.RefreshWallet();
        GameGlobal.Instance.SaveIngameData();
    }
    #endregion

    #region 유물
    public void ArtifactUpgrade(User_Artifact userArtifact)
    {
        // Maxed artifacts return before any gas is charged.
        if (userArtifact.level >= DataManager.Instance._dicArtifactInfo[userArtifact.id]._maxLevel)
        {
            return;
        }

        if (Pay(ITEM_TYPE.GAS, DataManager.Instance.GetArtifactUpgradeGas(userArtifact.id, userArtifact.level)) == false)
        {
            return;
        }
        userArtifact.level++;
        OnUpgraded();
    }

    public void ArtifactGacha(bool isLegend)
    {
        // HasAllArtifact is checked first, so no gas is spent when nothing is left to draw.
        if (gameutil.HasAllArtifact(isLegend) || Pay(ITEM_TYPE.GAS, gameutil.GetArtifactGachaPrice(isLegend)) == false)
        {
            return;
        }

        //갖고 있지 않은 유물 중 확률로 뽑기
        List<ArtifactInfo> lst = new List<ArtifactInfo>();
        int total = 0;
        foreach (KeyValuePair<int, ArtifactInfo> kv in DataManager.Instance._dicArtifactInfo)
        {
            // Candidates are artifacts of the requested tier that the player does not own yet.
            if (ArtifactHelper.IsLegend(kv.Key) != isLegend || _ingameData._lstUserArtifact.Exists(x => x.id == kv.Key))
            {
                continue;
            }
            lst.Add(kv.Value);
            total += kv.Value.gachaProb;
        }

        // Weighted draw: with weights 10 and 30, total 40, a roll of 25 passes the first (25 - 10
        // = 15) and stops at the second (15 - 30 = -15).
        int rand = util.Random(1, total);
        // Defaults to the last candidate in case no subtraction reaches zero.
        ArtifactInfo info = lst[lst.Count - 1];
        foreach (ArtifactInfo artifactInfo in lst)
        {
            rand -= artifactInfo.gachaProb;
            if (rand <= 0)
            {
                info = artifactInfo;
                break;
            }
        }

        _ingameData._lstUserArtifact.Add(new User_Artifact() { id = info.id, level = 1 });
        PopupManager.Show<Popup_ArtifactGacha>(info);
        OnUpgraded();
    }
    #endregion

    public void Rebirth(bool isDebug)
    {
        // Outside debug, rebirth needs the stage to have reached rebirthStage.
        if (isDebug == false && _ingameData._curStage < DataManager.Instance._stageDesiginInfo.rebirthStage)
        {
            return;
        }

        // Gas is granted from the stage reached, before the data is cleared.
        _ingameData._gas += DataManager.Instance.GetRebirthGas(_ingameData._curStage);
        AchivementHelper.AddValue(ACHIVEMENT_TYPE.REBIRTH_COUNT, 1);

        ClearEnemy();
        foreach (Unit unit in _lstUnit)
        {
            if (unit._state != Unit.STATE.NONE)
            {
                // The block is emptied before the unit is retired, so the board ends with no
                // units.
                unit._block.SetUnit(null);
                unit.SetState(Unit.STATE.NONE);
            }
        }
        foreach (ActiveSkill skill in _ingameData._lstActiveSkill)
        {
            if (skill._state == ActiveSkill.STATE.PLAYING)
            {
                skill.SetState(ActiveSkill.STATE.NONE);
            }
        }
        // Iterates over a copy, so the loop does not depend on SetState leaving the list
        // unchanged; the list is emptied afterwards.
        foreach (UserClickBuffInfo info in ClickBuffManager.Instance._lstUserClickBuffInfo.ToArray())
        {
            info.SetState(USER_CLICK_BUFF_STATE.NONE);
        }
        ClickBuffManager.Instance._lstUserClickBuffInfo.Clear();

        // After the reset the scene restarts the way Initialize does: start event, buffs, menus, a
        // new round, then a save.
        _ingameData.Clear();
        GameGlobal.Instance.ResetSkill();
        SetActiveAutoDrag(false);
        _ui.InitializeCoolTime();

        EH.Send(EH.ON_GAMESCENE_START);
        StageHelper.RefreshBuff();
        _ui.RefreshMenu();
        _ui.RefreshWallet();
        StartRound();
        GameGlobal.Instance.SaveIngameData();
    }
}

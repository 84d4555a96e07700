/*
 * Runs one unit that sits on a map block and fires projectiles at enemies. Its state machine moves
 * from SPAWN to PLAYING after the pop animation, and PLAYING aims and fires every frame. A drag
 * moves it through DRAGGING and LANDING. On landing it returns to its block, moves to an empty
 * block, or fuses into a same-level unit, which gains a level while this one goes to NONE. Combat
 * values are derived from UnitInfo and StageHelper buffs, and a UI_UnitInfo overlay is kept in
 * step.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

[System.Serializable]
public class Unit : MonoBehaviour 
{
    public enum STATE
    {
        NONE,
        SPAWN,
        PLAYING,
        DRAGGING,
        LANDING,
    }

    public GameObject _go;
    public Transform _tr;

    GameScene _gameScene;

    public Enemy _target;
    public int _level = 1;
    public bool _isLock;

    private class Comp
    {
        public Transform _pivotBody;
        public Transform _pivotFire;
        public Transform _pivotFireEffect;
        public Animation _aniSpawn;
        public Animation _aniFire;
        public SpriteRenderer _spBody;
        public SpriteRenderer _spCanon;
    }

    Comp _c = new Comp();

    float _fireElapsed;
    float _fireDelay;

    /// <summary>
    /// Per-level attack multiplier, read from stage design data in Initialize.
    /// </summary>
    double _powerSeed;
    /// <summary>
    /// Set by RotateCanon; Play only fires while the cannon is within 10 degrees of the target.
    /// </summary>
    bool _isEnemyInAngle;

    /// <summary>
    /// Block chosen at drag end, used by ProcessLanding and OnDragFinished.
    /// </summary>
    public Block _blockTaraget;

    public STATE _state { get; private set; }
    public Block _block { get; private set; }

    // property
    public int _id { get; private set; }
    public UnitInfo _info { get; private set; }
    public UI_UnitInfo _ui { get; private set; }

    public Transform _pivotFire { get { return _c._pivotFire; } }                           // 발사 위치
    public float _projectileSpeed { get { return _info.projectileSpeed; } }                 // 탄 속도
    public float _projectileAccel { get { return _info.projectileAccel; } } // 탄 가속도
    public float _attackDuration 
    { 
        get 
        {
            // Buffs shorten the interval, floored at MIN_ATTACK_DURATION. Example: a base of 1.0
            // with a buff ratio of 2 gives 0.5.
            float time = _info.attackDuration / StageHelper._attackDurationBuffRatio;
            return Mathf.Max(Define.MIN_ATTACK_DURATION, time);
        }
    } // 공격 속도

    public double _attackPower 
    { 
        get 
        {
            // Power grows geometrically with level. Example: base 10, plus 0, seed 1.5, level 3
            // and buff ratio 1 give 10 × 1.5² = 22.5.
            double val = (_info.attackPower + StageHelper._attackPowerPlus) * System.Math.Pow(_powerSeed, (_level - 1));
            return val * StageHelper._attackPowerBuffRatio;
        } 
    } // 공격력

    public float _criticalRatio
    {
        get
        {
            float ratio = _info.criticalRatio;
            // Capped at 1, so the buffed chance never goes past certainty.
            return Mathf.Min(1f, ratio + StageHelper._criticalBuffRatio);
        }
    } // 크리티컬 확률

    public float _criticalDamage
    {
        get
        {
            // Min and max are percentages, so a range of 150 to 200 yields a multiplier from 1.5
            // to 2.0; each read draws a new value.
            return UnityEngine.Random.Range(_info.criticalDamageMin, _info.criticalDamageMax + StageHelper._criticalDamageMaxRatio) * 0.01f;
        }
    } // 크리티컬 데미지

    public static Unit Create(int id, GameObject goParent)
    {
        // The prefab path comes from the unit table entry for this id.
        string path = DataManager.Instance._dicUnitInfo[id].unitResource;

        GameObject go = ResourceManager.Instantiate(path, goParent);
        go.transform.localScale = Vector3.one * Settings._prefabScale;

        Unit unit = go.AddComponent<Unit>();
        unit._tr = go.transform;
        unit._go = go;

        return unit;
    }

    void InitComponent()
    {
        _c._pivotBody = util.Find(gameObject, "body").transform;
        _c._pivotFire = util.Find(gameObject, "body/ani/canon/pivotFire").transform;
        _c._pivotFireEffect = util.Find(gameObject, "body/ani/canon/pivotFire/effect").transform;
        _c._aniSpawn = util.GetComponent<Animation>(_c._pivotBody.gameObject);
        _c._aniFire = util.GetComponent<Animation>(_c._pivotBody.gameObject, "ani");
        _c._spBody = util.GetComponent<SpriteRenderer>(_c._pivotBody.gameObject, "sprite");
        _c._spCanon = util.GetComponent<SpriteRenderer>(_c._pivotBody.gameObject, "ani/canon/sprite");
    }

    public void Initialize(GameScene gameScene, int id, Block block)
    {
        InitComponent();

        // The overlay is created once and kept across reinitialisations; component lookup and
        // handler binding run on each call.
        if (_ui == null)
        {
            _ui = UI_UnitInfo.Create(gameScene._ui._pivotUnitInfo);
            _ui.Initialize();
        }

        _powerSeed = DataManager.Instance._stageDesiginInfo.addUnitAttackPowerPerLevel;

        _id = id;
        _gameScene = gameScene;
        _block = block;

        // A random start between -1 and 1 staggers first shots, so units placed together do not
        // fire in step.
        _fireElapsed = Random.Range(-1f, 1f);
        _info = DataManager.Instance._dicUnitInfo[_id];

        block.SetUnit(this);

        _ui.SetUnit(this);

        UIEventListener.Get(util.Find(gameObject, "collider")).onClick = OnClick_collider;
        UIEventListener.Get(util.Find(gameObject, "collider")).onDoubleClick = OnDoubleClick_collider;
        UIEventListener.Get(util.Find(gameObject, "collider")).onDragStart = OnDragStart_collider;
        UIEventListener.Get(util.Find(gameObject, "collider")).onDragEnd = OnDragEnd_collider;
        UIEventListener.Get(util.Find(gameObject, "collider")).onDrag = OnDrag_collider;
    }

    public void SetLevel(int level)
    {
        _level = level;
        _ui.Refresh();

        // The level colour keeps its hue and saturation while brightness is fixed, 0.8 for the
        // body and 0.9 for the cannon, so both parts share a tint.
        float h, s, v;
        Color color = gameutil.GetLevelColor(_level);

        Color.RGBToHSV(color, out h, out s, out v);

        _c._spBody.color = Color.HSVToRGB(h, s, 0.8f);
        _c._spCanon.color = Color.HSVToRGB(h, s, 0.9f);
    }

    public void SetState(STATE state)
    {
        _state = state;

        if (state == STATE.NONE)
        {
            // A NONE unit drops its block and hides its overlay through SetUnit(null) before
            // deactivating.
            _block = null;
            _ui.SetUnit(null);
            _go.SetActive(false);
        }

        else if (state == STATE.SPAWN)
        {
            _go.SetActive(true);
            StartCoroutine(Co_Spawn());
        }
    }

    IEnumerator Co_Spawn()
    {
        _c._aniSpawn.Play("Pop1");
        // Waits for the Pop1 clip length before becoming PLAYING, so the unit does not fire while
        // popping in.
        yield return new WaitForSeconds(_c._aniSpawn["Pop1"].length);
        SetState(STATE.PLAYING);
    }

    void Update()
    {
        // SPAWN and NONE do nothing here; SPAWN waits for Co_Spawn.
        switch (_state)
        {
            case STATE.PLAYING :
                Play();
                break;

            case STATE.DRAGGING :
                Drag();
                _ui.Refresh();
                break;

            case STATE.LANDING :
                _ui.Refresh();
                break;
        }
    }

    void Drag()
    {
        Vector3 pos = InputManager.Instance._posScreenTouchLast;
        Vector3 worldPos = InputManager.Instance._camera.ScreenToWorldPoint(pos);
        worldPos.z = 0f;
        _gameScene._pivotTouch.transform.position = worldPos;

        // The spring is retargeted every frame with its finish callback cleared, so a callback
        // left from an earlier landing does not run while dragging.
        WT_SpringPosition sp = util.GetOrAddComponent<WT_SpringPosition>(gameObject);
        sp.target = _gameScene._pivotTouch.transform.localPosition;
        sp._minSqrMagnitude = 0f;
        sp.enabled = true;
        sp.onFinished = null;
    }

    void OnDragFinished()
    {
        if (_state == Unit.STATE.LANDING)
        {
            // Dropped on its own block, the unit just resumes playing.
            if (_block._index == _blockTaraget._index)
            {
                _blockTaraget.SetState(Block.STATE.NONE);

                SetState(STATE.PLAYING);
            }
            else
            {
                // Otherwise the old block is emptied first. The unit then either takes an empty
                // target block or, if that block holds a unit, fuses: that unit gains a level and
                // replays its spawn, and this unit goes to NONE.
                _block.SetUnit(null);
                _block.SetState(Block.STATE.NONE);
                _block = null;

                if (_blockTaraget._unit == null)
                {
                    _blockTaraget.SetUnit(this);
                    _blockTaraget.SetState(Block.STATE.NONE);
                    _block = _blockTaraget;

                    SetState(STATE.PLAYING);
                }
                else
                {
                    _blockTaraget.SetState(Block.STATE.NONE);
                    _blockTaraget._unit.SetLevel(_blockTaraget._unit._level + 1);
                    _blockTaraget._unit.SetState(STATE.SPAWN);

                    EH.Send<Unit>(EH.ON_UNIT_FUSION, _blockTaraget._unit);

                    SetState(STATE.NONE);
                }
            }
        }

        // The scene is told in every case, including fusion, where this unit is now NONE.
        _gameScene.OnLandingFinished(this);
        _ui.Refresh();
    }

    void RotateCanon()
    {
        if (_target == null)
        {
            _isEnemyInAngle = false;
            return;
        }
        Vector3 dir = _target._tr.position - _tr.position;
        dir.Normalize();

        float targetAngle = util.GetAngle360(Vector2.up, new Vector2(dir.x, dir.y));
        float currentAngle = _c._pivotBody.localEulerAngles.z;

        // Turns at up to 270 degrees per second, which is 4.5 degrees a frame at 60 frames per
        // second.
        float maxDelta = Time.deltaTime * 270;

        // Measured before the turn is applied, so the flag reflects the heading from before this
        // frame's rotation.
        _isEnemyInAngle = Mathf.Abs(Mathf.DeltaAngle(targetAngle, currentAngle)) < 10f;

        _c._pivotBody.localEulerAngles = new Vector3(0f, 0f, Mathf.MoveTowardsAngle(currentAngle, targetAngle, maxDelta));
    }

    void Play()
    {
        // Snaps to the block and skips the rest of this frame when out of place, for example right
        // after a move.
        if (_tr.position != _block._tr.position)
        {
            _tr.position = _block._tr.position;
            _ui.Refresh();
            return;
        }

        // With no enemies left in the spawn queue the unit retargets and turns every frame; while
        // enemies are still queued it only does so when a shot is due.
        bool bSpawnFinished = (_gameScene._queueWillSpawnEnemyInfo.Count == 0);
        if (bSpawnFinished)
        {
            _target = GetProperTarget();
            RotateCanon();
        }

        if (_fireElapsed > _attackDuration + _fireDelay)
        {
            if (bSpawnFinished == false)
            {
                _target = GetProperTarget();
                RotateCanon();
            }
            
            if (_isEnemyInAngle)
            {
                // A random 0 to 0.1 second delay is added to the next interval, so shot timing
                // stays irregular.
                _fireDelay = Random.Range(0f, 0.1f);
                Fire();
            }
        }

        _fireElapsed += Time.deltaTime;
    }

    public double GetDps()
    {
        // Expected damage per second. Example: power 100, critical chance 0.2 and a drawn
        // multiplier of 1.5 give 80 + 30 = 110 per shot, or 220 over a 0.5 second interval; the
        // multiplier is drawn afresh, so results vary between calls.
        double normal = _attackPower * (1f - _criticalRatio);
        double critical = _attackPower * _criticalDamage * _criticalRatio;
        double oneSecDamage = (normal + critical) / _attackDuration;

        return oneSecDamage;
    }

    void Fire()
    {
        // Resetting the timer here starts the next interval.
        _fireElapsed = 0f;

        Projectile projectile = _gameScene.GetEmptyProjectile(this);
        projectile._tr.position = _c._pivotFire.position;

        Projectile.TYPE projectileType = Projectile.TYPE.NORMAL;

        // Lightning becomes possible from lightningBoltStage on; the roll of 0..100 is checked
        // against the base percent plus the artifact bonus, so 5 plus 3 gives an 8 percent chance.
        if (DataManager.Instance._stageDesiginInfo.lightningBoltStage <= StageHelper._curStage)
        {
            float randomNum = Random.Range(0f, 100f);

            if (randomNum < DataManager.Instance._stageDesiginInfo.lightningBoltPercent + ArtifactHelper._lightningBoltPercent)
                projectileType = Projectile.TYPE.LIGHTNING;
        }

        projectile.Initialize(this, _gameScene, _target, projectileType);
        projectile.SetState(Projectile.STATE.SPAWN);

        _c._aniFire.Play();
    }

    Enemy GetProperTarget()
    {
        // Keeps the current target while the scene reports it alive, otherwise picks a random live
        // enemy.
        if (_gameScene.IsAlive(_target))
        {
            return _target;
        }
        else
        {
            return _gameScene.GetRandomAlivedEnemy();
        }
    }

    void OnDragStart_collider(GameObject go)
    {
        // Locked units ignore drags.
        if (_isLock)
            return;

        _gameScene._onDragUnit = this;

        SetState(STATE.DRAGGING);

        // Blocks are highlighted by this unit's level while it is dragged; the end of the drag
        // passes -1.
        _gameScene._map.SetUnitBlockHighlight(_level);
    }

    void OnDragEnd_collider(GameObject go)
    {
        if (_isLock)
            return;

        _gameScene._onDragUnit = null;

        SetState(STATE.LANDING);

        _gameScene._map.SetUnitBlockHighlight(-1);

        Vector3 pos = InputManager.Instance._posScreenTouchLast;
        Vector3 worldPos = InputManager.Instance._camera.ScreenToWorldPoint(pos);
        worldPos.z = 0f;

        // Falls back to the unit's own block when no block is near or the block holds a unit of
        // another level; a block holding a same-level unit stays the target, which leads to
        // fusion.
        _blockTaraget = _gameScene._map.GetNearstBlock(worldPos);
        
        if (_blockTaraget == null)
        {
            _blockTaraget = _block;
        }
        else if (_blockTaraget._unit != null && _blockTaraget._unit._level != _level)
        {
            _blockTaraget = _block;
        }


        ProcessLanding();
    }

    public void ProcessLanding()
    {
        // The spring carries the unit to the target block and calls OnDragFinished when done,
        // which settles the landing.
        _blockTaraget.SetState(Block.STATE.LANDING);

        WT_SpringPosition sp = util.GetOrAddComponent<WT_SpringPosition>(gameObject);
        sp.target = _blockTaraget._tr.position;
        sp._minSqrMagnitude = 100f;
        sp.enabled = true;
        sp.onFinished = OnDragFinished;
    }

    void OnDrag_collider(GameObject go, Vector2 delta)
    {

    }

    void OnClick_collider(GameObject go)
    {

    }

    void OnDoubleClick_collider(GameObject go)
    {

    }

}

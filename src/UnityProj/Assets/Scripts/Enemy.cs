/*
 * Moves one enemy along the map's path, takes projectile damage and plays a death fling before
 * parking itself. Create instantiates the boss, mimic or normal prefab for a stage; Initialize
 * binds child components once and resets path and tint, and SetBoss sets speed and full HP, so one
 * object can be reused. Update acts on state: PLAYING steps toward the next path block, DEAD
 * animates the icon outward. OnHit reports damage and death to the game scene, and the death
 * coroutine returns the enemy to NONE after two seconds unless the icon has grown large first.
 */
using UnityEngine;
using System.Collections;

public class Enemy : MonoBehaviour
{
	public enum STATE
	{
		NONE,
		PLAYING,
		FREEZE,
		DEAD,
	}

	public long _seq;
	public GameObject _go;
	public Transform _tr;
	public Transform _trHp;
	public float _speed;
	public double _hp;
	public double _maxHp;
	public bool _isBoss;
	public bool _isMimic;

	public int _id { get; private set; }
	/// <summary>
	/// Recomputed on every access from the current stage, so it follows stage changes rather than
	/// the stage at creation; the boss flag wins over the mimic flag.
	/// </summary>
	public EnemyInfo _info { get {
			int enemyStage = StageHelper.GetEnemyStage(StageHelper._curStage);
			return _isBoss ? DataManager.Instance._dicEnemyBossInfo[enemyStage] : _isMimic ? DataManager.Instance._mimicInfo : DataManager.Instance._dicEnemyInfo[enemyStage]; } }
	public Map _map { get; private set; }
	public Map.Path _path { get; private set; }
	public STATE _state { get; private set; }
	public BLOCK_PASS_DIR _dir { get; private set; }
	public GameObject _goIcon { get; private set; }

	private UI_HpBar _uiHpBar;

	private SpriteRenderer _srIcon;
	private Animation _ani;
	private Color _originColor;
	/// <summary>
	/// Set after the first Initialize so component lookups happen once per object even when it is
	/// reinitialized.
	/// </summary>
	private bool _bindComponent;

	public static Enemy Create(int stage, bool isMimic, bool isBoss, GameObject goParent)
	{
		string resFilePath = isBoss ? DataManager.Instance._dicEnemyBossInfo[stage].unitResource : isMimic ? DataManager.Instance._mimicInfo.unitResource : DataManager.Instance._dicEnemyInfo[stage].unitResource;

		GameObject go = ResourceManager.Instantiate(resFilePath, goParent);
		go.transform.localScale = Vector3.one * Settings._prefabScale;

		Enemy enemy = go.AddComponent<Enemy>();
		enemy._go = go;
		enemy._tr = go.transform;
		enemy._isBoss = isBoss;
		enemy._isMimic = isMimic;

		return enemy;
	}

	public static double GetMaxHP(bool isBoss)
	{
		return StageHelper.GetEnemyHp(StageHelper._curStage, StageHelper._curRound, isBoss);
	}

	public void Initialize(int id, Map map, Map.Path path)
	{
		if (!_bindComponent)
		{
			_goIcon = util.Find(gameObject, "ani/icon");
			_srIcon = util.GetComponent<SpriteRenderer>(_goIcon);
			_trHp = util.Find(gameObject, "pivotHP").transform;
			_ani = util.GetComponent<Animation>(gameObject, "ani");

			_bindComponent = true;
		}

		// Stops hit flashes or death timers left over from a previous use of this object.
		StopAllCoroutines();

		_id = id;
		_map = map;
		_path = path;

		_uiHpBar = null;

		_dir = BLOCK_PASS_DIR.DOWN;
		_tr.localEulerAngles = GetAngles(_dir);

		if (_info.type == ENEMY_TYPE.MIMIC)
		{
			_srIcon.color = Color.white;
		}
		else
		{
			_srIcon.color = StageHelper.GetEnemyColor();
		}
		// Kept as the base color for the hit flash, which fades from its inverse back to this.
		_originColor = _srIcon.color;

		_dirDead = Vector3.zero;
	}

	public void SetBoss(bool flag)
	{
		_isBoss = flag;

		// Call after Initialize, since _goIcon is set there; speed, max HP and icon scale all
		// depend on the boss flag just stored.
		_speed = _info.speed;
		_hp = GetMaxHP(_isBoss);
		_maxHp = _hp;

		_goIcon.transform.localScale = new Vector3(_info.scale, _info.scale, _info.scale);
	}

	public void SetState(STATE state)
	{
		if (_state != state)
		{
			// The component is disabled in NONE, so Update stops running for parked enemies.
			enabled = state != STATE.NONE;
		}
		_state = state;

		if (_state == STATE.NONE)
		{
			StopAllCoroutines();
			_goIcon.transform.localPosition = Vector3.zero;
			_goIcon.transform.localEulerAngles = Vector3.zero;
			_goIcon.transform.localScale = Vector3.one;
			// Entering NONE resets the icon's position, rotation and scale and moves the object
			// away via util.MoveToAndromeda.
			util.MoveToAndromeda(_tr);
		}

		if (_state == STATE.PLAYING)
		{
			_ani.Play("EnemyIdle");
		}
		else
		{
			_ani.Stop();
		}
	}

	void Update()
	{
		switch (_state)
		{
			case STATE.PLAYING:
				PlayMove(-1f);
				break;
			case STATE.DEAD:
				PlayDeadMove();
				break;
		}
	}

	Vector3 GetAngles(BLOCK_PASS_DIR dir)
	{
		switch (dir)
		{
			case BLOCK_PASS_DIR.UP:
				return new Vector3(0, 0, 0);
			case BLOCK_PASS_DIR.LEFT_UP:
				return new Vector3(0, 0, 45);
			case BLOCK_PASS_DIR.LEFT:
				return new Vector3(0, 0, 90);
			case BLOCK_PASS_DIR.LEFT_DOWN:
				return new Vector3(0, 0, 135);
			case BLOCK_PASS_DIR.DOWN:
				return new Vector3(0, 0, 180);
			case BLOCK_PASS_DIR.RIGHT_DOWN:
				return new Vector3(0, 0, 225);
			case BLOCK_PASS_DIR.RIGHT:
				return new Vector3(0, 0, 270);
			case BLOCK_PASS_DIR.RIGHT_UP:
				return new Vector3(0, 0, 315);
		}
		return Vector3.zero;
	}

	const float _rotTime = 0.15f;
	float _rotElapsed = 0;
	IEnumerator _coRotate;

	IEnumerator Co_Rotate(BLOCK_PASS_DIR from, BLOCK_PASS_DIR to)
	{
		Vector3 fromVec = GetAngles(from);
		Vector3 toVec = GetAngles(to);

		// Takes the shorter way round: from 315 to 0 the gap is 315, so 315 becomes -45 and the
		// turn is 45 degrees.
		if (Mathf.Abs(toVec.z - fromVec.z) > 180)
		{
			if (fromVec.z > 180)
			{
				fromVec.z = fromVec.z - 360;
			}
			else if (toVec.z > 180)
			{
				toVec.z = toVec.z - 360;
			}
		}

		_rotElapsed = 0;
		while (_rotElapsed < _rotTime)
		{
			_rotElapsed += Time.deltaTime;
			_tr.localEulerAngles = Vector3.Lerp(fromVec, toVec, (_rotElapsed) / _rotTime);
			yield return null;
		}
	}

	Vector3 _cacheVec = Vector3.zero;

	void PlayMove(float moveAmount = -1)
	{
		// With no next path block the enemy stays on its last block and does not move or spin.
		Map.Path nextPath = _map.GetNextPath(_path._index);
		if (nextPath == null)
		{
			return;
		}

		// The body spins at 90 degrees per second around z while walking, wrapping past 360.
		float angle = _tr.localEulerAngles.z + Time.deltaTime * 90;
		if (angle > 360)
		{
			angle -= 360;
		}
		_cacheVec = _tr.localEulerAngles;
		_cacheVec.z = angle;
		_tr.localEulerAngles = _cacheVec;

		_dir = _path._dir;

		float distance = Vector3.Distance(nextPath._block._tr.position, _tr.position);
		if (moveAmount == -1)
		{
			 // During the scene's SPAWN state the step is scaled by Define.SPAWN_EXCEL_SPEED.
			 moveAmount = Time.deltaTime * _speed;
			if (GameGlobal.Instance._gameScene._state == GameScene.STATE.SPAWN)
			{
				moveAmount *= Define.SPAWN_EXCEL_SPEED;
			}
		}

		// If the step overshoots the next block, the enemy snaps onto it, advances _path and
		// spends the rest recursively; a step of 5 with 3 left snaps, then moves 2 toward the
		// following block. -1 marks the first call, where the step comes from frame time.
		if (moveAmount > distance)
		{
			_tr.position = nextPath._block._tr.position;
			_path = nextPath;

			PlayMove(moveAmount - distance);
		}
		else
		{
			Vector3 dest = Vector3.MoveTowards(_tr.position, nextPath._block._tr.position, moveAmount);
			_tr.position = dest;
		}
	}

	public void OnHit(Projectile projectile)
	{
		// The damage reported to the scene is HP actually lost after clamping at zero: a 30 HP
		// enemy hit for 50 reports 30.
		double beforeHp = _hp;
		_hp -= projectile._damage;
		// 음수가 됐으면 잘못된겨...
		_hp = System.Math.Max(0, _hp);

		double damage = beforeHp - _hp;
		GameGlobal.Instance._gameScene.OnEnemyHit(this, damage, projectile);

		if (_uiHpBar == null)
		{
			_uiHpBar = GameGlobal.Instance._gameScene._ui.GetEmptyUI_HPBar();
		}
		_uiHpBar.Initialize(this);

		// The DEAD check lets only the first lethal hit start the death and call OnEnemyDead;
		// CoOnDead sets DEAD before its first yield, so later hits only report 0 damage and
		// refresh the HP bar.
		if (_hp == 0 && _state != STATE.DEAD)
		{
			// Death direction points from the projectile to the enemy, so the icon flies away from
			// the hit.
			_dirDead = _tr.localPosition - projectile._go.transform.localPosition;
			_dirDead = _dirDead.normalized;

			StopCoroutine("Co_DirectionHit");
			StartCoroutine("Co_DirectionHit");
			StartCoroutine("CoOnDead", projectile._isCritical);

			GameGlobal.Instance._gameScene.OnEnemyDead(this);
		}

		if (_hp > 0 && _state != STATE.DEAD)
		{
			StopCoroutine("Co_DirectionHit");
			StartCoroutine("Co_DirectionHit");
		}
	}

	private WaitForSeconds deadLoop = new WaitForSeconds(0.1f);

	IEnumerator Co_DirectionHit()
	{
		Color invert = new Color(1f - _originColor.r, 1f - _originColor.g, 1f - _originColor.b);

		// Each pass fades from the inverted color back to the original over _rotTime; it repeats
		// every 0.1 seconds while the enemy is DEAD and ends after one pass otherwise.
		while (true)
		{
			float elapsed = 0;
			while (elapsed < _rotTime)
			{
				_srIcon.color = Color.Lerp(invert, _originColor, elapsed / _rotTime);
				elapsed += Time.deltaTime;
				yield return null;
			}
			yield return deadLoop;
			if (_state != STATE.DEAD)
			{
				break;
			}
		}
		_srIcon.color = _originColor;
	}

	IEnumerator CoOnDead(bool isCritical)
	{
		SetState(STATE.DEAD);

		_goIcon.transform.localEulerAngles = _tr.localEulerAngles;
		_tr.localEulerAngles = Vector3.zero;
		_goIcon.transform.localPosition = new Vector3(_goIcon.transform.localPosition.x, _goIcon.transform.localPosition.y, -10f);

		// Random speeds and growth give each death a different fling; critical kills spin and grow
		// five times faster, and a coin flip picks the spin direction.
		_DEAD_MOVE_SPEED_ACCEL = Random.Range(0f, 25f);
		_DEAD_MOVE_SPEED = Random.Range(100f, 200f);
		_DEAD_ROTATE_SPEED = Random.Range(100f, 200f);
		_DEAD_SIZE_UP_VALUE = Random.Range(0.1f, 0.2f);
		_DEAD_SIZE_UP_ACCEL = Random.Range(0.01f, 0.05f);

		if (isCritical)
		{
			_DEAD_ROTATE_SPEED *= 5;
			_DEAD_SIZE_UP_VALUE *= 5;
			_DEAD_SIZE_UP_ACCEL *= 5;
		}

		int sign = UnityEngine.Random.Range(0, 2);
		if (sign > 0)
		{
			_DEAD_ROTATE_SPEED *= -1;
		}

		// Parks after two seconds unless PlayDeadMove has already parked it when the icon's scale
		// passed 30, which also stops this coroutine.
		yield return new WaitForSeconds(2f);
		SetState(STATE.NONE);
	}

	float _DEAD_MOVE_SPEED_ACCEL = 25f;
	float _DEAD_MOVE_SPEED = 100f;

	float _DEAD_ROTATE_SPEED = 100f;

	float _DEAD_SIZE_UP_VALUE = 0.25f;
	float _DEAD_SIZE_UP_ACCEL = 0.1f;

	Vector3 _dirDead = Vector3.zero;

	void PlayDeadMove()
	{
		float delta = Time.deltaTime;

		// Speed and growth rate rise by their accel once per frame, not per second, so the fling
		// speeds up sooner at higher frame rates.
		_DEAD_MOVE_SPEED += _DEAD_MOVE_SPEED_ACCEL;
		float moveAmount = _DEAD_MOVE_SPEED * delta;
		_goIcon.transform.localPosition = new Vector3(_goIcon.transform.localPosition.x + (_dirDead.x * moveAmount), _goIcon.transform.localPosition.y + (_dirDead.y * moveAmount), _goIcon.transform.localPosition.z);

		float rotAmount = _DEAD_ROTATE_SPEED * delta;
		_goIcon.transform.localEulerAngles = new Vector3(0, 0, _goIcon.transform.localEulerAngles.z + rotAmount);

		_DEAD_SIZE_UP_VALUE += _DEAD_SIZE_UP_ACCEL;
		float sizeUpAmount = _DEAD_SIZE_UP_VALUE * delta;
		_goIcon.transform.localScale = new Vector3(_goIcon.transform.localScale.x + sizeUpAmount, _goIcon.transform.localScale.y + sizeUpAmount, _goIcon.transform.localScale.z);

		if (_goIcon.transform.localScale.x > 30)
		{
			SetState(STATE.NONE);
		}
	}
}

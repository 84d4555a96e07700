/*
 * A unit's projectile that flies toward an Enemy and hits it. The projectile is created once per
 * unit ID with Create and then reused: Initialize arms it, SetState drives it, and Update moves it
 * while the state is MOVE. SetState(NONE) disables and hides it. A LIGHTNING projectile moves 100
 * times faster with its sprite hidden. After each hit it can chain to the nearest enemy within 500
 * units that is not already part of the chain. Passives 700 and 800 set the hit cap and the damage
 * cut for each chain step. Every bolt effect hides itself after one second.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DigitalRuby.LightningBolt;
using UnityEngine;

public class Projectile : MonoBehaviour
{
	public enum STATE
	{
		NONE = 0,
		SPAWN,
		MOVE,
	}

	public enum TYPE
	{
		NORMAL = 0,
		LIGHTNING,
	}

	protected GameScene _gameScene;
	public TYPE _type { get; private set; }
	public STATE _state { get; private set; }
	public Enemy _target;
	private float _speed;
	private float _accel;
	public double _damage;
	public bool _isCritical;
	public int _level;

	public Transform _tr;
	public GameObject _go;
	public SpriteRenderer _sr;
	public GameObject _goSr;

	//lightning
	private List<LightningEffectData> _lstData = new List<LightningEffectData>();
	private int _maxTargetCount;
	private int _curTargetCount;
	private PassiveSkill _passiveLightningHitCount;
	private PassiveSkill _passiveLightningDamageDecrease;
	private List<KeyValuePair<Enemy, float>> _lstDistance = new List<KeyValuePair<Enemy, float>>();

	public static Projectile Create(int unitID, GameObject goParent)
	{
		// The resource name comes from the unit's info, so the unitID must be a key in
		// _dicUnitInfo.
		string resource = DataManager.Instance._dicUnitInfo[unitID].projectileResource;
		GameObject go = ResourceManager.Instantiate(resource, goParent);
		go.transform.localScale = Vector3.one * Settings._prefabScale;
		Projectile pj = go.AddComponent<Projectile>();
		pj._go = go;
		pj._tr = go.transform;
		pj._sr = util.GetComponent<SpriteRenderer>(go, "ico");
		pj._goSr = util.Find(go, "ico");
		return pj;
	}

	public virtual void Initialize(Unit unit, GameScene gameScene, Enemy target, TYPE type)
	{
		gameObject.SetActive(true);
		_gameScene = gameScene;
		_target = target;
		_type = type;
		_level = unit._level;
		_speed = unit._projectileSpeed;
		_accel = unit._projectileAccel;
		_damage = unit._attackPower;
		_sr.color = gameutil.GetLevelColor(unit._level);

		// Random.Range for floats includes both ends. With _criticalRatio 0.25, a roll of 0.25 or
		// below crits, about one time in four. With a ratio of 1 every shot crits. A 100-power
		// shot with _criticalDamage 1.5 then carries 150.
		if (unit._criticalRatio >= UnityEngine.Random.Range(0.0f, 1.0f))
		{
			_damage *= unit._criticalDamage;
			_isCritical = true;
		}
		else
		{
			_isCritical = false;
		}

		if (_type == TYPE.NORMAL)
		{
			_goSr.SetActive(true);
		}
		else if (_type == TYPE.LIGHTNING)
		{
			_speed *= 100.0f;
			_goSr.SetActive(false);

			_lstData.Clear();
			List<PassiveSkill> lstP = GameGlobal.Instance._ingameData._lstPassiveSkill;
			_passiveLightningHitCount = lstP.Find(x => x._id == 700);
			_passiveLightningDamageDecrease = lstP.Find(x => x._id == 800);
			// The passive's value is truncated to an int to give the total number of targets,
			// counting the first one.
			_maxTargetCount = (int)_passiveLightningHitCount._value;
			_curTargetCount = 1;

			LightningBoltScript lbs = _gameScene.GetEmptyLightningEffect();
			lbs.StartObject = unit._pivotFire.gameObject;
			lbs.EndObject = target._goIcon;
			LineRenderer lr = lbs.gameObject.GetComponent<LineRenderer>();
			lr.startColor = gameutil.GetLevelColor(_level);

			LightningEffectData led;
			led._script = lbs;
			led._from = target;
			// Both ends are set to the first target so that FindNearEnemy treats it as already hit
			// and never chains back to it.
			led._to = target;
			_lstData.Add(led);
			// The timer runs on GameGlobal, not on this object, so it keeps running after
			// SetState(NONE) deactivates the projectile.
			GameGlobal.Instance.StartCoroutine(Co_DestoryEffect(lbs));
		}
	}

	public virtual void SetState(STATE state)
	{
		_state = state;
		// Disabling the component stops Update from running. Clearing the chain list stops old
		// targets from being excluded on the projectile's next use.
		enabled = _state != STATE.NONE;
		if (state == STATE.NONE)
		{
			gameObject.SetActive(false);
			if (_type == TYPE.LIGHTNING)
			{
				_lstData.Clear();
			}
		}
	}

	protected virtual void Update()
	{
		switch (_state)
		{
		case STATE.MOVE:
			PlayMove();
			break;

		case STATE.SPAWN:
			// SPAWN lasts one frame: the first Update only switches to MOVE, and movement starts
			// on the next frame.
			SetState(STATE.MOVE);
			break;
		}
	}

	private void PlayMove()
	{
		// If the target has already gone to its NONE state, the projectile is dropped without a
		// hit.
		if (_target._state == Enemy.STATE.NONE)
		{
			SetState(STATE.NONE);
			return;
		}
		float distance = (_target._tr.localPosition - _tr.localPosition).magnitude;
		// Speed grows by _accel every second. With _speed 10, _accel 0 and a frame of 0.1 s, the
		// projectile moves 1 unit. A target 0.8 units away is then hit this frame.
		_speed += Time.deltaTime * _accel;
		float moveDistance = Time.deltaTime * _speed;
		Vector3 nextPos = Vector3.MoveTowards(_tr.localPosition, _target._tr.localPosition, moveDistance);
		if (moveDistance >= distance)
		{
			//hit
			OnHit();
		}
		// nextPos was computed toward the old target before OnHit. After a chain step, the
		// projectile therefore starts from the old target's position and heads for the new one on
		// the next frame.
		_tr.localPosition = nextPos;
	}

	private void OnHit()
	{
		bool hitDone = true;
		if (_target != null)
		{
			// The projectile itself is passed to the enemy, which can read _damage, _isCritical
			// and _level from it.
			_target.OnHit(this);
			if (_type == TYPE.LIGHTNING)
			{
				// A lightning hit ends the projectile only when OnHitLightning reports that the
				// chain is done.
				hitDone = OnHitLightning();
			}
		}
		if (hitDone)
		{
			SetState(STATE.NONE);
			_tr.localPosition = new Vector3(10000, 10000, 0);
		}
	}

	private bool OnHitLightning()
	{
		// _curTargetCount starts at 1 for the first target. With a cap of 3, the projectile hits
		// three enemies in total before this returns true.
		if (_curTargetCount >= _maxTargetCount)
		{
			return true;
		}

		Enemy nextEnemy = FindNearEnemy(_target, 500.0f);
		if (nextEnemy == null)
		{
			return true;
		}

		LightningBoltScript lbs = _gameScene.GetEmptyLightningEffect();
		lbs.StartObject = _target._goIcon;
		lbs.EndObject = nextEnemy._goIcon;
		LineRenderer lr = lbs.gameObject.GetComponent<LineRenderer>();
		lr.startColor = gameutil.GetLevelColor(_level);

		LightningEffectData led;
		led._script = lbs;
		led._from = _target;
		led._to = nextEnemy;
		_lstData.Add(led);
			
		_target = nextEnemy;
		_curTargetCount++;
		// The passive value is a percentage cut applied to the current damage. With 20, damage
		// goes 100 → 80 → 64 over two chain steps.
		double decDamage = _damage * _passiveLightningDamageDecrease._value * 0.01;
		_damage -= decDamage;
		GameGlobal.Instance.StartCoroutine(Co_DestoryEffect(lbs));
		// Returning false keeps the projectile alive, and MOVE sends it toward the new _target.
		SetState(STATE.MOVE);
		return false;
	}

	private IEnumerator Co_DestoryEffect(LightningBoltScript lbs)
	{
		lbs.gameObject.SetActive(true);
		yield return new WaitForSeconds(1.0f);
		// Unity's overloaded == treats a destroyed object as null, so the bolt is hidden only if
		// it still exists.
		if (lbs.gameObject != null)
		{
			lbs.gameObject.SetActive(false);
		}
	}

	private struct LightningEffectData
	{
		public LightningBoltScript _script;
		public Enemy _from;
		public Enemy _to;
	}

	private Enemy FindNearEnemy(Enemy from, float distanceLimit)
	{
		// This list is reused across calls and is cleared first. An enemy passes the filters only
		// if it is alive, is not the source enemy, is within the limit (a distance equal to the
		// limit counts) and has not been a from or to end of any bolt in this chain.
		_lstDistance.Clear();
		foreach (Enemy enemy in _gameScene._lstEnemy)
		{
			if (!_gameScene.IsAlive(enemy))
			{
				continue;
			}
			if (enemy._seq == from._seq)
			{
				continue;
			}

			float distance = (from._tr.localPosition - enemy._tr.localPosition).magnitude;
			if (distanceLimit < distance)
			{
				continue;
			}
			if (_lstData.FindIndex(y => y._from._seq == enemy._seq || y._to._seq == enemy._seq) != -1)
			{
				continue;
			}
			_lstDistance.Add(new KeyValuePair<Enemy, float>(enemy, distance));
		}

		if (_lstDistance.Count == 0)
		{
			return null;
		}

		// The list is sorted by ascending distance, so the first entry is the nearest remaining
		// enemy.
		_lstDistance.Sort((lhs, rhs) =>
		{
			return lhs.Value.CompareTo(rhs.Value);
		});

		return _lstDistance[0].Key;
	}
}

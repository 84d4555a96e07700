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
		this.gameObject.SetActive(true);
		this._gameScene = gameScene;
		this._target = target;
		this._type = type;
		this._level = unit._level;
		this._speed = unit._projectileSpeed;
		this._accel = unit._projectileAccel;
		this._damage = unit._attackPower;
		this._sr.color = gameutil.GetLevelColor(unit._level);

		if (unit._criticalRatio >= UnityEngine.Random.Range(0.0f, 1.0f))
		{
			this._damage *= unit._criticalDamage;
			this._isCritical = true;
		}
		else
		{
			this._isCritical = false;
		}

		if (this._type == TYPE.NORMAL)
		{
			this._goSr.SetActive(true);
		}
		else if (this._type == TYPE.LIGHTNING)
		{
			this._speed *= 100.0f;
			this._goSr.SetActive(false);

			this._lstData.Clear();
			List<PassiveSkill> lstP = GameGlobal.Instance._ingameData._lstPassiveSkill;
			this._passiveLightningHitCount = lstP.Find(x => x._id == 700);
			this._passiveLightningDamageDecrease = lstP.Find(x => x._id == 800);
			this._maxTargetCount = (int)this._passiveLightningHitCount._value;
			this._curTargetCount = 1;

			LightningBoltScript lbs = this._gameScene.GetEmptyLightningEffect();
			lbs.StartObject = unit._pivotFire.gameObject;
			lbs.EndObject = target._goIcon;
			LineRenderer lr = lbs.gameObject.GetComponent<LineRenderer>();
			lr.startColor = gameutil.GetLevelColor(this._level);

			LightningEffectData led;
			led._script = lbs;
			led._from = target;
			led._to = target;
			this._lstData.Add(led);
			GameGlobal.Instance.StartCoroutine(this.Co_DestoryEffect(lbs));
		}
	}

	public virtual void SetState(STATE state)
	{
		this._state = state;
		base.enabled = this._state != STATE.NONE;
		if (state == STATE.NONE)
		{
			this.gameObject.SetActive(false);
			if (this._type == TYPE.LIGHTNING)
			{
				this._lstData.Clear();
			}
		}
	}

	protected virtual void Update()
	{
		switch (this._state)
		{
		case STATE.MOVE:
			this.PlayMove();
			break;

		case STATE.SPAWN:
			this.SetState(STATE.MOVE);
			break;
		}
	}

	private void PlayMove()
	{
		if (this._target._state == Enemy.STATE.NONE)
		{
			this.SetState(STATE.NONE);
			return;
		}
		float distance = (this._target._tr.localPosition - this._tr.localPosition).magnitude;
		this._speed += Time.deltaTime * this._accel;
		float moveDistance = Time.deltaTime * this._speed;
		Vector3 tPos = Vector3.MoveTowards(this._tr.localPosition, this._target._tr.localPosition, moveDistance);
		if (moveDistance >= distance)
		{
			//hit
			this.OnHit();
		}
		this._tr.localPosition = tPos;
	}

	private void OnHit()
	{
		bool hitDone = true;
		if (this._target != null)
		{
			this._target.OnHit(this);
			if (this._type == TYPE.LIGHTNING)
			{
				hitDone = this.OnHitLightning();
			}
		}
		if (hitDone)
		{
			this.SetState(STATE.NONE);
			this._tr.localPosition = new Vector3(10000, 10000, 0);
		}
	}

	private bool OnHitLightning()
	{
		if (this._curTargetCount >= this._maxTargetCount)
		{
			return true;
		}

		Enemy ee = this.FindNearEnemy(this._target, 500.0f);
		if (ee == null)
		{
			return true;
		}

		LightningBoltScript lbs = this._gameScene.GetEmptyLightningEffect();
		lbs.StartObject = this._target._goIcon;
		lbs.EndObject = ee._goIcon;
		LineRenderer lr = lbs.gameObject.GetComponent<LineRenderer>();
		lr.startColor = gameutil.GetLevelColor(this._level);

		LightningEffectData led;
		led._script = lbs;
		led._from = this._target;
		led._to = ee;
		this._lstData.Add(led);
			
		this._target = ee;
		this._curTargetCount++;
		double decDamage = this._damage * this._passiveLightningDamageDecrease._value * 0.01;
		this._damage -= decDamage;
		GameGlobal.Instance.StartCoroutine(this.Co_DestoryEffect(lbs));
		this.SetState(STATE.MOVE);
		return false;
	}

	private IEnumerator Co_DestoryEffect(LightningBoltScript lbs)
	{
		lbs.gameObject.SetActive(true);
		yield return new WaitForSeconds(1.0f);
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
		this._lstDistance.Clear();
		foreach (Enemy ee in this._gameScene._lstEnemy)
		{
			if (!this._gameScene.IsAlive(ee))
			{
				continue;
			}
			if (ee._seq == from._seq)
			{
				continue;
			}

			float distance = (from._tr.localPosition - ee._tr.localPosition).magnitude;
			if (distanceLimit < distance)
			{
				continue;
			}
			if (this._lstData.FindIndex(y => y._from._seq == ee._seq || y._to._seq == ee._seq) != -1)
			{
				continue;
			}
			this._lstDistance.Add(new KeyValuePair<Enemy, float>(ee, distance));
		}

		if (this._lstDistance.Count == 0)
		{
			return null;
		}

		this._lstDistance.Sort((lhs, rhs) =>
		{
			return lhs.Value.CompareTo(rhs.Value);
		});

		return this._lstDistance[0].Key;
	}
}

/*
 * Floating damage number spawned from a prefab by Create. Initialize places it above a target,
 * styles it by level and the critical flag, and starts one of two animations. Update disables it
 * and passes its transform to util.MoveToAndromeda once that animation stops.
 */
using UnityEngine;

public class UI_DamageLabel : MonoBehaviour
{
	public UILabel _lbl;
	public Animation _ani;
	Transform _trTarget;
	public Transform _tr;
	bool _bindComponent;
	bool _isCritical;
	Vector3 _vecPosBuff = new Vector3(0f, 50f, 0f);
	public static UI_DamageLabel Create(GameObject goParent)
	{
		string path = "Prefab/UI/UI_DamageLabel";
		
		GameObject go = ResourceManager.Instantiate(path, goParent);
		UI_DamageLabel instance = go.AddComponent<UI_DamageLabel>();
		
		
		instance._tr = go.transform;
		
		return instance;
	}
	void BindComponent()
	{
		_ani = util.GetComponent<Animation>(gameObject, "ani");
		_lbl = util.GetComponent<UILabel>(gameObject, "ani/normal");

	}

	public void Initialize(Transform tr, int level, double damage, bool isCritical)
	{
		// The flag lets a reused label skip the child lookups.
		if (!_bindComponent)
		{
			BindComponent();
			_bindComponent = true;
		}

		enabled = true;
		_trTarget = tr;
		// The 50-unit upward offset is added in game space before converting to UI coordinates, so
		// the number appears above the target.
		transform.position = gameutil.GameToUIPos(_trTarget.position + _vecPosBuff);

		_lbl.effectDistance = isCritical ? Define.EFFECT_DISTANCE_CRITIAL : Define.EFFECT_DISTANCE_NORMAL;
		_lbl.text = gameutil.GetNumberString(damage);
		_lbl.color = gameutil.GetDamageLevelColor(level);
		// Stopping first restarts the clip from the start when the label is reused.
		_ani.Stop();
		if (isCritical)
		{
			// Depth is a base plus the level, so within each kind a higher level draws over a
			// lower one.
			_lbl.depth = Define.DEPTH_CRITICAL + level;
			_ani.Play("DamageLabel2");
		}
		else
		{
			_lbl.depth = Define.DEPTH_NORMAL + level;
			_ani.Play("DamageLabel1"); 
		}
		_isCritical = isCritical;
	}

	void Update()
	{
		if (!_ani.isPlaying)
		{
			enabled = false;
			util.MoveToAndromeda(_tr);
			return;
		}
	}

}

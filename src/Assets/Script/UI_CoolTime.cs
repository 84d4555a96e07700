/*
 * Drives one active-skill slot in the HUD. Initialize or InitializeByContinueGame binds the child
 * widgets, stores the skill and subscribes to skill state changes. Update then redraws the
 * progress fill and the remaining-time label each frame from the skill's elapsed time. There are
 * two progress sprites, and the state-change handler shows the active one only while the skill is
 * PLAYING. Tapping the icon background asks the game scene to use the skill, but only in WAIT.
 */
using UnityEngine;

public class UI_CoolTime : MonoBehaviour
{
	ActiveSkill _activeSkill;
	class Comp
	{
		public UILabel _lblTime;
		public UISprite _spTime;
		public UISprite _spTimeActive;
		public UISprite _spIcon;
		public GameObject _goDisable;
	} Comp _c = new Comp();

	ActiveSkill.STATE _prevState;
	/// <summary>
	/// Returns the sprite that matches the visible bar: the active one while PLAYING, otherwise the
	/// normal one. The normal one is also returned before any skill is bound.
	/// </summary>
	private UISprite _spTime
	{
		get 
		{
			if (_activeSkill == null)
			{
				return _c._spTime;
			}
			return _activeSkill._state == ActiveSkill.STATE.PLAYING ? _c._spTimeActive : _c._spTime;
		}
	}

	void InitComponent()
	{
		_c._lblTime = util.GetComponent<UILabel>(gameObject, "lblTime");
		_c._spTime = util.GetComponent<UISprite>(gameObject, "progress");
		_c._spTimeActive = util.GetComponent<UISprite>(gameObject, "progress_active");
		_c._spIcon = util.GetComponent<UISprite>(gameObject, "icon");
		_c._goDisable = util.Find(gameObject, "disable");

		UIEventListener.Get(util.Find(gameObject, "icon_bg")).onClick = OnClick_Item;
	}


	/// <summary>
	/// Draws the slot as unavailable: overlay on, normal bar full and label empty. Resetting
	/// _prevState to NONE makes the next WAIT frame in Update run its one-time reset.
	/// </summary>
	void SetStateNone()
	{
		_c._goDisable.SetActive(true);
		_c._spTime.fillAmount = 1f;
		_c._lblTime.text = string.Empty;
		_c._spTime.gameObject.SetActive(true);
		_c._spTimeActive.gameObject.SetActive(false);
		_prevState = ActiveSkill.STATE.NONE;
	}

	public void Initialize(ActiveSkill activeSkill)
	{
		InitComponent();

		_activeSkill = activeSkill;
		_c._spIcon.spriteName = activeSkill._info.icon;

		// A skill still in NONE is moved to WAIT if IsActive reports it usable, otherwise the slot
		// is drawn as unavailable. Any other state only clears the overlay.
		if (activeSkill._state == ActiveSkill.STATE.NONE)
		{
			if (activeSkill.IsActive())
			{
				activeSkill.SetState(ActiveSkill.STATE.WAIT);
			}
			else
			{
				SetStateNone();
			}
		}
		else
		{
			_c._goDisable.SetActive(false);
		}
		// Removing the handler before adding it stops repeated initialization from registering it
		// twice.
		EH.ON_ACTIVE_SKILL_STATE_CHANGED -= ON_ACTIVE_SKILL_STATE_CHANGED;
		EH.ON_ACTIVE_SKILL_STATE_CHANGED += ON_ACTIVE_SKILL_STATE_CHANGED;
	}

	public void InitializeByContinueGame(ActiveSkill activeSkill)
	{
		InitComponent();
		// SetStateNone runs before the skill is stored, so the slot starts from the unavailable
		// look and then only the overlay is matched to the skill's state.
		SetStateNone();
		_activeSkill = activeSkill;

		_c._spIcon.spriteName = activeSkill._info.icon;
		_c._goDisable.SetActive(activeSkill._state == ActiveSkill.STATE.NONE);
		EH.ON_ACTIVE_SKILL_STATE_CHANGED -= ON_ACTIVE_SKILL_STATE_CHANGED;
		EH.ON_ACTIVE_SKILL_STATE_CHANGED += ON_ACTIVE_SKILL_STATE_CHANGED;
	}

	public void OnStageChanged()
	{
		// Only a skill still in NONE is promoted, and only once IsActive returns true.
		if (_activeSkill._state != ActiveSkill.STATE.NONE)
		{
			return;
		}
		if (_activeSkill.IsActive())
		{
			_activeSkill.SetState(ActiveSkill.STATE.WAIT);
		}
	}


	void ON_ACTIVE_SKILL_STATE_CHANGED(ActiveSkill skill)
	{
		if (skill._id != _activeSkill._id)
		{
			return;
		}

		_c._spTimeActive.gameObject.SetActive(_activeSkill._state == ActiveSkill.STATE.PLAYING);
		_c._spTime.gameObject.SetActive(_activeSkill._state != ActiveSkill.STATE.PLAYING);
	}


	void Update()
	{
		if (_activeSkill == null)
		{
			return;
		}

		if (!_activeSkill.IsActive())
		{
			return;
		}

		if (_activeSkill._state == ActiveSkill.STATE.WAIT)
		{
			// Comparing with _prevState makes this reset run once on entering WAIT instead of
			// every frame.
			if (_prevState != _activeSkill._state)
			{
				_c._goDisable.SetActive(false);
				_spTime.fillAmount = 1f;
				_c._lblTime.text = string.Empty;
			}
		}
		else if (_activeSkill._state == ActiveSkill.STATE.PLAYING)
		{
			// The fill is the used fraction of the effect. For example, elapsed 3 of duration 10
			// gives 0.3, and the label shows the 7 remaining.
			_spTime.fillAmount = _activeSkill._elapsed / _activeSkill._duration;
			_c._lblTime.text = util.TimeToStr(_activeSkill._duration - _activeSkill._elapsed);
		}
		else if (_activeSkill._state == ActiveSkill.STATE.COOLTIME)
		{
			_spTime.fillAmount = _activeSkill._elapsed / _activeSkill._cooldown;
			_c._lblTime.text = util.TimeToStr(_activeSkill._cooldown - _activeSkill._elapsed);
		}
		_prevState = _activeSkill._state;
	}

	void OnClick_Item(GameObject go)
	{
		// Taps in any state other than WAIT are ignored.
		if (_activeSkill._state == ActiveSkill.STATE.WAIT)
		{
			GameGlobal.Instance._gameScene.UseSkill(_activeSkill._info.id);
		}
	}
}

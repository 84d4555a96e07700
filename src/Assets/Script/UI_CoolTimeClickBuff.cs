/*
 * Shows a click buff's remaining time. Initialize binds the widgets once, leaves only the active
 * progress sprite visible and sets the icon. Update then fills that sprite with elapsed over
 * duration and prints the time left each frame.
 */
using UnityEngine;

public class UI_CoolTimeClickBuff : MonoBehaviour
{
	UserClickBuffInfo _userInfo;
	class Comp
	{
		public UILabel _lblTime;
		public UISprite _spTime;
		public UISprite _spTimeActive;
		public UISprite _spIcon;
		public GameObject _goDisable;
	} Comp _c = new Comp();
	bool _initComponent;
	void InitComponent()
	{
		_c._lblTime = util.GetComponent<UILabel>(gameObject, "lblTime");
		_c._spTime = util.GetComponent<UISprite>(gameObject, "progress");
		_c._spTimeActive = util.GetComponent<UISprite>(gameObject, "progress_active");
		_c._spIcon = util.GetComponent<UISprite>(gameObject, "icon");
		_c._goDisable = util.Find(gameObject, "disable");

		_c._spTime.gameObject.SetActive(false);
		_c._spTimeActive.gameObject.SetActive(true);
	}

	public void Initialize(UserClickBuffInfo userInfo)
	{
		// The flag stops repeated Initialize calls from looking up the children again.
		if (!_initComponent)
		{
			InitComponent();
			_initComponent = true;
		}

		_userInfo = userInfo;
		_c._spIcon.spriteName = userInfo.info.icon;
		_c._goDisable.SetActive(false);
	}

	void Update()
	{
		if (_userInfo == null)
		{
			return;
		}
		// For example, 2 elapsed of a 8 duration fills 0.25 and shows 6 left.
		_c._spTimeActive.fillAmount = _userInfo.elapsed / _userInfo.info.duration;
		_c._lblTime.text = util.TimeToStr(_userInfo.info.duration - _userInfo.elapsed);
	}
}

/*
 * A two-button confirm popup. The ok button closes the popup and runs _cbYes. Closing in any other
 * way goes through the override and runs _cbNo. Each close therefore fires at most one of the two
 * callbacks.
 */
using System;
using UnityEngine;

public class Popup_YesNo : PopupBase 
{
	private ARG _arg;

	protected override string _goBtnClosePath { get { return "btn_cancel"; } }

	public override void Show (object oArg = null)
	{
		base.Show (oArg);
		_arg = oArg as ARG;
		UIEventListener.Get(util.Find(gameObject, "btn_ok")).onClick = OnClick_btn_ok;
		util.GetComponent<UILabel>(gameObject, "label1").text = _arg._msg;
	}

	private void OnClick_btn_ok(GameObject go)
	{
		// This calls the base close directly rather than the override, so pressing ok never
		// triggers _cbNo.
		base.OnClick_btn_close(null);
		if (_arg._cbYes != null)
		{
			_arg._cbYes();
		}
	}

	protected override void OnClick_btn_close (GameObject go)
	{
		base.OnClick_btn_close (go);
		if (_arg._cbNo != null)
		{
			_arg._cbNo();
		}
	}
	
	public class ARG
	{
		public string _msg;
		public Action _cbYes;
		public Action _cbNo;
	}
}

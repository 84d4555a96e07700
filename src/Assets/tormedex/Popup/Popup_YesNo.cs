using System;
using UnityEngine;

public class Popup_YesNo : PopupBase 
{
	private Popup_YesNo.ARG _arg;

	protected override string _goBtnClosePath { get { return "btn_cancel"; } }

	public override void Show (object oArg = null)
	{
		base.Show (oArg);
		this._arg = (oArg as Popup_YesNo.ARG);
		UIEventListener.Get(util.Find(gameObject, "btn_ok")).onClick = OnClick_btn_ok;
		util.GetComponent<UILabel>(gameObject, "label1").text = this._arg._msg;
	}

	private void OnClick_btn_ok(GameObject go)
	{
		base.OnClick_btn_close(null);
		if (this._arg._cbYes != null)
		{
			this._arg._cbYes();
		}
	}

	protected override void OnClick_btn_close (GameObject go)
	{
		base.OnClick_btn_close (go);
		if (this._arg._cbNo != null)
		{
			this._arg._cbNo();
		}
	}
	
	public class ARG
	{
		public string _msg;
		public Action _cbYes;
		public Action _cbNo;
	}
}

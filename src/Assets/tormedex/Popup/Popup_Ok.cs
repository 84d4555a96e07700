using System;
using UnityEngine;

public class Popup_Ok : PopupBase 
{
	private Popup_Ok.ARG _arg;

	protected override string _goBtnClosePath { get { return "btn_ok"; } }

	public override void Show (object oArg = null)
	{
		base.Show (oArg);
		this._arg = (oArg as Popup_Ok.ARG);
		UIEventListener.Get(util.Find(gameObject, "btn_ok")).onClick = OnClick_btn_close;
		util.GetComponent<UILabel>(gameObject, "label1").text = this._arg._msg;
	}

	protected override void OnClick_btn_close (GameObject go)
	{
		base.OnClick_btn_close (go);
		if (this._arg._cbYes != null)
		{
			this._arg._cbYes();
		}
	}

	public class ARG
	{
		public string _msg;
		public Action _cbYes;
	}
}

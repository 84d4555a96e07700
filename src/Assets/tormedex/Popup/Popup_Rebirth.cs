/*
 * A confirmation popup for rebirth that shows the gas amount DataManager returns for the current
 * stage. The ok button calls the game scene's Rebirth(false) and then closes the popup; cancel
 * only closes it.
 */
using UnityEngine;

public class Popup_Rebirth : PopupBase 
{
	protected override string _goBtnClosePath { get { return "btn_cancel"; } }

	public override void Show (object arg = null)
	{
		base.Show (arg);

		UIEventListener.Get(util.Find(gameObject, "btn_ok")).onClick = OnClick_btn_ok;
		UIEventListener.Get(util.Find(gameObject, "btn_cancel")).onClick = OnClick_btn_close;

		int rebirthGas = DataManager.Instance.GetRebirthGas(GameGlobal.Instance._ingameData._curStage);
		WT_Localize wt = util.GetComponent<WT_Localize>(gameObject, "desc/label1");
		wt.Set(rebirthGas);
	}

	private void OnClick_btn_ok(GameObject go)
	{
		GameGlobal.Instance._gameScene.Rebirth(false);
		OnClick_btn_close(null);
	}
}

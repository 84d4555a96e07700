/*
 * Shows a cross-promotion popup filled from GameGlobal's promotion info. The game name goes into a
 * label and the image URL into a DownloadTexture. The ok button opens the promotion's download
 * URL, and the cancel button is wired to the shared close handler.
 */
using UnityEngine;

public class Popup_CrossPromotion : PopupBase 
{
	protected override string _goBtnClosePath { get { return "btn_cancel"; } }
	public override void Show (object arg = null)
	{
		base.Show (arg);
		UIEventListener.Get(util.Find(gameObject, "btn_ok")).onClick = OnClick_btn_ok;
		UIEventListener.Get(util.Find(gameObject, "btn_cancel")).onClick = OnClick_btn_close;
		UILabel lblGameName = util.GetOrAddComponent<UILabel>(gameObject, "desc/lblGameName");
		lblGameName.text = GameGlobal.Instance._crossPromotionInfo.name;
		DownloadTexture dt = util.GetOrAddComponent<DownloadTexture>(gameObject, "desc/txtrImage");
		dt.url = GameGlobal.Instance._crossPromotionInfo.imgUrl;
		dt.gameObject.SetActive(true);
	}

	void OnClick_btn_ok(GameObject go)
	{
		Application.OpenURL(GameGlobal.Instance._crossPromotionInfo.downloadUrl);
	}
}

/*
 * A self-closing wallet notice. Show puts the formatted count and the icon for an item type into
 * the top pivot. It then plays "Pop1", waits two seconds, plays "Close1", and closes the popup
 * once that animation has finished.
 */
using UnityEngine;
using System.Collections;

public class Popup_Wallet : PopupBase 
{
	public struct ARG
	{
		public ITEM_TYPE itemType;
		public double itemCount;
	};

	protected override string _goBtnClosePath { get { return string.Empty; } }

	public override bool _addLock { get { return false; } }

	public override void Show (object oArg = null)
	{
		base.Show (oArg);
		// This is an unboxing cast, so oArg must be a boxed ARG. A null or any other type throws
		// here.
		ARG arg = (ARG) oArg;
		UILabel lb = util.GetComponent<UILabel>(gameObject, "AnchorTop/pivot/label");
		lb.text = StringManager.Instance.GetItemCount(arg.itemType, arg.itemCount);
		UISprite icon = util.GetComponent<UISprite>(gameObject, "AnchorTop/pivot/icon");
		UtilForNGUI.SetSprite(icon, StringManager.Instance.GetIcon(arg.itemType), string.Empty);

		StopCoroutine("Co_WaitAndClose");
		this.gameObject.SetActive(false);
		this.gameObject.SetActive(true);
		StartCoroutine("Co_WaitAndClose");
	}

	private IEnumerator Co_WaitAndClose()
	{
		Animation ani = util.GetComponent<Animation>(this.gameObject, "AnchorTop/pivot");
		ani.Play("Pop1");
		yield return new WaitForSeconds(2.0f);
		ani.Play("Close1");
		// The loop polls once per frame until "Close1" stops, so the popup closes only after the
		// exit animation has finished.
		while (ani.isPlaying)
		{
			yield return null;
		}

		OnClick_btn_close(null);
	}
}

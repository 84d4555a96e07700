/*
 * A toast that shows the string passed to Show and then closes itself after two seconds.
 */
using UnityEngine;
using System.Collections;

public class Popup_Toast : PopupBase 
{
	protected override string _goBtnClosePath { get { return string.Empty; } }

	public override bool _addLock { get { return false; } }

	public override void Show (object arg = null)
	{
		base.Show (arg);
		UILabel lb = util.GetComponent<UILabel>(gameObject, "label");
		lb.text = (string) arg;

		// Stopping the named coroutine first means a repeated Show restarts the full two-second
		// timer. Toggling the object off and on makes its components run OnDisable and OnEnable
		// again.
		StopCoroutine("Co_WaitAndClose");
		this.gameObject.SetActive(false);
		this.gameObject.SetActive(true);
		StartCoroutine("Co_WaitAndClose");
	}

	private IEnumerator Co_WaitAndClose()
	{
		yield return new WaitForSeconds(2.0f);
		OnClick_btn_close(null);
	}
}

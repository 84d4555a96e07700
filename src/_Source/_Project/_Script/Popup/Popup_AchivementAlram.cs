/*
 * Plays achievement notices one after another, then destroys itself. Each Show enqueues a level
 * info and starts playback only if the animation is idle. Base.Show is not called, so there is no
 * input lock, back-button entry or "Pop1" animation.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Popup_AchivementAlram : PopupBase
{
    Queue<AchivementLevelInfo> _queue = new Queue<AchivementLevelInfo>();

    WT_Localize _wtlDesc;
    Animation _aniDirection;

    protected override string _goBtnClosePath { get { return ""; } }
    /// <summary>
    /// False also stops PopupManager from adding a lock backing.
    /// </summary>
    public override bool _addLock
    {
        get
        {
            return false;
        }
    }

    public override void Show(object oArg = null)
    {
        AchivementLevelInfo levelInfo = oArg as AchivementLevelInfo;

        _aniDirection = util.GetComponent<Animation>(this.gameObject, "AnchorTop/pivot");
        _wtlDesc = util.GetComponent<WT_Localize>(this.gameObject, "AnchorTop/pivot/Sprite/Sprite/label");

        _queue.Enqueue(levelInfo);
        // If the animation is already playing, the running coroutine dequeues this entry when its
        // current notice finishes.
        if (_aniDirection.isPlaying == false)
        {
            StartCoroutine(Co_Direction());
        }
    }

    IEnumerator Co_Direction()
    {
        while (_queue.Count > 0)
        {
            var levelInfo = _queue.Dequeue();
            _wtlDesc.Set(StringManager.Instance.GetAchivementDesc(levelInfo.achivementId, levelInfo.level));
            _aniDirection.Play();
            yield return new WaitUntil(() => _aniDirection.isPlaying == false);
        }
        GameObject.Destroy(this.gameObject);
    }
}

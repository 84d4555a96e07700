/*
 * Base for popups. Show stores the argument, optionally locks input, registers the close button
 * with the back-button handler, and plays "Pop1". Closing unlocks input, plays "Close1", waits for
 * it to end and destroys the object. Subclasses supply the close-button path; an empty path skips
 * back-button registration.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public abstract class PopupBase : MonoBehaviour
{
    protected object _oArg;
    bool _isClosing = false;
    /// <summary>
    /// When true, Show locks input and PopupManager adds a lock backing; subclasses may override
    /// it.
    /// </summary>
    public virtual bool _addLock { get { return true; } }
    protected abstract string _goBtnClosePath { get; }
    Animation _ani;

    public virtual void Show(object oArg = null)
    {
        _isClosing = false;
        _oArg = oArg;
        if (_addLock)
        {
            InputManager.Instance._lock = true;
        }
        if (string.IsNullOrEmpty(_goBtnClosePath) == false)
        {
            BackButtonController.Add(util.Find(this.gameObject, _goBtnClosePath), OnClick_btn_close);
        }
        _ani = this.GetComponent<Animation>();
        if (_ani != null)
        {
            _ani.Play("Pop1");
        }
    }

    protected virtual void OnClick_btn_close(GameObject go)
    {
        // Guards against a second click or back press starting another close while the first one
        // is still animating.
        if (_isClosing)
        {
            return;
        }
        _isClosing = true;
        if (_addLock)
        {
            InputManager.Instance._lock = false;
        }        
        StartCoroutine("Co_Destory");
    }

    IEnumerator Co_Destory()
    {
        if (_ani != null)
        {
            _ani.Play("Close1");
            // Destroy waits frame by frame until the close animation stops; with no Animation
            // component it happens at once.
            while (_ani.isPlaying)
            {
                yield return null;
            }
        }
        UnityEngine.Object.Destroy(this.gameObject);
    }
}

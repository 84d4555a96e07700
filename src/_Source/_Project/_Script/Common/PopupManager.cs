/*
 * Maps popup component types to prefab paths and opens popups under the UI popup pivot. Show
 * reuses an existing instance of T there, or instantiates the prefab and adds T at runtime, then
 * calls Show with the argument. Toasts use a single cached instance under the toast pivot.
 * Initialize must run before any Show; a second call throws from Dictionary.Add on duplicate keys.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class PopupManager
{
    public static Popup_Toast _toast = null;

    /// <summary>
    /// Show for a type not added here throws KeyNotFoundException when looking up the prefab path.
    /// </summary>
    public static Dictionary<Type, string> _dic = new Dictionary<Type, string>();

    public static void Initialize()
    {
        _dic.Add(typeof(Popup_Toast), "Prefab/UI/Popup/POPUP_Toast");
        _dic.Add(typeof(Popup_YesNo), "Prefab/UI/Popup/POPUP_YesNo");
        _dic.Add(typeof(Popup_Ok), "Prefab/UI/Popup/POPUP_Ok");
        _dic.Add(typeof(Popup_Rebirth), "Prefab/UI/Popup/POPUP_Rebirth");
        _dic.Add(typeof(Popup_ArtifactGacha), "Prefab/UI/Popup/POPUP_ArtifactGacha");
        _dic.Add(typeof(Popup_Setting), "Prefab/UI/Popup/POPUP_Setting");
        _dic.Add(typeof(Popup_AchivementReward), "Prefab/UI/Popup/POPUP_AchivementReward");
        _dic.Add(typeof(Popup_Achivement), "Prefab/UI/Popup/POPUP_Achivement");
        _dic.Add(typeof(Popup_AchivementAlram), "Prefab/UI/Popup/Popup_AchivementAlram");
        _dic.Add(typeof(Popup_ArtifactReSell), "Prefab/UI/Popup/Popup_ArtifactReSell");
        _dic.Add(typeof(Popup_Wallet), "Prefab/UI/Popup/Popup_Wallet");
        _dic.Add(typeof(Popup_CrossPromotion), "Prefab/UI/Popup/POPUP_CrossPromotion");
    }

    public static void Show<T>(object arg = null) where T : PopupBase
    {
        // Reusing a found instance means showing an open popup again re-runs its Show instead of
        // stacking a second copy.
        var popup = GameGlobal.Instance._gameScene._ui._pivotPopup.GetComponentInChildren<T>();
        if (popup == null)
        {
            var goPopup = ResourceManager.Instantiate(_dic[typeof(T)], GameGlobal.Instance._gameScene._ui._pivotPopup);
            popup = goPopup.AddComponent<T>();
            if (popup._addLock)
            {
                // The lock backing is added only for popups whose _addLock is true, and only when
                // the popup is first created.
                gameutil.AddLockBack(goPopup);
            }
        }
        popup.Show(arg);
    }

    public static void ShowToast(string msg)
    {
        // Unity's overloaded == treats a destroyed toast as null, so a new one is created after
        // the old one is gone.
        if (_toast == null || _toast.gameObject == null)
        {
            _toast = null;
            var goToast = ResourceManager.Instantiate(_dic[typeof(Popup_Toast)], GameGlobal.Instance._gameScene._ui._pivotToast);
            _toast = goToast.AddComponent<Popup_Toast>();
        }
        _toast.Show(msg);
    }

    public static void ShowToastID(string id, params object[] args)
    {
        string msg = StringManager.Instance.Get(id, args);
        ShowToast(msg);
    }

    public static void ShowToastWallet(ITEM_TYPE itemType, double itemCount)
    {
        PopupManager.Show<Popup_Wallet>(new Popup_Wallet.ARG
        {
            itemType = itemType,
            itemCount = itemCount
        });
    }
    
}

// Stand-in for NGUI's event helpers (EventDelegate, UIEventListener), NGUIText.ParseColor32 and DownloadTexture (no network).
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class EventDelegate
{
    public delegate void Callback();
    readonly Callback callback;

    public EventDelegate(Callback callback) => this.callback = callback;

    /// <summary>
    /// NGUI's EventDelegate.Add returns the existing entry for a callback already in the list; this
    /// stub appends a duplicate every time.
    /// </summary>
    public static EventDelegate Add(List<EventDelegate> list, Callback callback)
    {
        var d = new EventDelegate(callback);
        list.Add(d);
        return d;
    }

    public static void Execute(List<EventDelegate> list)
    {
        if (list == null) return;
        foreach (var d in list.ToArray()) d.callback?.Invoke();
    }
}

public class UIEventListener : MonoBehaviour
{
    public delegate void VoidDelegate(GameObject go);
    public delegate void VectorDelegate(GameObject go, Vector2 delta);

    public object parameter;
    public VoidDelegate onClick, onDoubleClick, onDragStart, onDragEnd;
    public VectorDelegate onDrag;

    public static UIEventListener Get(GameObject go) => go.GetComponent<UIEventListener>() ?? go.AddComponent<UIEventListener>();
}

public static class NGUIText
{
    public static Color ParseColor32(string text, int offset)
    {
        uint v = uint.Parse(text.Substring(offset, 8), NumberStyles.HexNumber);
        return new Color32((byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v);
    }
}

public class DownloadTexture : MonoBehaviour
{
    public string url;
}

/*
 * Keeps a stack of close buttons. Registering a button wires its click to the callback and pushes
 * it onto the stack. Pressing Escape invokes the newest entry whose object is active in the
 * hierarchy, then drops that entry.
 */
using System.Collections.Generic;
using UnityEngine;

// 닫기 버튼: 클릭과 뒤로가기(ESC), 마지막에 등록된 것부터
public class BackButtonController : MonoBehaviour
{
    class Entry
    {
        public GameObject _goBtn;
        public UIEventListener.VoidDelegate _cb;
    }

    static BackButtonController _instance;
    List<Entry> _lst = new List<Entry>();

    public static void Add(GameObject goBtn, UIEventListener.VoidDelegate cb)
    {
        if (_instance == null)
        {
            GameObject go = new GameObject("BackButtonController");
            _instance = go.AddComponent<BackButtonController>();
        }
        // Replaces any click handler already on the button.
        UIEventListener.Get(goBtn).onClick = cb;

        // 같은 버튼은 최신으로
        _instance._lst.RemoveAll(x => x._goBtn == goBtn);
        _instance._lst.Add(new Entry { _goBtn = goBtn, _cb = cb });
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape) == false)
        {
            return;
        }

        // Entries whose buttons were destroyed are purged first; Unity's overloaded null check
        // also catches destroyed objects.
        _lst.RemoveAll(x => x._goBtn == null);
        for (int i = _lst.Count - 1; i >= 0; i--)
        {
            Entry entry = _lst[i];
            if (entry._goBtn.activeInHierarchy == false)
            {
                continue;
            }
            // The entry is removed before its callback runs, so one Escape press closes one layer,
            // and the callback may register the button again.
            _lst.RemoveAt(i);
            if (entry._cb != null)
            {
                entry._cb(entry._goBtn);
            }
            break;
        }
    }
}

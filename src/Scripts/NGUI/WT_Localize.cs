/*
 * Fills the UILabel on the same object. With a key, the text comes from StringManager, formatted
 * with any args. With no key, the args are joined by spaces. Start applies a key set in the
 * inspector unless Set has already run.
 */
using UnityEngine;

// 라벨 문자열 (키가 있으면 StringManager, 없으면 값 그대로)
public class WT_Localize : MonoBehaviour
{
    public string _key;

    object[] _args;
    bool _isSet = false;
    UILabel _lbl;

    void Start()
    {
        if (_isSet == false && string.IsNullOrEmpty(_key) == false)
        {
            Apply();
        }
    }

    public void SetKey(string key)
    {
        // Only stores the key; the label is not redrawn until Set or Refresh runs.
        _key = key;
    }

    public void Set(params object[] args)
    {
        _args = args;
        _isSet = true;
        Apply();
    }

    // 언어 변경 후 다시 적용
    public void Refresh()
    {
        Apply();
    }

    void Apply()
    {
        if (_isSet == false && string.IsNullOrEmpty(_key))
        {
            return;
        }
        if (_lbl == null)
        {
            _lbl = GetComponent<UILabel>();
            if (_lbl == null)
            {
                return;
            }
        }

        if (string.IsNullOrEmpty(_key) == false)
        {
            _lbl.text = StringManager.Instance.Get(_key, _args);
        }
        else
        {
            // With no key and no args, the label is cleared to an empty string.
            _lbl.text = _args == null ? string.Empty : string.Join(" ", _args);
        }
    }
}

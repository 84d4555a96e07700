/*
 * Lays out child objects named item0, item1 and so on in one row or column, reusing children by
 * name and instantiating _Prefab under this transform only for indices that have none. Refresh
 * activates and places the first count items, hands each to the Initialize callback, then hides
 * higher-numbered ones. Without Initialize the layout is vertical and no callback runs.
 */
using System;
using UnityEngine;

// 아이템을 재사용하는 그리드 (item0, item1 ...)
public class UIGridReuse : MonoBehaviour
{
    const float CELL_SIZE = 100f;

    public GameObject _Prefab;

    Action<int, GameObject> _onItemActive;
    bool _horizontal;

    public void Initialize(Action<int, GameObject> onItemActive, bool horizontal)
    {
        _onItemActive = onItemActive;
        _horizontal = horizontal;
    }

    public void Refresh(int count)
    {
        for (int i = 0; i < count; i++)
        {
            GameObject go = GetItem(i, true);
            // With no prefab the loop stops here, so later items keep their old state and the
            // hiding pass is skipped.
            if (go == null)
            {
                return;
            }
            go.SetActive(true);
            // Index 3 goes to x 300 horizontally or y -300 vertically.
            go.transform.localPosition = _horizontal ? new Vector3(i * CELL_SIZE, 0f, 0f) : new Vector3(0f, -i * CELL_SIZE, 0f);
            if (_onItemActive != null)
            {
                _onItemActive(i, go);
            }
        }

        // 나머지는 끈다
        for (int i = count; ; i++)
        {
            // Hiding stops at the first missing index, so an item beyond such a gap stays active.
            GameObject go = GetItem(i, false);
            if (go == null)
            {
                break;
            }
            go.SetActive(false);
        }
    }

    // 맨 위부터
    public void ResetPosition(int count)
    {
        Refresh(count);
    }

    GameObject GetItem(int index, bool create)
    {
        string name = "item" + index;
        Transform tr = transform.Find(name);
        if (tr != null)
        {
            return tr.gameObject;
        }
        if (create == false)
        {
            return null;
        }
        if (_Prefab == null)
        {
            WTLog.LogError("UIGridReuse: no prefab");
            return null;
        }
        GameObject go = UnityEngine.Object.Instantiate(_Prefab, transform);
        go.name = name;
        return go;
    }
}

/*
 * Shows a unit's level label, highlight and range sprite on the UI layer at the unit's screen
 * position. After Create, Initialize binds the parts, and SetUnit attaches a unit, refreshes and
 * hides the range; with no unit the whole overlay is deactivated.
 */
using UnityEngine;

public class UI_UnitInfo : MonoBehaviour
{
    public Unit _unit { get; private set; }
    Comp _c = new Comp();

    private class Comp
    {
        public GameObject _goHighlight;

        public UISprite _spRange;
        public UILabel _lblLevel;
    }

    public static UI_UnitInfo Create(GameObject goParent)
    {
        string path = "Prefab/UI/UI_UnitInfo";
        GameObject go = ResourceManager.Instantiate(path, goParent);

        UI_UnitInfo item = go.AddComponent<UI_UnitInfo>();

        return item;
    }

    void InitComponent()
    {
        _c._goHighlight = util.Find(gameObject, "highlight");
        _c._spRange = util.GetComponent<UISprite>(gameObject, "range");
        _c._lblLevel = util.GetComponent<UILabel>(gameObject, "ani");
    }

    public void Initialize()
    {
        InitComponent();
    }

    public void SetUnit(Unit unit)
    {
        _unit = unit;
        Refresh();
        ShowRange(false);
    }

    public void SetHighlight(bool flag)
    {
        _c._goHighlight.SetActive(flag);
    }

    public void Refresh()
    {
        // 케릭터가 없으면 비활성화
        gameObject.SetActive(_unit != null);
        if (_unit == null)
            return;

        // 위치
        transform.position = gameutil.GameToUIPos(_unit.transform.position);

        // level
        _c._lblLevel.text = _unit._level.ToString();
        _c._lblLevel.color = gameutil.GetLevelColor(_unit._level);

        // A locked unit's level label takes the lock colour instead of its level colour.
        if (_unit._isLock)
            _c._lblLevel.color = NGUIText.ParseColor32(Define.LOCK_COLOR, 0);
    }

    public bool IsShowRange()
    {
        return _c._spRange.gameObject.activeSelf;
    }

    public void ShowRange(bool flag)
    {
        // The range sprite is forced off while no unit is attached, whatever flag is passed.
        if (_unit == null)
        {
            _c._spRange.gameObject.SetActive(false);
            return;
        }

        _c._spRange.gameObject.SetActive(flag);
    }
}

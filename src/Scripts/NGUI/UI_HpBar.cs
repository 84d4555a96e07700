/*
 * Keeps an enemy health slider over its enemy on screen, moving it each frame and parking it once
 * the enemy is gone or in state NONE. The fill only changes in Initialize and when SetSlider is
 * called.
 */
using UnityEngine;

public class UI_HpBar : MonoBehaviour 
{
    Transform _tr;
    UISlider _sld;

    Enemy _enemy;

    bool _bindComponent;

    public static UI_HpBar Create(GameObject goParent)
    {
        string path = "Prefab/UI/UI_HpBar";
        GameObject go = ResourceManager.Instantiate(path, goParent);
        UI_HpBar item = go.AddComponent<UI_HpBar>();
        item._tr = go.transform;
        return item;
    }

    void BindComponent()
    {
        _sld = util.GetComponent<UISlider>(gameObject);
    }

    public void Initialize(Enemy enemy)
    {
        if (_bindComponent == false)
        {
            BindComponent();
            _bindComponent = true;
        }

        _enemy = enemy;

        if (_enemy == null)
        {
            SetDisable();
            return;
        }

        enabled = true;

        SetSlider();
        _tr.position = gameutil.GameToUIPos(_enemy._tr.position);
    }

    void Update()
    {
        if (_enemy == null || _enemy._state == Enemy.STATE.NONE)
        {
            SetDisable();
            return;
        }

        _tr.position = gameutil.GameToUIPos(_enemy._tr.position);
    }

    public void SetSlider()
    {
        // The health ratio is divided in double before the cast, so hp 250 of 1000 gives 0.25.
        _sld.value = (float)(_enemy._hp / _enemy._maxHp);
    }

    void SetDisable()
    {
        enabled = false;
        util.MoveToAndromeda(_tr);
    }
}

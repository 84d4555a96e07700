/*
 * Shows the user's achievements in a reusable grid of ITEM_Achivement prefabs. Each slot that
 * becomes active is filled from the achievement at the same index.
 */
using System;
using UnityEngine;

public class Popup_Achivement : PopupBase
{
    class Comp
    {
        public UIGridReuse _gridReuse;
    }
    Comp _c = new Comp();
    protected override string _goBtnClosePath { get { return "pivot/closePanel/btn_close"; } }

    public override void Show(object oArg = null)
    {
        base.Show(oArg);

        _c._gridReuse = util.Find(this.gameObject, "pivot/ScrollView/grid").AddComponent<UIGridReuse>();
        _c._gridReuse._Prefab = ResourceManager.Load("Prefab/UI/Popup/ITEM_Achivement") as GameObject;
        _c._gridReuse.Initialize(OnGridItemActive, false);
        // The grid size is the achievement count, so every index passed to OnGridItemActive is
        // valid for that list unless the list shrinks while the popup is open.
        _c._gridReuse.ResetPosition(GameGlobal.Instance._ingameData._lstUserAchivement.Count);

        UIEventListener.Get(util.Find(this.gameObject, "pivot/closePanel/btn_close")).onClick = OnClick_btn_close;
    }

    void OnGridItemActive(int index, GameObject go)
    {
        User_Achivement userAchivement = GameGlobal.Instance._ingameData._lstUserAchivement[index];
        var item = util.GetOrAddComponent<ITEM_Achivement>(go, null);
        item.Initialize(userAchivement);
    }
}

/*
 * Shows an owned artifact and lets the player return it for gas at a cash price. The gas is the
 * upgrade gas for levels 1 up to the current level, plus the gacha buy price at one fewer owned
 * artifact of the same tier. The cash is taken from the sell table row for the total owned count.
 * After a YesNo confirmation, the wallet is updated, the artifact removed, data saved, the UI
 * refreshed and the popup closed.
 */
using System.Collections.Generic;
using UnityEngine;

public class Popup_ArtifactReSell : PopupBase
{
    /// <summary>
    /// References cached by InitComponent; paths are relative to the popup root.
    /// </summary>
    class Comp
    {
        public WT_Localize _wtlName;
        public WT_Localize _wtlLevel;
        public WT_Localize _wtlDesc1;
        public WT_Localize _wtlDesc2;
        public UISprite _spIcon;
        public UISprite _spIconLegend;

        public UISprite _spPriceReCell;
        public UILabel _lblPrice;

        public UISprite _spPriceReturnGas;
        public UILabel _lblPriceReturnGas;
        
    }
    Comp _c = new Comp();

    User_Artifact _userArtifact = null;    
    protected override string _goBtnClosePath { get { return "closePanel/btn_close"; } }

    void InitComponent()
    {
        _c._wtlName = util.GetComponent<WT_Localize>(this.gameObject, "name");
        _c._wtlLevel = util.GetComponent<WT_Localize>(this.gameObject, "desc/level");
        _c._wtlDesc1 = util.GetComponent<WT_Localize>(this.gameObject, "desc/desc1");
        _c._wtlDesc2 = util.GetComponent<WT_Localize>(this.gameObject, "desc/desc2");
        _c._spIcon = util.GetComponent<UISprite>(this.gameObject, "icon");
        _c._spIconLegend = util.GetComponent<UISprite>(this.gameObject, "icon_legend");

        _c._spPriceReturnGas = util.GetComponent<UISprite>(this.gameObject, "bg_recell/price_artifact");
        _c._lblPriceReturnGas = util.GetComponent<UILabel>(this.gameObject, "bg_recell/price_artifact/label");

        _c._spPriceReCell = util.GetComponent<UISprite>(this.gameObject, "bg_recell/btn_recell/price");
        _c._lblPrice = util.GetComponent<UILabel>(this.gameObject, "bg_recell/btn_recell/price/label");

        UIEventListener.Get(util.Find(this.gameObject, "bg_recell/btn_recell")).onClick = OnButton_btn_return;
    }

    public override void Show(object arg = null)
    {
        // Components are resolved after base.Show and before use; the argument must be a
        // User_Artifact.
        base.Show(arg);

        InitComponent();

        _userArtifact = arg as User_Artifact;
        var artifactInfo = DataManager.Instance.GetArtifactInfo(_userArtifact.id);
        var levelInfo = DataManager.Instance.GetArtifactLevelInfo(artifactInfo.id, _userArtifact.level);

        _c._wtlName.Set(StringManager.Instance.Get(artifactInfo.name));
        _c._wtlLevel.Set(_userArtifact.level);

        string skillName = string.Empty;
        // desc1 gets the linked active skill's name as its second format value, or an empty string
        // when the artifact has none.
        if (artifactInfo.arg.ContainsKey(ARTIFACT_ARG_TYPE.ACTIVE_SKILL_ID))
        {
            int skillId = (int)artifactInfo.arg[ARTIFACT_ARG_TYPE.ACTIVE_SKILL_ID];
            ActiveSkillInfo skillInfo = DataManager.Instance._dicActiveSkillInfo[skillId];
            skillName = StringManager.Instance.Get(skillInfo.name);
        }
        _c._wtlDesc1.Set(StringManager.Instance.Get(artifactInfo.desc1, levelInfo.value, skillName));
        _c._wtlDesc2.Set(StringManager.Instance.Get(artifactInfo.desc2, levelInfo.addDamage));
        
        bool bLegend = ArtifactHelper.IsLegend(_userArtifact.id);
        _c._spIcon.gameObject.SetActive(!bLegend);
        _c._spIconLegend.gameObject.SetActive(bLegend);
        UtilForNGUI.SetSprite(_c._spIcon, artifactInfo.icon);
        UtilForNGUI.SetSprite(_c._spIconLegend, artifactInfo.icon);

        _c._spPriceReCell.spriteName = StringManager.Instance.GetIcon(ITEM_TYPE.CASH);
        _c._lblPrice.text = GetReSellCash().ToString();

        _c._spPriceReturnGas.spriteName = StringManager.Instance.GetIcon(ITEM_TYPE.GAS);
        _c._lblPriceReturnGas.text = GetReturnGas().ToString();
    }

    /// <summary>
    /// Example: level 3 with upgradeGas 10, 20 and 30 gives 60. Owning 4 legend artifacts then adds
    /// buyGas from the legend table row whose count is 3.
    /// </summary>
    int GetReturnGas()
    {
        var artifactInfo = DataManager.Instance.GetArtifactInfo(_userArtifact.id);
        int totalGas = 0;
        for (int level = 1; level <= _userArtifact.level; level++)
        {
            var levelInfo = DataManager.Instance.GetArtifactLevelInfo(artifactInfo.id, level);
            totalGas += levelInfo.upgradeGas;
        }

        bool bLegend = ArtifactHelper.IsLegend(_userArtifact.id);
        var lstArtifactGachaInfo = bLegend ? DataManager.Instance._lstArtifactGachaLegendInfo : DataManager.Instance._lstArtifactGachaInfo;
        int userArtiCount = ArtifactHelper.GetUserArtifactCount(bLegend);
        int prevArtifactCount = userArtiCount - 1;

        var artifactGachaInfo = lstArtifactGachaInfo.Find(x => x.count == prevArtifactCount);
        // When no row matches, it logs and uses the last row of the table.
        if (artifactGachaInfo == null)
        {
            WTLog.LogError("GetReturnGas failed:" + prevArtifactCount.ToString());
            artifactGachaInfo = lstArtifactGachaInfo[lstArtifactGachaInfo.Count - 1];
        }
        totalGas += artifactGachaInfo.buyGas;
        return totalGas;
    }

    /// <summary>
    /// Finds the sell row whose count equals the total number of owned artifacts, or the last row
    /// if none match.
    /// </summary>
    int GetReSellCash()
    {
        int count = ArtifactHelper.GetTotalUserArtifactCount();
        var lstArtifactSell = DataManager.Instance._lstArtifactSellInfo;
        var artifactSellInfo = lstArtifactSell.Find(x => x.count == count);
        if (artifactSellInfo == null)
        {
            artifactSellInfo = lstArtifactSell[lstArtifactSell.Count - 1];
        }
        return artifactSellInfo.resetCash;
    }

    void OnButton_btn_return(GameObject go)
    {
        Popup_YesNo.ARG arg = new Popup_YesNo.ARG();

        // The check runs before the confirmation is built, so a player without enough cash never
        // sees it.
        if (gameutil.CheckWallet(ITEM_TYPE.CASH, GetReSellCash(), true) == false)
        {
            return;
        }

        arg._cbYes = () =>
        {
            // Gas and cash are worked out before Remove because both depend on the current
            // artifact counts, which drop after removal.
            int gas = GetReturnGas();
            GameGlobal.Instance._ingameData._cash -= GetReSellCash();
            GameGlobal.Instance._ingameData._gas += gas;
            ArtifactHelper.Remove(_userArtifact);
            GameGlobal.Instance.SaveIngameData();
            GameGlobal.Instance._gameScene._ui.RefreshMenu();
            GameGlobal.Instance._gameScene._ui.RefreshWallet();
            gameutil.ShowToastGetItem(ITEM_TYPE.GAS, gas);
            // Passing null is enough, since the base close handler does not read its GameObject.
            OnClick_btn_close(null);
        };

        arg._msg = StringManager.Instance.Get("msg_return_artifact_confirm");
        PopupManager.Show<Popup_YesNo>(arg);
    }
}

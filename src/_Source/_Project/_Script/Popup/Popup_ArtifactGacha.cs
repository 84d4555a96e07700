/*
 * Shows a drawn artifact from an ArtifactInfo argument: its icon in the normal or legend frame,
 * its name, and its description at level 1.
 */
using UnityEngine;

public class Popup_ArtifactGacha : PopupBase
{
    protected override string _goBtnClosePath { get { return "btn_ok"; } }

    public override void Show(object arg = null)
    {
        base.Show(arg);
        var artifactInfo = arg as ArtifactInfo;

        var levelInfo = DataManager.Instance.GetArtifactLevelInfo(artifactInfo.id, 1);

        bool bLegend = ArtifactHelper.IsLegend(artifactInfo.id);

        UISprite spIcon = util.GetComponent<UISprite>(this.gameObject, "icon");
        UISprite spLegend = util.GetComponent<UISprite>(this.gameObject, "icon_legend");
        // Only one frame is visible at a time; both get the same icon.
        spIcon.gameObject.SetActive(!bLegend);
        spLegend.gameObject.SetActive(bLegend);
        UtilForNGUI.SetSprite(spIcon, artifactInfo.icon);
        UtilForNGUI.SetSprite(spLegend, artifactInfo.icon);

        UILabel lbName = util.GetComponent<UILabel>(this.gameObject, "desc/name");
        lbName.text = StringManager.Instance.Get(artifactInfo.name);
        UILabel lbDesc = util.GetComponent<UILabel>(this.gameObject, "desc/desc2");
        lbDesc.text = StringManager.Instance.GetArtifactDesc(artifactInfo.id, levelInfo.level);
    }
}

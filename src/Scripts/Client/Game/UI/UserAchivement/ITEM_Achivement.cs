/*
 * A row in the achievement list that shows one achievement's current value, the target of its next
 * level, and a reward button. Initialize stores the user record and calls Refresh. While the row
 * is enabled, it listens for value changes, filtered to its own id, and for any reward claim, and
 * redraws on either. Clicking the reward button checks eligibility again and claims the reward for
 * the next level through AchivementHelper.
 */
using UnityEngine;

public class ITEM_Achivement : MonoBehaviour
{
    private User_Achivement          _data          = null;
    private bool                     _bindComponent = false;
    private Comp                     _c             = new Comp();

    /// <summary>
    /// data must not be null here, because Refresh indexes the achievement table by data.id right
    /// away.
    /// </summary>
    public void Initialize(User_Achivement data)
    {
        if(_bindComponent == false)
        {
            InitComponent();
            _bindComponent = false;
        }

        _data = data;

        Refresh();
    }

    private void InitComponent()
    {
        _c._goCompleted   = util.Find(gameObject, "label_complete");
        _c._spBtnReward   = util.GetComponent<UISprite>(gameObject, "btn_reward");
        _c._spIcon        = util.GetComponent<UISprite>(gameObject, "icon");
        _c._wtlPrice      = util.GetComponent<WT_Localize>(gameObject, "btn_reward/price/label");
        _c._wtlName       = util.GetComponent<WT_Localize>(gameObject, "name");
        _c._wtlLevel      = util.GetComponent<WT_Localize>(gameObject, "level");
        _c._wtlValue      = util.GetComponent<WT_Localize>(gameObject, "level/value");
        UIEventListener.Get(_c._spBtnReward.gameObject).onClick = OnClick_btn_reward;
    }

    /// <summary>
    /// Subscribing on enable and unsubscribing on disable means only active rows receive the static
    /// events.
    /// </summary>
    void OnEnable()
    {
        EH.ON_ACHIVEMENT_VALUE_CHANGED += ON_ACHIVEMENT_VALUE_CHANGED;
        EH.ON_ACHIVEMENT_REWARD        += ON_ACHIVEMENT_REWARD;
    }

    void OnDisable()
    {
        EH.ON_ACHIVEMENT_VALUE_CHANGED -= ON_ACHIVEMENT_VALUE_CHANGED;
        EH.ON_ACHIVEMENT_REWARD        -= ON_ACHIVEMENT_REWARD;
    }

    /// <summary>
    /// Any reward claim redraws the row, whatever achievement it was for, because the button alpha
    /// depends on CanGetReward for this row's data.
    /// </summary>
    private void ON_ACHIVEMENT_REWARD(AchivementLevelInfo info)
    {
        Refresh();
    }

    /// <summary>
    /// Ignores changes for other achievements and any change that arrives before Initialize has set
    /// _data.
    /// </summary>
    private void ON_ACHIVEMENT_VALUE_CHANGED(User_Achivement userInfo)
    {
        if(_data == null)
            return;

        if(_data.id != userInfo.id)
            return;

        Refresh();
    }


    /// <summary>
    /// nextLevel is clamped to _maxLevel. With a max of 10 at level 10, it stays 10: the reward
    /// button is hidden, the completed label shows, and the text shows the last level's target.
    /// Below max, the button is fully opaque when claimable and dimmed to 0.3 otherwise.
    /// </summary>
    void Refresh()
    {
        AchivementInfo dataInfo      = DataManager.Instance._dicAchivementInfo[_data.id];
        bool isMaxLevel              = _data.level >= dataInfo._maxLevel;
        int nextLevel                = Mathf.Min(dataInfo._maxLevel, _data.level + 1);
        AchivementLevelInfo nextInfo = DataManager.Instance.GetAchivementLevelInfo(_data.id, nextLevel);
        string strValue              = gameutil.GetNumberString(_data.value);
        string strNextValue          = gameutil.GetNumberString(nextInfo.value);
        float alpha                  = AchivementHelper.CanGetReward(_data) == true ? 1f : 0.3f;

        _c._spBtnReward.alpha = alpha;
        _c._spBtnReward.gameObject.SetActive(!isMaxLevel);
        _c._goCompleted.SetActive(isMaxLevel);
        UtilForNGUI.SetSprite(_c._spIcon, dataInfo.icon, string.Empty);
        _c._wtlPrice.Set(nextInfo.rewardCash);
        _c._wtlName.Set(StringManager.Instance.Get(dataInfo.desc, strNextValue));
        _c._wtlLevel.Set(_data.level);
        _c._wtlValue.Set(strValue, strNextValue);
    }

    private void OnClick_btn_reward(GameObject go)
    {
        EH.Send(EH.ON_CLICK_BUTTON, CLICK_BUTTON_TYPE.ACHIVEMENT_REWARD);

        if(AchivementHelper.CanGetReward(_data) == false)
            return;

        // The reward claimed is always the one for the level after the current one.
        AchivementHelper.GetReward(_data.id, _data.level + 1);
    }

    private class Comp
    {
        public GameObject _goCompleted;
        public UISprite   _spBtnReward;
        public UISprite   _spIcon;
        public WT_Localize _wtlName;
        public WT_Localize _wtlLevel;
        public WT_Localize _wtlValue;
        public WT_Localize _wtlPrice;
    }


}

/*
 * Runs the in-game HUD: Initialize looks up child widgets by path, wires the buttons, puts a
 * hidden click-buff slot over each buff-spawn block of the map, subscribes to game events, builds
 * the skill cooldown buttons and shows the wallet. Event handlers then refresh labels and hand
 * skill and click-buff states to widgets kept in per-kind lists. Each GetEmpty method reuses a
 * free widget from its list or creates and adds a new one, so the lists only grow for the life of
 * this object. Initialize must run before anything else, because _gameScene and every Comp
 * reference are set there.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UI_GameScene : MonoBehaviour
{
    /// <summary>
    /// Number of pieces Co_GoldMassDirection splits a gold gain into; with 0.05 s between them, the
    /// last piece starts 0.45 s after the first.
    /// </summary>
    const int GOLD_MASS_COUNT = 10;

    public GameObject _pivotUnitInfo;
    public GameObject _pivotPopup;
    public GameObject _pivotToast;
    public UI_GameMenu _gameMenu;

    GameScene _gameScene;
    UI_Debug _debug;
    List<UI_CoolTime> _lstCoolTime = new List<UI_CoolTime>();
    List<UI_AdjustedBuff> _lstAdjustedBuff = new List<UI_AdjustedBuff>();
    List<UI_ClickBuff> _lstClickBuff = new List<UI_ClickBuff>();
    List<UI_DamageLabel> _lstDamageLabel = new List<UI_DamageLabel>();
    List<UI_Gold> _lstGold = new List<UI_Gold>();
    List<UI_HpBar> _lstHpBar = new List<UI_HpBar>();

    /// <summary>
    /// Widget references filled by InitComponent; every field stays null until then.
    /// </summary>
    class Comp
    {
        public WT_Localize _wtlStage;
        public WT_Localize _wtlRound;
        public UILabel _lblGold;
        public UILabel _lblCash;
        public UILabel _lblGas;
        public Transform _trGoldTarget;
        public GameObject _goBoss;
        public GameObject _pivotSkill;
        public GameObject _pivotBuff;
        public GameObject _pivotClickBuff;
        public GameObject _pivotHpBar;
        public GameObject _pivotDamage;
        public GameObject _pivotGold;
    }
    Comp _c = new Comp();

    void InitComponent()
    {
        // These paths are relative to this GameObject, so they must match the children of the
        // scene's UI hierarchy.
        _pivotUnitInfo = util.Find(gameObject, "pivotUnitInfo");
        _pivotPopup = util.Find(gameObject, "pivotPopup");
        _pivotToast = util.Find(gameObject, "pivotToast");

        _c._wtlStage = util.GetComponent<WT_Localize>(gameObject, "AnchorTop/stage");
        _c._wtlRound = util.GetComponent<WT_Localize>(gameObject, "AnchorTop/round");
        _c._lblGold = util.GetComponent<UILabel>(gameObject, "AnchorTop/gold/label");
        _c._lblCash = util.GetComponent<UILabel>(gameObject, "AnchorTop/cash/label");
        _c._lblGas = util.GetComponent<UILabel>(gameObject, "AnchorTop/gas/label");
        // The gold counter's own transform is where flying gold pieces head (see
        // GetGoldTargetPos).
        _c._trGoldTarget = util.Find(gameObject, "AnchorTop/gold").transform;
        _c._goBoss = util.Find(gameObject, "AnchorTop/btn_boss");
        _c._pivotSkill = util.Find(gameObject, "AnchorBottom/skills");
        _c._pivotBuff = util.Find(gameObject, "AnchorTop/buffs");
        _c._pivotClickBuff = util.Find(gameObject, "pivotClickBuff");
        _c._pivotHpBar = util.Find(gameObject, "pivotHpBar");
        _c._pivotDamage = util.Find(gameObject, "pivotDamage");
        _c._pivotGold = util.Find(gameObject, "pivotGold");

        // onClick is assigned rather than added to, so each call replaces any handler already set
        // on these buttons.
        UIEventListener.Get(util.Find(gameObject, "AnchorTop/btn_setting")).onClick = OnClick_btn_setting;
        UIEventListener.Get(util.Find(gameObject, "AnchorTop/btn_achivement")).onClick = OnClick_btn_achivement;
        UIEventListener.Get(_c._goBoss).onClick = OnClick_btn_boss;
    }

    public void Initialize(GameScene gameScene)
    {
        _gameScene = gameScene;
        // Must come first: everything below reads the Comp references.
        InitComponent();

        _gameMenu = util.GetOrAddComponent<UI_GameMenu>(gameObject, "menu");
        _gameMenu.Initialize();

        _debug = util.GetOrAddComponent<UI_Debug>(gameObject, "debug");
        _debug.Initialize();

        //클릭버프 자리
        foreach (Block block in _gameScene._map._lstBlock)
        {
            // Only BUFF_SPAWN blocks get a slot, so the number of these blocks caps how many click
            // buffs can be shown at once.
            if (block._blockInfo.type != BLOCK_TYPE.BUFF_SPAWN)
            {
                continue;
            }
            UI_ClickBuff uiClickBuff = UI_ClickBuff.Create(_c._pivotClickBuff);
            // Converts the block's world position to UI space so the slot sits over that block on
            // screen.
            uiClickBuff.transform.position = gameutil.GameToUIPos(block._tr.position);
            // The spawn handler picks slots whose _userInfo is null, so a slot counts as free only
            // while that stays null.
            uiClickBuff.Initialize(null);
            uiClickBuff.gameObject.SetActive(false);
            _lstClickBuff.Add(uiClickBuff);
        }

        // Removing before adding keeps a single subscription per handler if Initialize runs more
        // than once.
        EH.ON_GOLD_GAIN -= ON_GOLD_GAIN;
        EH.ON_GOLD_GAIN += ON_GOLD_GAIN;
        EH.ON_STAGE_CLEAR -= ON_STAGE_CLEAR;
        EH.ON_STAGE_CLEAR += ON_STAGE_CLEAR;
        EH.ON_BOOS_FAIL -= RefreshStage;
        EH.ON_BOOS_FAIL += RefreshStage;
        EH.ON_ACTIVE_SKILL_STATE_CHANGED -= ON_ACTIVE_SKILL_STATE_CHANGED;
        EH.ON_ACTIVE_SKILL_STATE_CHANGED += ON_ACTIVE_SKILL_STATE_CHANGED;
        EH.ON_CLCIK_BUFF_STATE_CHANGED -= ON_CLCIK_BUFF_STATE_CHANGED;
        EH.ON_CLCIK_BUFF_STATE_CHANGED += ON_CLCIK_BUFF_STATE_CHANGED;

        // Runs after the subscriptions because it re-sends ON_ACTIVE_SKILL_STATE_CHANGED for
        // resumed skills, and that handler must already be listening to give a running skill its
        // buff widget.
        InitializeCoolTime();
        RefreshWallet();
    }

    //액티브 스킬 버튼
    public void InitializeCoolTime()
    {
        List<ActiveSkill> lstSkill = GameGlobal.Instance._ingameData._lstActiveSkill;
        for (int i = 0; i < lstSkill.Count; i++)
        {
            // A button is made only when the list is shorter than the skill list, so later calls
            // reuse existing buttons; button i sits at x = i * 120, e.g. the third at 240.
            if (_lstCoolTime.Count <= i)
            {
                GameObject go = ResourceManager.Instantiate("Prefab/UI/UI_CoolTime", _c._pivotSkill);
                go.transform.localPosition = new Vector3(i * 120f, 0f, 0f);
                go.name = "skill" + (i + 1);
                _lstCoolTime.Add(go.AddComponent<UI_CoolTime>());
            }

            // NONE means the skill has not run; any other state is carried over, so the button
            // resumes from it and the state is broadcast again.
            if (lstSkill[i]._state == ActiveSkill.STATE.NONE)
            {
                _lstCoolTime[i].Initialize(lstSkill[i]);
            }
            else
            {
                _lstCoolTime[i].InitializeByContinueGame(lstSkill[i]);
                EH.Send(EH.ON_ACTIVE_SKILL_STATE_CHANGED, lstSkill[i]);
            }
        }
    }

    public void RefreshStage()
    {
        InGameData data = GameGlobal.Instance._ingameData;
        _c._wtlStage.Set(data._curStage);
        _c._wtlRound.Set(data._curRound, DataManager.Instance._stageDesiginInfo.bossStageDuration);
        _c._goBoss.SetActive(data._canTryBoss);
    }

    public void RefreshWallet()
    {
        InGameData data = GameGlobal.Instance._ingameData;
        _c._lblGold.text = gameutil.GetNumberString(data._gold);
        _c._lblCash.text = gameutil.GetNumberString(data._cash);
        _c._lblGas.text = gameutil.GetNumberString(data._gas);
    }

    public void RefreshMenu()
    {
        _gameMenu.Refresh();
    }

    /// <summary>
    /// Reloads the strings, then refreshes every WT_Localize below this object, inactive ones
    /// included, then the stage labels and menu.
    /// </summary>
    public void ResetByLanguage()
    {
        StringManager.Instance.Load(false);
        foreach (WT_Localize wtl in GetComponentsInChildren<WT_Localize>(true))
        {
            wtl.Refresh();
        }
        RefreshStage();
        RefreshMenu();
    }

    /// <summary>
    /// The amount is ignored; all three wallet labels are re-read from InGameData.
    /// </summary>
    void ON_GOLD_GAIN(double gold)
    {
        RefreshWallet();
    }

    void ON_STAGE_CLEAR(int stage)
    {
        foreach (UI_CoolTime coolTime in _lstCoolTime)
        {
            coolTime.OnStageChanged();
        }
    }

    void ON_ACTIVE_SKILL_STATE_CHANGED(ActiveSkill skill)
    {
        // Only a switch to PLAYING takes a buff widget from the pool; other states add none here.
        if (skill._state == ActiveSkill.STATE.PLAYING)
        {
            GetEmptyUI_AdjustedBuff().Initialize(skill);
        }
    }

    void ON_CLCIK_BUFF_STATE_CHANGED(UserClickBuffInfo info)
    {
        if (info.state == USER_CLICK_BUFF_STATE.SPAWN)
        {
            // A spawn goes to the first free slot; when every slot is taken the spawn is not
            // shown, and nothing else below runs for it.
            UI_ClickBuff uiClickBuff = _lstClickBuff.Find(x => x._userInfo == null);
            if (uiClickBuff != null)
            {
                uiClickBuff.Initialize(info);
                uiClickBuff.SetState(info.state);
            }
            return;
        }

        // Every other state goes to the slot bound to this same info object, compared by
        // reference.
        UI_ClickBuff holder = _lstClickBuff.Find(x => x._userInfo == info);
        if (holder != null)
        {
            holder.SetState(info.state);
        }

        // ON_BUFF also shows a buff widget; NONE releases the widget bound to this info.
        if (info.state == USER_CLICK_BUFF_STATE.ON_BUFF)
        {
            GetEmptyUI_AdjustedBuff().Initialize(info);
        }
        else if (info.state == USER_CLICK_BUFF_STATE.NONE)
        {
            UI_AdjustedBuff adjustedBuff = _lstAdjustedBuff.Find(x => x._userClickBuffInfo == info);
            if (adjustedBuff != null)
            {
                adjustedBuff.SetNull();
            }
        }
    }

    UI_AdjustedBuff GetEmptyUI_AdjustedBuff()
    {
        // Reuses the first inactive widget; otherwise a new one is stacked 60 units below the
        // others, e.g. the fourth created sits at y = -180. Reused widgets keep their first
        // position.
        UI_AdjustedBuff adjustedBuff = _lstAdjustedBuff.Find(x => x.gameObject.activeSelf == false);
        if (adjustedBuff == null)
        {
            GameObject go = ResourceManager.Instantiate("Prefab/UI/UI_AdjustedBuff", _c._pivotBuff);
            go.transform.localPosition = new Vector3(0f, -60f * _lstAdjustedBuff.Count, 0f);
            adjustedBuff = go.AddComponent<UI_AdjustedBuff>();
            _lstAdjustedBuff.Add(adjustedBuff);
        }
        adjustedBuff.gameObject.SetActive(true);
        return adjustedBuff;
    }

    public UI_HpBar GetEmptyUI_HPBar()
    {
        // A bar counts as free while its component is disabled; a found bar is returned still
        // disabled, so until it is enabled the next call returns the same bar.
        UI_HpBar hpBar = _lstHpBar.Find(x => x.enabled == false);
        if (hpBar == null)
        {
            hpBar = UI_HpBar.Create(_c._pivotHpBar);
            _lstHpBar.Add(hpBar);
        }
        return hpBar;
    }

    public UI_DamageLabel GetEmptyUI_DamageLabel()
    {
        // Once Define.MAX_DAMAGE_LABEL_COUNT labels are enabled this returns null, so callers must
        // expect null.
        if (_lstDamageLabel.FindAll(x => x.enabled).Count >= Define.MAX_DAMAGE_LABEL_COUNT)
        {
            return null;
        }
        UI_DamageLabel label = _lstDamageLabel.Find(x => x.enabled == false);
        if (label == null)
        {
            label = UI_DamageLabel.Create(_c._pivotDamage);
            _lstDamageLabel.Add(label);
        }
        return label;
    }

    public UI_Gold GetEmptyUI_Gold()
    {
        // A gold piece is free only when it is both in state NONE and disabled.
        UI_Gold gold = _lstGold.Find(x => x._state == UI_Gold.STATE.NONE && x.enabled == false);
        if (gold == null)
        {
            gold = UI_Gold.Create(_c._pivotGold);
            _lstGold.Add(gold);
        }
        return gold;
    }

    public Vector3 GetGoldTargetPos()
    {
        return _c._trGoldTarget.position;
    }

    //골드 여러개가 날아간다
    public IEnumerator Co_GoldMassDirection(double gold, Transform from)
    {
        // Every piece carries an equal share, e.g. 250 gold gives ten pieces of 25, each delivered
        // to _gameScene.OnGoldArrived on arrival.
        double piece = gold / GOLD_MASS_COUNT;
        for (int i = 0; i < GOLD_MASS_COUNT; i++)
        {
            UI_Gold uiGold = GetEmptyUI_Gold();
            // Set before Initialize, so the piece has its callback before it starts moving.
            uiGold._cb = _gameScene.OnGoldArrived;
            uiGold.Initialize(piece, from.position, GetGoldTargetPos());
            yield return new WaitForSeconds(0.05f);
        }
    }

    void OnClick_btn_setting(GameObject go)
    {
        PopupManager.Show<Popup_Setting>();
    }

    void OnClick_btn_achivement(GameObject go)
    {
        PopupManager.Show<Popup_Achivement>();
        // Besides opening the popup, the click is broadcast so other listeners can count it.
        EH.Send(EH.ON_CLICK_BUTTON, CLICK_BUTTON_TYPE.ACHIVEMENT);
    }

    void OnClick_btn_boss(GameObject go)
    {
        _gameScene.TryBoss();
    }
}

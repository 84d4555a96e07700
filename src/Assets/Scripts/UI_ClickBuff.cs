/*
 * Drives a tappable click-buff icon through its spawn, waiting and active states, switching
 * between the clickable icon and a cooldown display. SetState reads the bound UserClickBuffInfo.
 * It plays either the spawn animation, whose callback moves the info to WAIT_CLICK, or the looping
 * idle animation with a hue cycle. A one-time store-rating prompt may take over a tap. Otherwise
 * the tap applies the buff directly, or asks to watch an ad and applies the buff when the ad
 * succeeds. Applying the buff sets ON_BUFF and then grants cash or shows a gold reward.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UI_ClickBuff : MonoBehaviour {
    bool _bindComponent = false;
    public UserClickBuffInfo _userInfo;
    long _adStartTicks = 0;
    comp _c = new comp();
    /// <summary>
    /// Instantiates the prefab under the parent and attaches a new UI_ClickBuff. The child
    /// components are bound later, on the first Initialize.
    /// </summary>
    public static UI_ClickBuff Create(GameObject goParent) {
		string prefabPath = "Prefab/UI/UI_ClickBuff";

		GameObject goNewObj = ResourceManager.Instantiate(prefabPath, goParent);
        UI_ClickBuff uiCB = goNewObj.AddComponent<UI_ClickBuff>();
		return uiCB;
    }
    void BindComponent() {
        _c._goClick = util.Find(gameObject, "ani");
        _c._goCoolTime = util.Find(gameObject, "PI_COOLTIME");
        // The PrefabInstance is initialized before its Instance is read, so the cooldown component
        // is attached to the spawned cooldown object.
        PrefabInstance piCoolTime = util.GetComponent<PrefabInstance>(_c._goCoolTime);
        piCoolTime.Initialize();
        _c._uiCoolTime = util.GetOrAddComponent<UI_CoolTimeClickBuff>(piCoolTime.Instance);
        UIEventListener.Get(util.Find(gameObject, "ani/ico")).onClick = OnClickBtn;
    }
    /// <summary>
    /// Resets the view to the clickable icon with the cooldown hidden. The cooldown widget is
    /// initialized only for a non-null info.
    /// </summary>
    public void Initialize(UserClickBuffInfo userInfo) {
        if (_bindComponent == false) {
            BindComponent();
            _bindComponent = true;
        }
        _userInfo = userInfo;
        _c._goClick.SetActive(true);
        _c._goCoolTime.SetActive(false);
        if (userInfo != null) {
            _c._uiCoolTime.Initialize(userInfo);
        }
    }
    public void SetState(USER_CLICK_BUFF_STATE state) {
        // The branch is chosen from _userInfo.state, not from the state argument. NONE also drops
        // the info reference and hides the object.
        if (_userInfo == null) return;
        if (_userInfo.state == USER_CLICK_BUFF_STATE.NONE) {
            _userInfo = null;
            gameObject.SetActive(false);
        }
        else if (_userInfo.state == USER_CLICK_BUFF_STATE.SPAWN) {
            gameObject.SetActive(true);
            
            Animation ani = util.GetComponent<Animation>(gameObject, "ani");
            if (ani != null) {
                ani.Stop();
                // Stop halts any clip left from a previous state before the one-shot spawn clip is
                // set up.
                ani.wrapMode = WrapMode.Once;
                // The callback given to PlayAni advances the info to WAIT_CLICK.
                StartCoroutine(gameutil.PlayAni(ani, "ClickBuffSpawn", () => {
                    _userInfo.SetState(USER_CLICK_BUFF_STATE.WAIT_CLICK);
                }));
            }
        }
        else if (_userInfo.state == USER_CLICK_BUFF_STATE.WAIT_CLICK) {
            gameObject.SetActive(true);
            Animation ani = util.GetComponent<Animation>(gameObject, "ani");
            if (ani != null) {
                ani.Stop();
                ani.wrapMode = WrapMode.Loop;
                ani.Play("ClickBuffIdle");
            }
            StartCoroutine(Co_DirectionWait());
        }
        else if (_userInfo.state == USER_CLICK_BUFF_STATE.ON_BUFF) {
            // Once the buff is active, the clickable icon gives way to the cooldown display.
            _c._goClick.SetActive(false);
            _c._goCoolTime.SetActive(true);
        }
    }
    IEnumerator Co_DirectionWait() {
        double h = 0;
        UISprite sp = util.GetComponent<UISprite>(gameObject, "ani/ico");
        while (true) {
            // Hue advances 0.3 per second, so a full cycle takes about 3.3 seconds. Past 1, only
            // the fraction is kept, so 1.05 becomes 0.05.
            h += Time.deltaTime * 0.3f;
            if (h > 1) {
                double iPart = System.Math.Truncate(h);
                h -= iPart;
            }
            sp.color = Color.HSVToRGB((float)h, 0.5f, 1);
            yield return null;
        }
    }
    public USER_CLICK_BUFF_STATE GetState() {
        return _userInfo.state;
    }
    bool ProcessStoreScore() {
        // The prompt appears only while the stored flag is 0, from stage 25 on, and when
        // util.Random(1, 5) returns 1.
        if (PlayerPrefs.GetInt(PlayerPrefabsKey.STORE_SCORE, 0) == 0 &&
            StageHelper._curStage >= 25 && util.Random(1, 5) == 1) {

            // Either answer sets the buff to NONE, so the tapped buff is used up by the prompt.
            // Only Yes stores the flag, grants 500 cash and opens the market page, so after No the
            // prompt can return.
            PopupManager.Show<Popup_YesNo>(new Popup_YesNo.ARG() {
                _msg = StringManager.Instance.Get("store_score"),
                _cbNo = () => {
                    _userInfo.SetState(USER_CLICK_BUFF_STATE.NONE);
                },
                _cbYes = () => {
                    _userInfo.SetState(USER_CLICK_BUFF_STATE.NONE);
                    PlayerPrefs.SetInt(PlayerPrefabsKey.STORE_SCORE, 1);
                    long getCash = 500;
                    GameGlobal.Instance._ingameData._cash += getCash;
                    GameGlobal.Instance._gameScene._ui.RefreshWallet();
                    PopupManager.ShowToastWallet(ITEM_TYPE.CASH, getCash);

                    Application.OpenURL(gameutil.GetMarketURL());
                }
            });
            // True tells OnClickBtn that the tap was consumed.
            return true;
        } else {
            return false;
        }
    }
    void OnClickBtn(GameObject go) {
        if (ProcessStoreScore()) return;
        // Taps in any other state do nothing.
        if (_userInfo.state == USER_CLICK_BUFF_STATE.WAIT_CLICK) {
            if (_userInfo.info.isShowAd) {
                Popup_YesNo.ARG popupArg = new Popup_YesNo.ARG();
                // For gold, the prompt shows the actual amount, which is the current enemy total
                // gold times the buff value. Other types show the raw value.
                if (_userInfo.info.type == CLICK_BUFF_TYPE.GOLD) {
                    double getGold = StageHelper.GetEnemyTotalGold() * _userInfo.info.value;
                    string goldStr = gameutil.GetNumberString(getGold);
                    popupArg._msg = StringManager.Instance.Get(_userInfo.info.addDesc, goldStr);
                }else {
                    popupArg._msg = StringManager.Instance.Get(_userInfo.info.addDesc, _userInfo.info.value);
                }
                popupArg._cbYes = () => {
                    // UTC ticks mark the start of the ad so OnAdFinish can measure how long it
                    // lasted.
                    _adStartTicks = DateTime.UtcNow.Ticks;
                    AdManager.Instance.ShowAd(AdManager.AD_REWARD_TYPE.NONE, OnAdFinish);
                };
                popupArg._cbNo = () => {
                    _userInfo.SetState(USER_CLICK_BUFF_STATE.NONE);
                };
                PopupManager.Show<Popup_YesNo>(popupArg);
            }else {
                SetOnBuff();
            }
        }
    }

    private void OnAdFinish(AdManager.AD_SHOW_RESULT result, AdManager.AD_REWARD_TYPE rewardType) {
        // Ticks are 100 ns units, so a 30-second ad gives 300,000,000. The duration is passed on
        // before the result check, whatever the outcome. A failed ad leaves the buff in
        // WAIT_CLICK.
        long elapsedTime = DateTime.UtcNow.Ticks - _adStartTicks;
        gameutil.AddTicksActiveSkill(elapsedTime);

        if (result != AdManager.AD_SHOW_RESULT.SUCCESS) {
            return;
        }

        SetOnBuff();
    }
    void SetOnBuff() {
        // The state changes first. Cash is rounded to a whole number, so 12.6 gives 13.
        _userInfo.SetState(USER_CLICK_BUFF_STATE.ON_BUFF);

        if (_userInfo.info.type == CLICK_BUFF_TYPE.CASH) {
            long addCash = Mathf.RoundToInt(_userInfo.info.value);
            GameGlobal.Instance._ingameData._cash += addCash;
            GameGlobal.Instance._gameScene._ui.RefreshWallet();
            PopupManager.ShowToastWallet(ITEM_TYPE.CASH, addCash);
        }
        if (_userInfo.info.type == CLICK_BUFF_TYPE.GOLD) {
            double addGold = StageHelper.GetEnemyTotalGold() * _userInfo.info.value;
            PopupManager.ShowToastWallet(ITEM_TYPE.GOLD, addGold);
            // The gold effect runs on the game UI's coroutine host and starts from this icon's
            // transform.
            GameGlobal.Instance._gameScene._ui.StartCoroutine(
                GameGlobal.Instance._gameScene._ui.Co_GoldMassDirection(addGold, transform));
        }
    }


    class comp {
        public UI_CoolTimeClickBuff _uiCoolTime;
        public GameObject _goCoolTime;
        public GameObject _goClick;
    }
}

/*
 * A reusable menu row that shows one of six layouts: a shop product, an active skill, a passive
 * skill, an owned artifact, the artifact gacha, or rebirth. Each Initialize overload,
 * InitializeArtifactGacha and InitializeRebirth first bind the child widgets through
 * InitComponent. They then call SetType, which clears every stored data reference and shows only
 * the matching subtree, and finally fill icons, labels and the shared "disable" overlay from
 * static data and the current stage. Click handlers use _type and the stored data to send clicks
 * to the game scene, popups or the ad manager. Shop purchases end in AdjustShop, either right
 * after a cash check or from OnAdFinish after a successful video ad.
 */
using UnityEngine;
using System;

public class ITEM_GameMenu : MonoBehaviour
{
    /// <summary>
    /// At most one of these four references is non-null at a time, because SetType clears all of
    /// them before the matching Initialize stores its argument.
    /// </summary>
    ShopInfo                 _shopInfo        = null;
    PassiveSkill             _passiveSkill    = null;
    ActiveSkill              _activeSkill     = null;
    User_Artifact            _usreArtifact    = null;


    /// <summary>
    /// Guards InitComponent so child lookups and click-handler registration happen only on the
    /// first Initialize call for this instance.
    /// </summary>
    bool _bindComponent = false;
    Comp _c             = new Comp();
    /// <summary>
    /// Click handlers read this to decide which stored reference to use, so it must always match
    /// the layout set by the last SetType.
    /// </summary>
    TYPE _type          = TYPE.SHOP;

    /// <summary>
    /// UTC tick count taken when a shop ad is requested, read back in OnAdFinish to measure how
    /// long the ad took.
    /// </summary>
    long _adStartTicks = 0;

    /// <summary>
    /// Cached widgets for the shop layout; _colorOrigin keeps the prefab tint of the icon so it can
    /// be restored after a cross-promotion item sets it to white.
    /// </summary>
    class CompShop
    {
        public GameObject _go;
        public UISprite   _spIcon;
        public Color      _colorOrigin;
        public UISprite   _spPriceIcon;
        public WT_Localize _wtlName;
        public WT_Localize _wtlDesc;
        public WT_Localize _wtlPrice;
        public WT_Localize _wtlPriceType;
    }

    class CompActiveSkill
    {
        public GameObject _go;
        public UISprite   _spIcon;
        public UISprite   _spPriceIcon;
        public WT_Localize _wtlName;
        public WT_Localize _wtlDesc;
        public WT_Localize _wtlLevel;
        public WT_Localize _wtlCurVal;
        public GameObject  _goArrow;
        public WT_Localize _wtlIncVal;
        public WT_Localize _wtlGold;
    }

    class CompPassiveSkill
    {
        public GameObject _go;
        public UISprite   _spIcon;
        public UISprite   _spPriceIcon;
        public WT_Localize _wtlName;
        public WT_Localize _wtlLevel;
        public WT_Localize _wtlCurVal;
        public GameObject  _goArrow;
        public WT_Localize _wtlIncVal;
        public WT_Localize _wtlGold;
    }

    class CompArtifact
    {
        public GameObject _go;
        public UISprite   _spIcon;
        public UISprite   _spIconLegend;

        public UISprite   _spPriceIcon;
        public WT_Localize _wtlName;
        public WT_Localize _wtlLevel;
        public WT_Localize _wtlPrice;
        public UILabel     _lblDesc1;
        public UILabel     _lblDesc2;
    }

    /// <summary>
    /// The gacha layout has two price slots, one for the normal draw and one for the legend draw.
    /// </summary>
    class CompArtifactGacha
    {
        public GameObject _go;

        public UISprite   _spPriceIcon;
        public WT_Localize _wtlPrice;

        public UISprite   _spPriceLegendIcon;
        public WT_Localize _wtlPriceLegend;
    }

    class CompRebirth
    {
        public GameObject _go;

        public UISprite   _spPriceIcon;
        public WT_Localize _wtlPrice;
    }

    /// <summary>
    /// Holds the widget groups for every layout; disable is one overlay shared by all of them, and
    /// its label shows the stage at which the row unlocks.
    /// </summary>
    class Comp
    {
        public GameObject             disable;
        public WT_Localize             _wtlDisable;

        public CompShop               _shop           = new CompShop();
        public CompActiveSkill        _activeSkill    = new CompActiveSkill();
        public CompPassiveSkill       _passiveSkill   = new CompPassiveSkill();
        public CompArtifact           _artifact       = new CompArtifact();
        public CompArtifactGacha      _artifactGacha  = new CompArtifactGacha();
        public CompRebirth            _rebirth        = new CompRebirth();

    }

    /// <summary>
    /// Selects which child subtree is visible and how the shared upgrade and background clicks are
    /// routed.
    /// </summary>
    enum TYPE
    {
        SHOP,
        ACTIVE_SKILL,
        PASSIVE_SKILL,
        ARTIFACT,
        ARTIFACT_GACHA,
        REBIRTH,
    }
    /// <summary>
    /// Compared with shopInfo.priceType after an int cast, so the member order must match the data
    /// values: CASH 0, AD 1, CROSS_PROMOTION 2.
    /// </summary>
    enum PRICE_TYPE
    {
        CASH,
        AD,
        CROSS_PROMOTION
    }

    /// <summary>
    /// Instantiates the row prefab under goParent and attaches this component. No widgets are bound
    /// until one of the Initialize methods runs.
    /// </summary>
    public static ITEM_GameMenu Create(GameObject goParent)
    {
        string path        = "Prefab/UI/ITEM_GameMenu";
        GameObject go = ResourceManager.Instantiate(path, goParent);
        return go.AddComponent<ITEM_GameMenu>();
    }

    /// <summary>
    /// Every path is relative to the prefab hierarchy, so renaming a child object in the prefab
    /// breaks the matching lookup here.
    /// </summary>
    void InitComponent()
    {
        _c.disable        = util.Find(gameObject, "disable");
        _c._wtlDisable = util.GetComponent<WT_Localize>(_c.disable, "label");

        _c._shop._go = util.Find(gameObject, "shop");
        _c._shop._spIcon = util.GetComponent<UISprite>(_c._shop._go, "icon");
        // Captured before any Initialize can change the icon tint, so it holds the prefab colour.
        _c._shop._colorOrigin = _c._shop._spIcon.color;
        _c._shop._spPriceIcon = util.GetComponent<UISprite>(_c._shop._go, "btn_buy/price");
        _c._shop._wtlPrice = util.GetComponent<WT_Localize>(_c._shop._go, "btn_buy/price/label");
        _c._shop._wtlPriceType = util.GetComponent<WT_Localize>(_c._shop._go, "btn_buy/label");
        _c._shop._wtlName = util.GetComponent<WT_Localize>(_c._shop._go, "name");
        _c._shop._wtlDesc = util.GetComponent<WT_Localize>(_c._shop._go, "desc");
        // Both skill layouts share OnClick_btn_upgrade_skill, which chooses the passive or active
        // skill from _type.
        UIEventListener.Get(util.Find(_c._shop._go, "btn_buy")).onClick = OnClick_btn_buy_shop;

        _c._passiveSkill._go = util.Find(gameObject, "skill_passive");
        _c._passiveSkill._spIcon = util.GetComponent<UISprite>(_c._passiveSkill._go, "icon");
        _c._passiveSkill._spPriceIcon = util.GetComponent<UISprite>(_c._passiveSkill._go, "btn_upgrade/price");
        _c._passiveSkill._wtlName = util.GetComponent<WT_Localize>(_c._passiveSkill._go, "name");
        _c._passiveSkill._wtlLevel = util.GetComponent<WT_Localize>(_c._passiveSkill._go, "level");
        _c._passiveSkill._wtlCurVal = util.GetComponent<WT_Localize>(_c._passiveSkill._go, "level/curVal");
        _c._passiveSkill._goArrow = util.Find(_c._passiveSkill._go, "level/arrow");
        _c._passiveSkill._wtlIncVal = util.GetComponent<WT_Localize>(_c._passiveSkill._go, "level/incVal");
        _c._passiveSkill._wtlGold = util.GetComponent<WT_Localize>(_c._passiveSkill._go, "btn_upgrade/price/label");
        UIEventListener.Get(util.Find(_c._passiveSkill._go, "btn_upgrade")).onClick = OnClick_btn_upgrade_skill;

        _c._activeSkill._go = util.Find(gameObject, "skill_active");
        _c._activeSkill._spIcon = util.GetComponent<UISprite>(_c._activeSkill._go, "icon");
        _c._activeSkill._spPriceIcon = util.GetComponent<UISprite>(_c._activeSkill._go, "btn_upgrade/price");
        _c._activeSkill._wtlName = util.GetComponent<WT_Localize>(_c._activeSkill._go, "name");
        _c._activeSkill._wtlDesc = util.GetComponent<WT_Localize>(_c._activeSkill._go, "desc");
        _c._activeSkill._wtlLevel = util.GetComponent<WT_Localize>(_c._activeSkill._go, "level");
        _c._activeSkill._wtlCurVal = util.GetComponent<WT_Localize>(_c._activeSkill._go, "level/curVal");
        _c._activeSkill._goArrow = util.Find(_c._activeSkill._go, "level/arrow");
        _c._activeSkill._wtlIncVal = util.GetComponent<WT_Localize>(_c._activeSkill._go, "level/incVal");
        _c._activeSkill._wtlGold = util.GetComponent<WT_Localize>(_c._activeSkill._go, "btn_upgrade/price/label");
        UIEventListener.Get(util.Find(_c._activeSkill._go, "btn_upgrade")).onClick = OnClick_btn_upgrade_skill;

        _c._artifact._go = util.Find(gameObject, "artifact");
        _c._artifact._spIcon = util.GetComponent<UISprite>(_c._artifact._go, "icon");
        _c._artifact._spIconLegend = util.GetComponent<UISprite>(_c._artifact._go, "icon_legend");
        _c._artifact._spPriceIcon = util.GetComponent<UISprite>(_c._artifact._go, "btn_upgrade/price");
        _c._artifact._wtlName = util.GetComponent<WT_Localize>(_c._artifact._go, "name");
        _c._artifact._wtlLevel = util.GetComponent<WT_Localize>(_c._artifact._go, "name/level");
        _c._artifact._wtlPrice = util.GetComponent<WT_Localize>(_c._artifact._go, "btn_upgrade/price/label");
        _c._artifact._lblDesc1 = util.GetComponent<UILabel>(_c._artifact._go, "desc1");
        _c._artifact._lblDesc2 = util.GetComponent<UILabel>(_c._artifact._go, "desc2");
        UIEventListener.Get(util.Find(_c._artifact._go, "btn_upgrade")).onClick = OnClick_btn_upgrade_artifact;

        // A click anywhere on the row goes to OnClick_btn_bg, which acts only for the artifact
        // layout.
        UIEventListener.Get(gameObject).onClick = OnClick_btn_bg;

        _c._artifactGacha._go = util.Find(gameObject, "artifact_gacha");
        _c._artifactGacha._spPriceIcon = util.GetComponent<UISprite>(_c._artifactGacha._go, "btn_upgrade/price");
        _c._artifactGacha._wtlPrice = util.GetComponent<WT_Localize>(_c._artifactGacha._go, "btn_upgrade/price/label");
        _c._artifactGacha._spPriceLegendIcon = util.GetComponent<UISprite>(_c._artifactGacha._go, "btn_upgrade_legend/price");
        _c._artifactGacha._wtlPriceLegend = util.GetComponent<WT_Localize>(_c._artifactGacha._go, "btn_upgrade_legend/price/label");

        _c._rebirth._go = util.Find(gameObject, "rebirth");
        _c._rebirth._spPriceIcon = util.GetComponent<UISprite>(_c._rebirth._go, "btn_upgrade/price");
        _c._rebirth._wtlPrice = util.GetComponent<WT_Localize>(_c._rebirth._go, "btn_upgrade/price/label");

        UIEventListener.Get(util.Find(_c._artifactGacha._go, "btn_upgrade")).onClick = OnClick_btn_artifact_gacha;
        // The parameter carries the legend flag that OnClick_btn_artifact_gacha casts back to
        // bool: false for the normal button, true for the legend button.
        UIEventListener.Get(util.Find(_c._artifactGacha._go, "btn_upgrade")).parameter = false;

        UIEventListener.Get(util.Find(_c._artifactGacha._go, "btn_upgrade_legend")).onClick = OnClick_btn_artifact_gacha;
        UIEventListener.Get(util.Find(_c._artifactGacha._go, "btn_upgrade_legend")).parameter = true;

        UIEventListener.Get(util.Find(_c._rebirth._go, "btn_upgrade")).onClick = OnClick_btn_rebirth;
    }

    /// <summary>
    /// Clearing all four references keeps handlers from acting on data from a layout the row showed
    /// earlier. Each SetActive gets its own comparison, so exactly one subtree stays active.
    /// </summary>
    void SetType(TYPE type)
    {
        _type           = type;
        _passiveSkill   = null;
        _activeSkill    = null;
        _usreArtifact   = null;
        _shopInfo       = null;
        _c._shop._go.SetActive(type == TYPE.SHOP);
        _c._activeSkill._go.SetActive(type == TYPE.ACTIVE_SKILL);
        _c._passiveSkill._go.SetActive(type == TYPE.PASSIVE_SKILL);
        _c._artifact._go.SetActive(type == TYPE.ARTIFACT);
        _c._artifactGacha._go.SetActive(type == TYPE.ARTIFACT_GACHA);
        _c._rebirth._go.SetActive(type == TYPE.REBIRTH);
    }

    /// <summary>
    /// When shopInfo is null, the shop layout is shown but left unfilled, and the disable overlay
    /// keeps whatever state it had before.
    /// </summary>
    public void Initialize(ShopInfo shopInfo)
    {
        if(_bindComponent == false)
        {
            InitComponent();
            _bindComponent = true;
        }

        SetType(TYPE.SHOP);
        _shopInfo = shopInfo;
        if(shopInfo == null)
            return;

        UtilForNGUI.SetSprite(_c._shop._spIcon, shopInfo.icon, string.Empty);
        _c._shop._wtlName.Set(StringManager.Instance.Get(shopInfo.name));
        // The numeric price label appears only for cash items. Ad and cross-promotion items show
        // only a button caption.
        _c._shop._wtlPrice.gameObject.SetActive(shopInfo.priceType == (int)PRICE_TYPE.CASH);
        // Cross-promotion items draw their icon untinted in white, and every other price type gets
        // the prefab tint back.
        _c._shop._spIcon.color = shopInfo.priceType == (int)PRICE_TYPE.CROSS_PROMOTION ? Color.white : _c._shop._colorOrigin;

        if(shopInfo.priceType == (int)PRICE_TYPE.CASH)
        {
            _c._shop._spPriceIcon.spriteName = StringManager.Instance.GetIcon(ITEM_TYPE.CASH);
            _c._shop._wtlPriceType.SetKey("buy");
            _c._shop._wtlPriceType.Set();
            _c._shop._wtlPrice.Set(shopInfo.price);
        }
        else if(shopInfo.priceType == (int)PRICE_TYPE.AD)
        {
            _c._shop._spPriceIcon.spriteName = string.Empty;
            _c._shop._wtlPriceType.SetKey("ad_show");
            _c._shop._wtlPriceType.Set();
        }
        else if(shopInfo.priceType == (int)PRICE_TYPE.CROSS_PROMOTION)
        {
            _c._shop._spPriceIcon.spriteName = string.Empty;
            _c._shop._wtlPriceType.SetKey("ad_game");
            _c._shop._wtlPriceType.Set();
        }

        //아이템 종류별로 표시방식이 다름
        if (shopInfo.type == SHOP_TYPE.SHOP_GOLD)
        {
            // The shown amount is the current stage's total enemy gold (called with 1) multiplied
            // by shopInfo.value. For example, 1,000 times a value of 30 shows 30,000. AdjustShop
            // grants gold with the same formula, so the two agree while the stage stays the same.
            double gold = gameutil.GetEnemyTotalGold(GameGlobal.Instance._ingameData._curStage, 1) * shopInfo.value;
            string strValue = gameutil.GetNumberString(gold);
            _c._shop._wtlDesc.Set(StringManager.Instance.Get(shopInfo.desc, strValue));
        }
        else if (shopInfo.type == SHOP_TYPE.SHOP_FUSION)
        {
            // For fusion items, shopInfo.value holds a click-buff id, and the buff duration is
            // divided by 60 before it is formatted; a duration of 600 shows as 10.
            ClickBuffInfo clickBuffInfo = DataManager.Instance._lstClickBuffInfo.Find(x => x.id == shopInfo.value);
            _c._shop._wtlDesc.Set(StringManager.Instance.Get(shopInfo.desc, clickBuffInfo.duration / 60));
        }
        else if (shopInfo.type == SHOP_TYPE.CROSS_PROMOTION)
        {
            _c._shop._wtlDesc.Set(StringManager.Instance.Get(shopInfo.desc));
        }

        // Only fusion items paid by ad are gated by stage. With adUnlockStage 20 and current stage
        // 15, the overlay is shown with 20.
        if (shopInfo.type == SHOP_TYPE.SHOP_FUSION && shopInfo.priceType == (int)PRICE_TYPE.AD)
        {
            int unlockStage = DataManager.Instance._stageDesiginInfo.adUnlockStage;
            bool isDisable  = unlockStage > GameGlobal.Instance._ingameData._curStage;
            _c.disable.SetActive(isDisable);
            _c._wtlDisable.Set(unlockStage);
        }
        else
        {
            // Every other shop item clears the overlay explicitly, because the row may have shown
            // an overlay for an earlier layout.
            _c.disable.SetActive(false);
        }
    }




    /// <summary>
    /// The description key formats the current _value and _value2. When the skill is below max
    /// level, the next level's two values are shown beside an arrow, together with the gold needed
    /// to upgrade.
    /// </summary>
    public void Initialize(PassiveSkill passiveSkill)
    {
        if(_bindComponent == false)
        {
            InitComponent();
            _bindComponent = true;
        }

        SetType(TYPE.PASSIVE_SKILL);
        _passiveSkill = passiveSkill;

        UtilForNGUI.SetSprite(_c._passiveSkill._spIcon, _passiveSkill._info.icon, string.Empty);
        _c._passiveSkill._wtlName.Set(StringManager.Instance.Get(_passiveSkill._info.name));
        _c._passiveSkill._wtlLevel.Set(_passiveSkill._level);
        // The key is assigned to the field directly, so the following Set call formats the two
        // values with the skill description.
        _c._passiveSkill._wtlCurVal._key  = _passiveSkill._info.desc;
        _c._passiveSkill._wtlCurVal.Set(gameutil.GetNumberString(_passiveSkill._value), gameutil.GetNumberString(_passiveSkill._value2));
        _c._passiveSkill._spPriceIcon.spriteName = StringManager.Instance.GetIcon(ITEM_TYPE.GOLD);
        _c._passiveSkill._goArrow.SetActive(_passiveSkill.IsMaxLevel() == false);
        _c._passiveSkill._wtlIncVal.gameObject.SetActive(_passiveSkill.IsMaxLevel() == false);

        if(_passiveSkill.IsMaxLevel())
        {
            _c._passiveSkill._wtlGold.Set(StringManager.Instance.Get("max_level"));
        }
        else
        {
            _c._passiveSkill._wtlIncVal._key = _passiveSkill._info.desc;
            // The level table is indexed by skill id and then by level. This branch runs only when
            // the skill is below max level, so an entry for _level + 1 is expected to exist.
            double increaseValue = DataManager.Instance._dicPassiveSkillLevelInfo[_passiveSkill._id][_passiveSkill._level+1].value;
            double increaseValue2 = DataManager.Instance._dicPassiveSkillLevelInfo[_passiveSkill._id][_passiveSkill._level + 1].value2;
            _c._passiveSkill._wtlIncVal.Set(gameutil.GetNumberString(increaseValue), gameutil.GetNumberString(increaseValue2));
            _c._passiveSkill._wtlGold.Set(gameutil.GetNumberString(_passiveSkill.GetUpgradeGold()));
        }

        // The overlay shows while the skill's activeStage is above the current stage. Its label is
        // set in every case, so it is ready when the overlay appears.
        bool isDisable = passiveSkill._info.activeStage > GameGlobal.Instance._ingameData._curStage;
        _c.disable.SetActive(isDisable);
        _c._wtlDisable.Set(passiveSkill._info.activeStage);
    }

    /// <summary>
    /// Works like the passive-skill version but shows a single value through desc_increase. A null
    /// activeSkill leaves an empty, visible layout.
    /// </summary>
    public void Initialize(ActiveSkill activeSkill)
    {
        if(_bindComponent == false)
        {
            InitComponent();
            _bindComponent = true;
        }

        SetType(TYPE.ACTIVE_SKILL);
        _activeSkill = activeSkill;
        if(activeSkill == null)
            return;

        UtilForNGUI.SetSprite(_c._activeSkill._spIcon, _activeSkill._info.icon, string.Empty);
        _c._activeSkill._wtlName.Set(StringManager.Instance.Get(_activeSkill._info.name));
        _c._activeSkill._wtlDesc.Set(StringManager.Instance.Get(_activeSkill._info.desc));
        _c._activeSkill._wtlLevel.Set(_activeSkill._level);
        _c._activeSkill._wtlCurVal.SetKey(_activeSkill._info.desc_increase);
        _c._activeSkill._wtlCurVal.Set(gameutil.GetNumberString(activeSkill._value));
        _c._activeSkill._spPriceIcon.spriteName = StringManager.Instance.GetIcon(ITEM_TYPE.GOLD);
        _c._activeSkill._goArrow.SetActive(activeSkill.IsMaxLevel() == false);
        _c._activeSkill._wtlIncVal.gameObject.SetActive(activeSkill.IsMaxLevel() == false);

        if(activeSkill.IsMaxLevel())
        {
            _c._activeSkill._wtlGold.Set(StringManager.Instance.Get("max_level"));
        }
        else
        {
            _c._activeSkill._wtlIncVal.SetKey(_activeSkill._info.desc_increase);
            // The next level's value comes from GetActiveSkillLevelInfo for _level + 1, which is
            // only asked for below max level.
            double increaseValue = DataManager.Instance.GetActiveSkillLevelInfo(_activeSkill._id, _activeSkill._level + 1).value;
            _c._activeSkill._wtlIncVal.Set(gameutil.GetNumberString(increaseValue));
            _c._activeSkill._wtlGold.Set(gameutil.GetNumberString(activeSkill.GetUpgradeGold()));
        }

        bool isDisable = activeSkill._info.activeStage > GameGlobal.Instance._ingameData._curStage;
        _c.disable.SetActive(isDisable);
        _c._wtlDisable.Set(activeSkill._info.activeStage);
    }

    /// <summary>
    /// Legend artifacts use a separate sprite widget. Both widgets get the same icon name, and
    /// IsLegend decides which one is visible.
    /// </summary>
    public void Initialize(User_Artifact userArtifact)
    {
        if(_bindComponent == false)
        {
            InitComponent();
            _bindComponent = true;
        }

        SetType(TYPE.ARTIFACT);
        _usreArtifact = userArtifact;

        int level = userArtifact.level;
        ArtifactInfo artifactInfo = DataManager.Instance._dicArtifactInfo[_usreArtifact.id];
        ArtifactLevelInfo artifactLevelInfo = DataManager.Instance.GetArtifactLevelInfo(_usreArtifact.id, level);
        _c._artifact._spIcon.gameObject.SetActive(!ArtifactHelper.IsLegend(userArtifact.id));
        _c._artifact._spIconLegend.gameObject.SetActive(ArtifactHelper.IsLegend(userArtifact.id));

        UtilForNGUI.SetSprite(_c._artifact._spIcon, artifactInfo.icon, string.Empty);
        UtilForNGUI.SetSprite(_c._artifact._spIconLegend, artifactInfo.icon, string.Empty);
        _c._artifact._wtlName.Set(StringManager.Instance.Get(artifactInfo.name));
        _c._artifact._wtlLevel.Set(level);
        _c._artifact._lblDesc1.text = StringManager.Instance.GetArtifactDesc(userArtifact.id, level);
        // The second description line is formatted with addDamage from the current level's info.
        _c._artifact._lblDesc2.text = StringManager.Instance.Get(artifactInfo.desc2, artifactLevelInfo.addDamage);
        _c._artifact._spPriceIcon.spriteName = StringManager.Instance.GetIcon(ITEM_TYPE.GAS);

        // The level counts as maxed when the current level info's level is at or above _maxLevel.
        // Below that, the gas cost of upgrading from the current level is shown.
        if(artifactLevelInfo.level >= artifactInfo._maxLevel)
        {
            _c._artifact._wtlPrice.Set(StringManager.Instance.Get("max_level"));
        }
        else
        {
            _c._artifact._wtlPrice.Set(DataManager.Instance.GetArtifactUpgradeGas(_usreArtifact.id, level));
        }

        // Artifacts are never stage-gated, so the overlay is always turned off.
        _c.disable.SetActive(false);
    }

    /// <summary>
    /// Both draw prices come from GetArtifactGachaPrice, with true for the legend draw and false
    /// for the normal one, and both are shown with the gas icon.
    /// </summary>
    public void InitializeArtifactGacha()
    {
        if (_bindComponent == false)
        {
            InitComponent();
            _bindComponent = true;
        }

        SetType(TYPE.ARTIFACT_GACHA);

        long gasLegend = gameutil.GetArtifactGachaPrice(true);
        _c._artifactGacha._wtlPriceLegend.Set(gasLegend);
        _c._artifactGacha._spPriceLegendIcon.spriteName = StringManager.Instance.GetIcon(ITEM_TYPE.GAS);

        long gas = gameutil.GetArtifactGachaPrice(false);
        _c._artifactGacha._wtlPrice.Set(gas);
        _c._artifactGacha._spPriceIcon.spriteName = StringManager.Instance.GetIcon(ITEM_TYPE.GAS);

        _c.disable.SetActive(false);
    }

    public void InitializeRebirth()
    {
        if (_bindComponent == false)
        {
            InitComponent();
            _bindComponent = true;
        }

        SetType(TYPE.REBIRTH);

        // The overlay stays on until the current stage reaches rebirthStage. The gas price is
        // always computed from the current stage.
        int stage = DataManager.Instance._stageDesiginInfo.rebirthStage;
        bool isDisable = stage > GameGlobal.Instance._ingameData._curStage;
        _c.disable.SetActive(isDisable);
        _c._wtlDisable.Set(stage);

        int gas = DataManager.Instance.GetRebirthGas(GameGlobal.Instance._ingameData._curStage);
        _c._rebirth._wtlPrice.Set(gas);
        _c._rebirth._spPriceIcon.spriteName = StringManager.Instance.GetIcon(ITEM_TYPE.GAS);
    }

    /// <summary>
    /// The fusion check runs first, so no cash is charged and no ad is shown while a fusion buff is
    /// already active. Cash items pay at once, ad items reward later through OnAdFinish, and
    /// cross-promotion items only open a URL and give nothing.
    /// </summary>
    void OnClick_btn_buy_shop(GameObject go)
    {
        if(_shopInfo.type == SHOP_TYPE.SHOP_FUSION && ClickBuffManager.Instance.HasBuffType(CLICK_BUFF_TYPE.FUSION))
        {
            PopupManager.ShowToastID("msg_already_fusion");
            return;
        }

        if(_shopInfo.priceType == (int)PRICE_TYPE.CASH)
        {
            if(gameutil.CheckWallet(ITEM_TYPE.CASH, _shopInfo.price, true) == false)
                return;

            AdjustShop();
        }
        else if(_shopInfo.priceType == (int)PRICE_TYPE.AD)
        {
            if(AdManager.Instance.IsAbleShowAnyVideoAd() == false)
            {
                PopupManager.ShowToastID("ad_empty");
                return;
            }

            // Recorded before ShowAd so that OnAdFinish can subtract it.
            _adStartTicks = DateTime.UtcNow.Ticks;
            AdManager.Instance.ShowAd(AdManager.AD_REWARD_TYPE.NONE, OnAdFinish);
        }
        else if(_shopInfo.priceType == (int)PRICE_TYPE.CROSS_PROMOTION)
        {
            Application.OpenURL(gameutil.GetCrossPromotionURL());
        }
    }

    /// <summary>
    /// The elapsed time goes to AddTicksActiveSkill whatever the ad result, and the reward is given
    /// only on SUCCESS. A 30-second ad gives 300,000,000 ticks, since one tick is 100 ns.
    /// </summary>
    private void OnAdFinish(AdManager.AD_SHOW_RESULT result, AdManager.AD_REWARD_TYPE rewardType)
    {
        long elapsedTicks = DateTime.UtcNow.Ticks - _adStartTicks;
        gameutil.AddTicksActiveSkill(elapsedTicks);

        if(result != AdManager.AD_SHOW_RESULT.SUCCESS)
            return;

        AdjustShop();
    }

    /// <summary>
    /// Grants the product: gold for SHOP_GOLD, or a fusion click buff for SHOP_FUSION. Cash is
    /// deducted only when the price type is CASH, and the data is saved after each grant. The
    /// fusion check is repeated because this method is also reached from OnAdFinish once an ad
    /// ends.
    /// </summary>
    private void AdjustShop()
    {
        if(_shopInfo.type == SHOP_TYPE.SHOP_GOLD)
        {
            double gold = gameutil.GetEnemyTotalGold(GameGlobal.Instance._ingameData._curStage, 1) * _shopInfo.value;
            PopupManager.ShowToastWallet(ITEM_TYPE.GOLD, gold);
            GameGlobal.Instance._ingameData._gold += gold;

            if(_shopInfo.priceType == (int)PRICE_TYPE.CASH)
            {
                // Cash is deducted after the gold is added. Enough cash was confirmed earlier by
                // CheckWallet in OnClick_btn_buy_shop.
                GameGlobal.Instance._ingameData._cash -= _shopInfo.price;
            }

        
            GameGlobal.Instance.SaveIngameData();
        }
        else if(_shopInfo.type == SHOP_TYPE.SHOP_FUSION)
        {
            if(ClickBuffManager.Instance.HasBuffType(CLICK_BUFF_TYPE.FUSION))
            {
                PopupManager.ShowToastID("msg_already_fusion");
                return;
            }

            ClickBuffManager.Instance.AddFusionBuff(_shopInfo.value);
            PopupManager.ShowToastID("msg_fusion");

            if(_shopInfo.priceType == (int)PRICE_TYPE.CASH)
            {
                GameGlobal.Instance._ingameData._cash -= _shopInfo.price;
            }
       
            GameGlobal.Instance.SaveIngameData();
        }

        // The wallet display is refreshed even when the shop type matched neither branch.
        GameGlobal.Instance._gameScene._ui.RefreshWallet();
    }

    /// <summary>
    /// Sends the click event first, then upgrades the passive or active skill chosen by _type. Any
    /// other type only sends the event.
    /// </summary>
    void OnClick_btn_upgrade_skill(GameObject go)
    {
        EH.Send(EH.ON_CLICK_BUTTON, CLICK_BUTTON_TYPE.SKILL_UPGRADE);
        if(_type == TYPE.PASSIVE_SKILL)
        {
            GameGlobal.Instance._gameScene.UpgradePassiveSkill(_passiveSkill._id);
        }
        else if(_type == TYPE.ACTIVE_SKILL)
        {
            GameGlobal.Instance._gameScene.UpgradeActiveSkill(_activeSkill._id);
        }
    }

    void OnClick_btn_upgrade_artifact(GameObject go)
    {
        EH.Send(EH.ON_CLICK_BUTTON, CLICK_BUTTON_TYPE.SKILL_UPGRADE);
        // Passes the stored artifact object itself, not its id.
        GameGlobal.Instance._gameScene.ArtifactUpgrade(_usreArtifact);
    }

    /// <summary>
    /// Only the artifact layout opens the resell popup for the stored artifact. Clicks on the
    /// background in other layouts are ignored.
    /// </summary>
    void OnClick_btn_bg(GameObject go)
    {
        if(_type == TYPE.ARTIFACT)
        {
            PopupManager.Show<Popup_ArtifactReSell>(_usreArtifact);
        }
    }

    /// <summary>
    /// First checks whether every artifact of the chosen kind is already owned, then the gas price.
    /// The draw happens only after the player confirms in the yes/no popup.
    /// </summary>
    void OnClick_btn_artifact_gacha(GameObject go)
    {
        bool isLegend = (bool)UIEventListener.Get(go).parameter;

        if (gameutil.HasAllArtifact(isLegend))
        {
            PopupManager.ShowToastID("notice_max_artifact");
            return;
        }

        long price = gameutil.GetArtifactGachaPrice(isLegend);
        if (gameutil.CheckWallet(ITEM_TYPE.GAS, price, true) == false)
            return;

        PopupManager.Show<Popup_YesNo>(
           new Popup_YesNo.ARG() { _msg = StringManager.Instance.Get("artifact_gacha_confirm"),
                                   _cbYes = () => { GameGlobal.Instance._gameScene.ArtifactGacha(isLegend);} }
        );
    }

    /// <summary>
    /// Opens the rebirth popup with no argument.
    /// </summary>
    void OnClick_btn_rebirth(GameObject go)
    {
        PopupManager.Show<Popup_Rebirth>(null);
    }

}

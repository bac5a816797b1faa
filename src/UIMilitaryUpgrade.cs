/*
 * Upgrade screen for a fixed list of units. It builds one grid item per unit, shows the chosen
 * unit's stats and next-level gains, and spends material and currency from PlayerPrefs to raise
 * its stored level. BtnClick stores nowSelectMilId, refreshes the panel and swaps the Spine
 * preview. UpgradeMilitary reads that id; when anything is short it prices the gap in diamonds and
 * opens the exchange popup, whose button completes the purchase. Levels are stored under id +
 * "level" and default to 1. UpgradeSucceed raises them, and Update moves the preview between
 * render layers.
 */
using Core;
using Core.Asset;
using Core.MVC;
using Spine.Unity;
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIMilitaryUpgrade : UIBaseWindow
{
    public GameObject GridItem;
    private UIGrid _UIGrid;
    private SkeletonAnimation _spineAnim;
    private List<GameObject> m_allGridLists;
    private GameObject m_upgradeBtn;
    private GameObject previewRoot;
    private GameObject m_moveBtn;
    /// <summary>
    /// This stays zero until a unit is chosen; the upgrade button checks for a positive value
    /// before upgrading.
    /// </summary>
    private int nowSelectMilId;

    private UILabel _Name;
    private UILabel _description;

    private UpdateNum _life;
    private UpdateNum _attack;
    private UpdateNum _defin;

    private UILabel _lifeNext;
    private UILabel _attackNext;
    private UILabel _definNext;
    private UILabel _Level;

    private UpdateNum _sktStuff;
    private UpdateNum _luoCao;
    private UpdateNum _heCha;

    private UISprite _stuffIcon;
    private UILabel _stuffCount;
    private UILabel _goldCount;


    private UISprite _icon2;

    private GameObject _goto;
    private GameObject spineLuoXuan;
    private GameObject close;
    public UIMilitaryUpgrade()
    {
    }

    public override void InitWindowOnAwake()
    {
        base.InitWindowOnAwake();
        this.InitWindowData();
        windowID = WindowID.WindowID_MilitaryUpgrade;

        this.RegisterReturnLogic(new BoolDelegate(RetrunPreLogic));

        m_allGridLists = new List<GameObject>();
        _UIGrid = GameUtility.FindDeepChild<UIGrid>(gameObject, "Bottom/MilitaryList");
        // The preview prefab is loaded once and parented under this window; it stays hidden until
        // the first selection activates it.
        previewRoot = AssetPrefabFactory.Instance.GetAsset("Military/Prefab/Upgrade");

        previewRoot.transform.parent = this.transform;

        _spineAnim = GameUtility.FindDeepChild<SkeletonAnimation>(previewRoot, "SkeletonAnimation");
        spineLuoXuan = GameUtility.FindDeepChild(previewRoot, "luoxuan01").gameObject ;
        previewRoot.SetActive(false);
        spineLuoXuan.SetActive(false);


        m_upgradeBtn = GameUtility.FindDeepChild(gameObject, "upgradeBtn").gameObject;
        m_moveBtn = GameUtility.FindDeepChild(gameObject, "MoveBtn").gameObject;


        _Name = GameUtility.FindDeepChild<UILabel>(gameObject, "Center/name");
        _Name.text = string.Empty;
        _Level = GameUtility.FindDeepChild<UILabel>(gameObject, "Center/level");
        _Level.text = string.Empty;
        _description = GameUtility.FindDeepChild<UILabel>(gameObject, "Center/description");
        _description.text = string.Empty;

        _life = GameUtility.FindDeepChild<UpdateNum>(gameObject, "Center/life");
        _attack = GameUtility.FindDeepChild<UpdateNum>(gameObject, "Center/attack");
        _defin = GameUtility.FindDeepChild<UpdateNum>(gameObject, "Center/defense");

        _lifeNext = GameUtility.FindDeepChild<UILabel>(gameObject, "Center/right_life/num");
        _lifeNext.text = string.Empty;
        _attackNext = GameUtility.FindDeepChild<UILabel>(gameObject, "Center/right_attack/num");
        _attackNext.text = string.Empty;
        _definNext = GameUtility.FindDeepChild<UILabel>(gameObject, "Center/right_defense/num");
        _definNext.text = string.Empty;

        _sktStuff = GameUtility.FindDeepChild<UpdateNum>(gameObject, "Top/Stuff1");
        _luoCao = GameUtility.FindDeepChild<UpdateNum>(gameObject, "Top/Stuff2");
        _heCha = GameUtility.FindDeepChild<UpdateNum>(gameObject, "Top/Stuff3");

        _stuffIcon = GameUtility.FindDeepChild<UISprite>(gameObject, "Center/stuffIcon");
        _stuffCount = GameUtility.FindDeepChild<UILabel>(gameObject, "Center/stuffIcon/stuffCount");
        _goldCount = GameUtility.FindDeepChild<UILabel>(gameObject, "Center/goldIcon/goldCount");

        _goto = GameUtility.FindDeepChild(gameObject, "Center/goto").gameObject;

        _icon2 = GameUtility.FindDeepChild<UISprite>(gameObject, "Center/icon");

        close = GameUtility.FindDeepChild(gameObject, "Center/close").gameObject;

        // Builds eight items for ids 10010001 to 10010008. Each is initialised from its unit's
        // level-1 row and wired so that a click calls BtnClick with its id. BtnClick uses the same
        // range to index MilitaryAnim.
        for (int i = 10010001; i <= 10010008;++i )
        {
            GameObject item = NGUITools.AddChild(_UIGrid.gameObject, GridItem);
            item.SetActive(true);

            UpgradeItem Item = item.GetComponent<UpgradeItem>();
            var data = CsvDoubleKeyManager.Instance.GetData<TemplateMilitary>(i, 1);
            Item.Init(i, 0, data.Icon, false, data.unlockNeedLv,data.stuffId);
            UIBtnListener btnListener = UIBtnListener.Get(item);
            btnListener.SetClickListener(BtnClick, i);
            m_allGridLists.Add(item);
        }

        _UIGrid.Reposition();

        UIEventListener.Get(m_upgradeBtn).onClick = (lhs) =>
        {

            if (nowSelectMilId > 0)
            {
                UpgradeMilitary();
            }
            else
            {
                UIManager.GetInstance().ShowMessageBox("请先选择要升级的小兵", "确定", (a) =>
                {
                    UIManager.GetInstance().CloseMessageBox();
                });
            }

        };


        UIEventListener.Get(m_moveBtn).onClick = (lhs) =>
        {
            _spineAnim.AnimationName = "move";
        };

        UIEventListener.Get(_goto).onClick = (a) =>
        {
            UIManager.GetInstance().ShowWindow(WindowID.WindowID_Activity);
        };

        UIEventListener.Get(close).onClick = (lhs) =>
        {
            RetrunPreLogic();
        };



    }

    /// <summary>
    /// 初始化窗口数据
    /// </summary>
    public override void InitWindowData()
    {
        base.InitWindowData();
        windowData.windowShowMode = UIWindowShowMode.HideOther;
        windowData.windowType = UIWindowType.Normal;
        windowData.windowColliderMode = UIWindowColliderMode.None;
    }


    /// <summary>
    /// Click handler for a grid item. It clears every item's highlight before marking the clicked
    /// one, so exactly one stays selected. UpdateMilitaryInfo returns the stored level, and that
    /// level picks the row whose material icon is shown.
    /// </summary>
    public void BtnClick(GameObject go, int MilitaryId)
    {

        m_allGridLists.ApplyAllItem((a) => { a.GetComponent<UpgradeItem>().Selected(false); });
        go.GetComponent<UpgradeItem>().Selected(true);
        nowSelectMilId = MilitaryId;
        NotifyManager.RaiseEvent(EventTypes.MilitaryUpgrade, nowSelectMilId);
        int MilitaryLv = UpdateMilitaryInfo();

        var data = CsvDoubleKeyManager.Instance.GetData<TemplateMilitary>(nowSelectMilId, MilitaryLv);
        _icon2.spriteName = StuffExchange.Instance().get(data.stuffId - 50001, "attackIcon");

        previewRoot.SetActive(true);
        // MilitaryAnim is indexed by the id's offset from the first unit, so id 10010003 takes
        // entry 2.
        _spineAnim.skeletonDataAsset = UIManager.GetInstance().MilitaryAnim[MilitaryId - 10010001];
        _spineAnim.AnimationName = "attack";
        _spineAnim.loop = true;
        // Reset is called after swapping the data asset so that the preview is rebuilt with the
        // new skeleton and looping attack animation.
        _spineAnim.Reset();

    }

    /// <summary>
    /// The stored level is the current one, and the row for level + 1 supplies the material id and
    /// count, the currency cost and the diamond price. If both costs are covered they are
    /// subtracted at once. Otherwise each shortfall is collected as an amount and an icon for the
    /// exchange popup.
    /// </summary>
    public void UpgradeMilitary()
    {
        int maxLv = CsvDoubleKeyManager.Instance.GetDataByType<TemplateMilitary>(nowSelectMilId).Count;
        //已达最大等级，不进行升级处理
        int nextLv = 0;
        nextLv = PlayerPrefs.GetInt(nowSelectMilId + "level", 1);
        // The level count is the number of rows for this unit; at or above it, the upgrade stops
        // with a message.
        if (nextLv >= maxLv)
        {
            UIManager.GetInstance().ShowMessageBox("已经达到最高等级", "取消", delegate(GameObject btn)
            {
                UIManager.GetInstance().CloseMessageBox();
            });
            return;
        }

        var data = CsvDoubleKeyManager.Instance.GetData<TemplateMilitary>(nowSelectMilId, nextLv + 1);

        int _stuffItemId = data.stuffId;
        int nowCount = PlayerPrefs.GetInt(_stuffItemId.ToString(), 0);
        int _countNeed = data.stuffNum;
        float DiamondNeed = 0;

        List<int> stuffArray = new List<int>();
        List<string> IconArray = new List<string>();

        // ratio is the sum of the shares missing of the unit material and of the currency.
        float ratio = 0;
        // A shortfall is the only thing that adds an entry, so stuffArray holds zero, one or two
        // amounts, material before currency, and InitInfo lays them out by count.
        if (nowCount < _countNeed)
        {
            int different = _countNeed - nowCount;
            ratio = (float)different  / _countNeed;
            stuffArray.Add(different);
            IconArray.Add(ConstantFun.GetItemIcon(_stuffItemId));
        }
        int _luocao = PlayerPrefs.GetInt(((int)PlayerPrefsKeys.MONEY_KEY).ToString(), 0 );
        int _needLuoCaoCount = data.luoCaoCnt;
        if (_luocao < _needLuoCaoCount)
        {
            int differntLuoCao = _needLuoCaoCount - _luocao;
            // Adds to the material share, so the price covers both shortfalls.
            ratio += (float)differntLuoCao/ _needLuoCaoCount ;
            stuffArray.Add(differntLuoCao);
            IconArray.Add(ConstantFun.GetItemIcon((int)PlayerPrefsKeys.MONEY_KEY));
        }

        // Worked example: a price of 10, needing 8 material with 6 held and 100 currency with 50
        // held, gives ratio 0.25 + 0.5 = 0.75. Then 7.5 + 0.5 = 8.0 and the cast yields 8. Adding
        // 0.5 before truncating rounds half up, and any positive ratio costs at least 1 diamond.
        if (ratio > 0)
        {
            DiamondNeed = data.diamondPrice * ratio;
            DiamondNeed = DiamondNeed + 0.5f;
            if (DiamondNeed < 1)
            {
                DiamondNeed = 1;
            }
            UIManager.GetInstance().ShowDiamondExchange((int)DiamondNeed, stuffArray.ToArray(), IconArray.ToArray(), delegate(GameObject go)
            {
                // Diamonds are read from the PlayerPrefs key "50000", defaulting to 0, and the
                // same number is passed to the shop window as its parameter.
                int playerDiamond = 50000;
                int nowPlayerDiamond = PlayerPrefs.GetInt(playerDiamond.ToString());
                // The popup is hidden before either branch, so a diamond shortage opens the shop
                // and leaves the unit unchanged.
                UIManager.GetInstance().HideWindow(WindowID.WindowID_DiamondExchange);
                if ((int)DiamondNeed > nowPlayerDiamond)
                {
                    ShowWindowData showData = new ShowWindowData();
                    showData.parameters =  playerDiamond;
                    UIManager.GetInstance().ShowWindow(WindowID.WindowID_Shop, showData);
                    return;
                }
                else
                {
                    nowPlayerDiamond -= (int)DiamondNeed;
                    // 扣钻石
                    PlayerPrefs.SetInt(playerDiamond.ToString(), nowPlayerDiamond);
                    //更新UI显示
                    UITopbar topbar = (UITopbar)UIManager.GetInstance().GetGameWindow(WindowID.WindowID_TopBar);
                    if (topbar)
                    {
                        topbar.SetDiamondCount(nowPlayerDiamond);
                    }
                    // 减材料
                    int dirt = nowCount - _countNeed;
                    if (dirt < 0)
                    {
                        dirt = 0;
                    }

                    PlayerPrefs.SetInt(_stuffItemId.ToString(), dirt);
                    // 减萝卜
                    dirt = _luocao - _needLuoCaoCount;
                    if (dirt < 0)
                    {
                        dirt = 0;
                    }

                    PlayerPrefs.SetInt(((int)PlayerPrefsKeys.MONEY_KEY).ToString(), dirt);
                    // The gold event goes out before UpgradeSucceed. After this point dirt still
                    // holds the clamped currency remainder, which the diamond event reports.
                    NotifyManager.RaiseEvent(EventTypes.GoldUpdate);
                    //升级
                    UpgradeSucceed();
                    // 钻石消耗
                    NotifyManager.RaiseEvent(EventTypes.DiamondChange, (int)DiamondNeed, false, _stuffItemId, dirt);
                }
            });
        }
        else
        {
            // With no shortfall, the costs are subtracted directly with the same zero clamp, and
            // the upgrade applies without spending diamonds.
            int dirt = nowCount - _countNeed;
            if (dirt < 0)
            {
                dirt = 0;
            }

            PlayerPrefs.SetInt(_stuffItemId.ToString(), dirt);

            dirt = _luocao - _needLuoCaoCount;
            if (dirt < 0)
            {
                dirt = 0;
            }

            PlayerPrefs.SetInt(((int)PlayerPrefsKeys.MONEY_KEY).ToString(), dirt);

            NotifyManager.RaiseEvent(EventTypes.GoldUpdate);
            UpgradeSucceed();
        }
    }

    /// <summary>
    /// 加载完成
    /// </summary>
    public override void ShowWindow(object Data = null)
    {
        // Each show puts the preview and the spiral effect's direct children on the Military layer
        // and hides the effect before selecting.
        base.ShowWindow(Data);

        _spineAnim.gameObject.layer = LayerMask.NameToLayer(Layers.Military.ToString());
        foreach (Transform trans in spineLuoXuan.transform)
        {
            trans.gameObject.layer = LayerMask.NameToLayer(Layers.Military.ToString());
        }

        spineLuoXuan.SetActive(false);

        if (Data != null)
        {
            // When given, Data is a unit id; if no grid item has that id, nothing is selected.
            // Without data, the first item is selected.
            BtnClick((int)Data);
        }
        else
        {
            BtnClick(m_allGridLists[0], m_allGridLists[0].GetComponent<UpgradeItem>().GetId());
        }
        // 油条加载数量
        UpdateAllStuffCount();
    }

    /// <summary>
    /// Every frame: if any child under the PopUp root is active, the preview moves to the UI layer,
    /// otherwise back to the Military layer. Only the preview object is moved, and its layer is
    /// written only when it differs.
    /// </summary>
    public void Update()
    {
        Transform targetRoot = UIManager.GetInstance().GetTargetRoot(UIWindowType.PopUp);
        bool Show = true;
        for (int i = 0, icount = targetRoot.childCount; i < icount; ++i)
        {
            Transform child = targetRoot.GetChild(i);
            if (child.gameObject.activeSelf)
            {
                Show = false;
                break;
            }
        }

        if (Show)
        {
            if (_spineAnim.gameObject.layer != LayerMask.NameToLayer(Layers.Military.ToString()))
            {
                _spineAnim.gameObject.layer = LayerMask.NameToLayer(Layers.Military.ToString());
            }
        }
        else
        {
            if (_spineAnim.gameObject.layer != LayerMask.NameToLayer(Layers.UI.ToString()))
            {
                _spineAnim.gameObject.layer = LayerMask.NameToLayer(Layers.UI.ToString());
            }
        }
    }

    /// <summary>
    /// Fills the info panel for nowSelectMilId at its stored level and returns that level. The
    /// upgrade button shows only below the top level and once GetNormalAcLevel() + 1 reaches
    /// unlockNeedLv. For example, a result of 4 with unlockNeedLv 5 gives 5 &lt; 5 false, so the
    /// button shows.
    /// </summary>
    private int UpdateMilitaryInfo()
    {
        // 判断等级上限
        int maxLv = CsvDoubleKeyManager.Instance.GetDataByType<TemplateMilitary>(nowSelectMilId).Count;
        int nowLevel = PlayerPrefs.GetInt(nowSelectMilId + "level", 1);
        var data = CsvDoubleKeyManager.Instance.GetData<TemplateMilitary>(nowSelectMilId, nowLevel);

        var unlockLevel = data.unlockNeedLv;
        
        m_upgradeBtn.SetActive((nowLevel < maxLv) && !(LevelManager.Instance.GetNormalAcLevel() + 1 < unlockLevel ));
        _Level.text = "lv-" + nowLevel;

        // 属性暂时更新
        _Name.text = data.MilitaryName;
        _description.text = data.description;
        _life.SetCount(data.health);
        _attack.SetCount(data.attack);
        _defin.SetCount(data.defence);

        if (nowLevel < maxLv)
        {
            // Gains are next-level stats minus current ones, so health 120 against 100 shows
            // "+20"; the cost fields also come from the next row.
            var dataNext = CsvDoubleKeyManager.Instance.GetData<TemplateMilitary>(nowSelectMilId, nowLevel + 1);
            var offset = dataNext.health - data.health;
            _lifeNext.text = "+" + offset;
            offset = dataNext.attack - data.attack;
            _attackNext.text = "+" + offset;
            offset = dataNext.defence - data.defence;
            _definNext.text = "+" + offset;
            _stuffIcon.spriteName = StuffExchange.Instance().get(dataNext.stuffId - 50001, "icon");
            _stuffCount.text = dataNext.stuffNum.ToString();
            _goldCount.text = dataNext.luoCaoCnt.ToString();
        }
        else
        {
            // At the top level the gain and cost texts are blanked, but the material icon keeps
            // its last sprite.
            _lifeNext.text = string.Empty;
            _attackNext.text = string.Empty;
            _definNext.text = string.Empty;
            _stuffCount.text = string.Empty;
            _goldCount.text = string.Empty;
        }

        return nowLevel;
    }

    public void UpdateAllStuffCount()
    {
        // Each top counter reads a PlayerPrefs key made from an enum value's number, defaulting to
        // 0; then every grid item re-evaluates its icon state.
        _sktStuff.SetCount(PlayerPrefs.GetInt(((int)PlayerPrefsKeys.WATER_BOX).ToString(), 0));

        _luoCao.SetCount(PlayerPrefs.GetInt(((int)PlayerPrefsKeys.SHIELD).ToString(), 0));

        _heCha.SetCount(PlayerPrefs.GetInt(((int)PlayerPrefsKeys.STRONG_MEDICINE).ToString(), 0));

        m_allGridLists.ApplyAllItem((a) => { a.GetComponent<UpgradeItem>().UpdateIcon(); });
    }

    /// <summary>
    /// Plays the sound, switches the preview to "win" and writes level + 1 under the unit's key. It
    /// then redraws the panel and every grid item before announcing the upgrade with the id.
    /// </summary>
    private void UpgradeSucceed()
    {
        ManagerSound.Instance.PlaySound(UISound.UI_Military_Upgrade);

        int id = nowSelectMilId;
        int nowLevel = PlayerPrefs.GetInt(id + "level", 1);
        _spineAnim.AnimationName = "win";
        ++nowLevel;
        PlayerPrefs.SetInt(id + "level", nowLevel);
        UpdateMilitaryInfo();
        // Turning the spiral off before turning it on makes it re-enable even when it is still
        // active from an earlier upgrade.
        spineLuoXuan.SetActive(false);
        spineLuoXuan.SetActive(true);

        m_allGridLists.ApplyAllItem((a) => { a.GetComponent<UpgradeItem>().UpdateIcon(); });
        NotifyManager.RaiseEvent(EventTypes.MilitaryUpgradeSucceed, id);

    }

    //自定义返回逻辑
    private bool RetrunPreLogic()
    {
        // This is the return logic registered in InitWindowOnAwake and is also used by the close
        // button: it hides the guidance window, shows the level window and always returns true.
        UIManager.GetInstance().HideWindow(WindowID.WindowID_Guidance10);
        // 设置主场景界面
        UIManager.GetInstance().ShowWindow(WindowID.WindowID_Level);
        return true;
    }

    /// <summary>
    /// Selects by id alone: it scans the grid for the first item with that id and hands it to the
    /// two-argument handler.
    /// </summary>
    public void BtnClick(int id)
    {
        foreach (var item in m_allGridLists)
        {
            if (item.GetComponent<UpgradeItem>().GetId() == id)
            {
                BtnClick(item, id);
                break;
            }
        }
    }
}

/*
 * Owns every window. GetInstance creates the manager on a persistent object on first use, and
 * Awake builds the Normal, Fixed and PopUp roots plus a cache pool. ShowWindow loads a prefab on
 * first request through LoadWindow, applies the window's show mode, moves it to the top of the
 * shown list and passes it the parameters. HideWindow takes a window off that list. allWindows
 * holds every loaded window and shownWindows the shown ones in order; return handling, message
 * boxes and scene changes all work through these two collections.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 窗口管理器：第一次显示某个窗口时从 Resources 载入 "UserInterface/Prefab/窗口类名"，挂上窗口类，
/// 放到它类型对应的根节点下（Normal / Fixed / PopUp）。显示时把 ShowWindowData.parameters 交给窗口。
/// </summary>
public class UIManager : MonoBehaviour
{
    /// <summary>
    /// Only GetInstance assigns this; Awake does not.
    /// </summary>
    private static UIManager instance;

    /// <summary>
    /// 窗口ID → 窗口类；预制体名就是类名
    /// </summary>
    private static readonly Dictionary<WindowID, Type> windowClasses = new Dictionary<WindowID, Type>
    {
        { WindowID.WindowID_Level, typeof(UILevelWindow) },
        { WindowID.WindowID_TopBar, typeof(UITopbar) },
        { WindowID.WindowID_Game, typeof(UIGame) },
        { WindowID.WindowID_Pause, typeof(UIPause) },
        { WindowID.WindowID_Result, typeof(UIResult) },
        { WindowID.WindowID_Unlock, typeof(UIUnlock) },
        { WindowID.WindowID_Strategy, typeof(UIStrategy) },
        { WindowID.WindowID_Preview, typeof(UIPreview) },
        { WindowID.WindowID_PreviewEnd, typeof(UIPreviewEnd) },
        { WindowID.WindowID_Shop, typeof(UIShop) },
        { WindowID.WindowID_MoneyExchange, typeof(UIMoneyExchange) },
        { WindowID.WindowID_StaminaExchange, typeof(UIExchangeStamina) },
        { WindowID.WindowID_DiamondExchange, typeof(UIDiamondExchange) },
        { WindowID.WindowID_MilitaryUpgrade, typeof(UIMilitaryUpgrade) },
        { WindowID.WindowID_Study, typeof(UIStudy) },
        { WindowID.WindowID_LevelLock, typeof(UILevelLock) },
        { WindowID.WindowID_Lottery, typeof(UILottery) },
        { WindowID.WindowID_UIShowPrizes, typeof(UIShowPrizes) },
        { WindowID.WindowID_UIAchievements, typeof(UIAchievements) },
        { WindowID.WindowID_UIBomb, typeof(UIBombPanel) },
        { WindowID.WindowID_UIGift, typeof(UIGiftPanel) },
        { WindowID.WindowID_VipPanel, typeof(UIVipPanel) },
        { WindowID.WindowID_Set, typeof(UISet) },
        { WindowID.WindowID_About, typeof(UIAbout) },
        { WindowID.WindowID_Service, typeof(UIService) },
        { WindowID.WindowID_Activity, typeof(UIActivity) },
        { WindowID.WindowID_FirstRecharge, typeof(UIFirstRecharge) },
        { WindowID.WindowID_Guidance15, typeof(UIManhua2) },
        { WindowID.WindowID_Talk, typeof(UITalk) },
        { WindowID.WindowID_MessageBox, typeof(UIMessageBox) },
        { WindowID.WindowID_ErrorMessage, typeof(UIErrorMessage) },
        { WindowID.WindowID_GameOver, typeof(UIGameOver) },
    };

    /// <summary>
    /// 回收的预制体实例放在这里
    /// </summary>
    public Transform prefabCachePool;
    /// <summary>
    /// Awake fills this with eight placeholder assets. MilitaryAnim is the same array, not a copy,
    /// so a change made through either field shows in both.
    /// </summary>
    public SkeletonDataAsset[] attackerSkeData;
    public SkeletonDataAsset[] MilitaryAnim;

    private Transform normalRoot;
    private Transform fixedRoot;
    private Transform popUpRoot;
    // 载入过的窗口（显示或隐藏）
    private Dictionary<WindowID, UIBaseWindow> allWindows = new Dictionary<WindowID, UIBaseWindow>();
    // 正在显示的窗口，按显示顺序，最后一个在最上面
    private List<WindowID> shownWindows = new List<WindowID>();

    public static UIManager GetInstance()
    {
        if (instance == null)
        {
            GameObject go = new GameObject("UIManager");
            // DontDestroyOnLoad keeps the manager, its roots and all loaded windows across scene
            // loads; SceneChangeBegin only hides windows.
            DontDestroyOnLoad(go);
            instance = go.AddComponent<UIManager>();
        }
        return instance;
    }

    void Awake()
    {
        // Awake runs during the AddComponent call in GetInstance, so these roots exist before
        // GetInstance returns.
        Transform uiRoot = NewChild(transform, "UIRoot");
        normalRoot = NewChild(uiRoot, "NormalRoot");
        fixedRoot = NewChild(uiRoot, "FixedRoot");
        popUpRoot = NewChild(uiRoot, "PopUpRoot");
        prefabCachePool = NewChild(transform, "PrefabCachePool");

        // 兵种骨骼数据：10010001..10010008，没有美术资源，用空白的
        attackerSkeData = new SkeletonDataAsset[8];
        for (int i = 0; i < attackerSkeData.Length; i++)
        {
            attackerSkeData[i] = new SkeletonDataAsset();
            attackerSkeData[i].name = (10010001 + i).ToString();
        }
        MilitaryAnim = attackerSkeData;
    }

    Transform NewChild(Transform parent, string name)
    {
        Transform child = new GameObject(name).transform;
        child.parent = parent;
        return child;
    }

    /// <summary>
    /// 有弹出窗口（包括消息框）显示时为 true，这时战场不响应点击
    /// </summary>
    public bool IsPopUpShown
    {
        get
        {
            foreach (WindowID id in shownWindows)
            {
                if (allWindows[id].windowData.windowType == UIWindowType.PopUp)
                {
                    return true;
                }
            }
            return false;
        }
    }

    /// <summary>
    /// 显示窗口并返回它。HideOther 的窗口先隐藏同类型的其它窗口（Normal 隐藏 Normal，PopUp 隐藏 PopUp），
    /// 所以弹出的结算界面下面的战斗界面还在。
    /// </summary>
    public UIBaseWindow ShowWindow(WindowID id, ShowWindowData showData = null)
    {
        UIBaseWindow window = GetGameWindow(id);
        if (window == null)
        {
            window = LoadWindow(id);
        }
        // The show mode and type come from the window's own windowData, as set by its
        // InitWindowData.
        if (window.windowData.windowShowMode == UIWindowShowMode.HideOther)
        {
            // ToArray copies the list because HideWindow removes entries from shownWindows during
            // the loop.
            foreach (WindowID other in shownWindows.ToArray())
            {
                if (other != id && allWindows[other].windowData.windowType == window.windowData.windowType)
                {
                    HideWindow(other);
                }
            }
        }
        // Remove then Add moves an already shown window to the end, so showing it again brings it
        // to the top without a duplicate entry.
        shownWindows.Remove(id);
        shownWindows.Add(id);
        // The window's ShowWindow runs even if it was already shown, re-running its show logic;
        // the error message, for example, restarts its timer.
        window.ShowWindow(showData == null ? null : showData.parameters);
        return window;
    }

    public UIBaseWindow LoadWindow(WindowID id)
    {
        Type type = windowClasses[id];
        // The prefab must exist at UserInterface/Prefab/ plus the class name. It is first added
        // under normalRoot and moved to its own root only once its type is known.
        GameObject go = NGUITools.AddChild(normalRoot.gameObject, Resources.Load<GameObject>("UserInterface/Prefab/" + type.Name));
        go.name = type.Name;
        // 加组件时 Awake 运行 InitWindowOnAwake，之后才知道窗口类型（预制体上已接了调用的窗口类不再加第二个）
        UIBaseWindow window = (UIBaseWindow)go.GetComponent(type);
        go.transform.parent = GetTargetRoot(window.windowData.windowType);
        // Assigning by index replaces any existing entry. Loading an already loaded ID again makes
        // a second instance, and only the new one is kept here.
        allWindows[id] = window;
        return window;
    }

    /// <summary>
    /// 隐藏正在显示的窗口；没有显示的窗口不做任何事
    /// </summary>
    public void HideWindow(WindowID id, Action onComplete = null)
    {
        if (!shownWindows.Remove(id))
        {
            return;
        }
        allWindows[id].HideWindow(onComplete);
    }

    /// <summary>
    /// 从最上面的窗口开始，执行第一个处理了返回的窗口的返回逻辑
    /// </summary>
    public void ReturnWindow()
    {
        // Works on a copy so a window's return logic can show or hide windows without disturbing
        // the loop.
        List<WindowID> shown = new List<WindowID>(shownWindows);
        for (int i = shown.Count - 1; i >= 0; i--)
        {
            // Windows are asked from the last shown down. With [Level, TopBar, Shop] shown, Shop
            // is asked first; if it returns true, the others are not asked.
            if (allWindows[shown[i]].ExecuteReturnLogic())
            {
                return;
            }
        }
    }

    /// <summary>
    /// 载入过的窗口，不管是否显示；没载入过返回 null
    /// </summary>
    public UIBaseWindow GetGameWindow(WindowID id)
    {
        UIBaseWindow window;
        allWindows.TryGetValue(id, out window);
        return window;
    }

    public Transform GetTargetRoot(UIWindowType type)
    {
        switch (type)
        {
            case UIWindowType.Fixed:
                return fixedRoot;
            case UIWindowType.PopUp:
                return popUpRoot;
            default:
                return normalRoot;
        }
    }

    /// <summary>
    /// 消息框：只给左边按钮时只显示一个按钮。按钮回调由调用者关闭消息框。
    /// </summary>
    public void ShowMessageBox(string text, string leftText, UIEventListener.VoidDelegate leftCallBack,
        string rightText = null, UIEventListener.VoidDelegate rightCallBack = null, string title = null)
    {
        // The message box is a DoNothing PopUp, so showing it leaves every other window shown.
        UIMessageBox box = (UIMessageBox)ShowWindow(WindowID.WindowID_MessageBox);
        // SetInfo runs after ShowWindow, so the box's show logic gets no parameters; the texts and
        // callbacks come from this call.
        box.SetInfo(title, text, leftText, leftCallBack, rightText, rightCallBack);
    }

    public void CloseMessageBox(Action onComplete = null)
    {
        HideWindow(WindowID.WindowID_MessageBox, onComplete);
    }

    public void ShowErrorMessage(string text)
    {
        ShowWindow(WindowID.WindowID_ErrorMessage, new ShowWindowData { parameters = text });
    }

    public void ShowStaminaExchange(int count, int diamond, string iconName, UIEventListener.VoidDelegate callBack)
    {
        // InitInfo and SetBtnCallBack run after the window is shown, as with the message box.
        UIExchangeStamina window = (UIExchangeStamina)ShowWindow(WindowID.WindowID_StaminaExchange);
        window.InitInfo(count, diamond, iconName);
        window.SetBtnCallBack(callBack);
    }

    public void ShowDiamondExchange(int diamondNeed, int[] stuffNeed, string[] iconNames, UIEventListener.VoidDelegate callBack)
    {
        UIDiamondExchange window = (UIDiamondExchange)ShowWindow(WindowID.WindowID_DiamondExchange);
        window.InitInfo(diamondNeed, stuffNeed, iconNames);
        window.SetBtnCallBack(callBack);
    }

    /// <summary>
    /// 换场景开始：隐藏所有显示的窗口
    /// </summary>
    public void SceneChangeBegin()
    {
        // A copy again, since HideWindow removes each ID from shownWindows.
        foreach (WindowID id in shownWindows.ToArray())
        {
            HideWindow(id);
        }
    }

    /// <summary>
    /// 换场景结束：回到地图时显示关卡地图和顶部条，"MilitaryUpgrade"/"MilitaryUpgrade2" 再打开兵种升级
    /// </summary>
    public void SceneChangeFinish(SceneNames preScene, string param)
    {
        // Any other param, including null, shows nothing; preScene is not used.
        switch (param)
        {
            case "Level":
                LoadFinish();
                break;
            case "MilitaryUpgrade":
            case "MilitaryUpgrade2":
                LoadFinish();
                // Shown after the level map, so it ends up last in shownWindows.
                ShowWindow(WindowID.WindowID_MilitaryUpgrade);
                break;
        }
    }

    /// <summary>
    /// 配置读完：显示关卡地图和顶部条
    /// </summary>
    public void LoadFinish()
    {
        // Order matters: the level map is HideOther, so it hides any other shown Normal window
        // before the top bar is added.
        ShowWindow(WindowID.WindowID_Level);
        ShowWindow(WindowID.WindowID_TopBar);
    }
}

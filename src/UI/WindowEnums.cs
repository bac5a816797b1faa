/// <summary>
/// 窗口ID，UIManager 的窗口表按它找窗口类
/// </summary>
public enum WindowID
{
    /// <summary>
    /// Each ID maps through UIManager.windowClasses to a window class whose name is also its
    /// prefab's name under UserInterface/Prefab.
    /// </summary>
    WindowID_Level,
    WindowID_TopBar,
    WindowID_Game,
    WindowID_Pause,
    WindowID_Result,
    WindowID_Unlock,
    WindowID_Strategy,
    WindowID_Preview,
    WindowID_PreviewEnd,
    WindowID_Shop,
    WindowID_MoneyExchange,
    WindowID_StaminaExchange,
    WindowID_DiamondExchange,
    WindowID_MilitaryUpgrade,
    WindowID_Study,
    WindowID_LevelLock,
    WindowID_Lottery,
    WindowID_UIShowPrizes,
    WindowID_UIAchievements,
    WindowID_UIBomb,
    WindowID_UIGift,
    WindowID_VipPanel,
    WindowID_Set,
    WindowID_About,
    WindowID_Service,
    WindowID_Activity,
    WindowID_FirstRecharge,
    WindowID_Guidance10,
    WindowID_Guidance15,
    WindowID_Talk,
    WindowID_MessageBox,
    WindowID_ErrorMessage,
    WindowID_GameOver,
}

/// <summary>
/// 窗口类型，决定挂在哪个根节点下
/// </summary>
public enum UIWindowType
{
    /// <summary>
    /// GetTargetRoot puts Fixed and PopUp windows under their own roots and Normal under
    /// NormalRoot; IsPopUpShown looks only for PopUp.
    /// </summary>
    Normal,
    Fixed,
    PopUp,
}

/// <summary>
/// 窗口显示模式
/// </summary>
public enum UIWindowShowMode
{
    /// <summary>
    /// With HideOther, UIManager.ShowWindow first hides the other shown windows of the same type;
    /// DoNothing leaves them shown.
    /// </summary>
    DoNothing,
    HideOther,
}

/// <summary>
/// 窗口碰撞体模式
/// </summary>
public enum UIWindowColliderMode
{
    None,
    Normal,
    WithBg,
}

/*
 * Builds the level map window. On awake it wires the mode switch and the buttons that open other
 * windows through UIManager. Each time it is shown, it sets the map music, adds level tiles until
 * there are max level + 1, and refreshes the achievement red dot. The normal/hard choice is a
 * static flag, so every instance shares it and it lasts while the program runs. SwitchMode changes
 * that flag and reruns the tile update.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 关卡地图：当前模式（普通/困难）每关一个 UIItemLevel，模式切换按钮，成就红点，
/// 以及打开商店、抽奖、成就、研究、兵种升级、VIP、设置、关于、客服、活动的按钮。
/// </summary>
public class UILevelWindow : UIBaseWindow
{
    static bool isGeneral = true;

    UIGrid levelGrid;
    List<UIItemLevel> levelItems = new List<UIItemLevel>();
    GameObject achievementFlag;

    /// <summary>
    /// 是否普通模式（否则困难模式）
    /// </summary>
    public static bool IsGeneral()
    {
        return isGeneral;
    }

    public override void InitWindowOnAwake()
    {
        windowID = WindowID.WindowID_Level;
        base.InitWindowOnAwake();
        InitWindowData();

        levelGrid = GameUtility.FindDeepChild<UIGrid>(gameObject, "LevelGrid");
        achievementFlag = GameUtility.FindDeepChild(gameObject, "Buttons/Achievements/flag").gameObject;

        UIEventListener.Get(AddButton("Mode/General", "普通")).onClick = go => SwitchMode(true);
        UIEventListener.Get(AddButton("Mode/Difficult", "困难")).onClick = go => SwitchMode(false);

        AddWindowButton("Buttons/Shop", "商店", WindowID.WindowID_Shop);
        AddWindowButton("Buttons/Lottery", "抽奖", WindowID.WindowID_Lottery);
        AddWindowButton("Buttons/Achievements", "成就", WindowID.WindowID_UIAchievements);
        AddWindowButton("Buttons/Study", "研究", WindowID.WindowID_Study);
        AddWindowButton("Buttons/MilitaryUpgrade", "兵种升级", WindowID.WindowID_MilitaryUpgrade);
        AddWindowButton("Buttons/Vip", "VIP", WindowID.WindowID_VipPanel);
        AddWindowButton("Buttons/Set", "设置", WindowID.WindowID_Set);
        AddWindowButton("Buttons/About", "关于", WindowID.WindowID_About);
        AddWindowButton("Buttons/Service", "客服", WindowID.WindowID_Service);
        AddWindowButton("Buttons/Activity", "活动", WindowID.WindowID_Activity);
    }

    GameObject AddButton(string path, string text)
    {
        GameObject btn = GameUtility.FindDeepChild(gameObject, path).gameObject;
        GameUtility.FindDeepChild<UILabel>(btn, "Label").text = text;
        return btn;
    }

    void AddWindowButton(string path, string text, WindowID id)
    {
        // id is a parameter captured by the lambda, so each button keeps its own window ID.
        UIEventListener.Get(AddButton(path, text)).onClick = go => UIManager.GetInstance().ShowWindow(id);
    }

    public override void InitWindowData()
    {
        base.InitWindowData();
        windowData.windowType = UIWindowType.Normal;
        windowData.windowShowMode = UIWindowShowMode.HideOther;
        windowData.windowColliderMode = UIWindowColliderMode.None;
    }

    public override void ShowWindow(object data = null)
    {
        base.ShowWindow(data);
        ManagerSound.Instance.SetBackgroundMusic("Sound/music/map");
        UpdateLevelItems();
        UpdateAchievementFlag();
    }

    void SwitchMode(bool general)
    {
        isGeneral = general;
        UpdateLevelItems();
    }

    /// <summary>
    /// 每关一个格子，格子的 mLevelIndex 决定它的显示
    /// </summary>
    void UpdateLevelItems()
    {
        // GetMaxLevel is treated as a zero-based index: a max level of 4 gives 5 tiles.
        int count = LevelManager.Instance.GetMaxLevel() + 1;
        GameObject itemPrefab = Resources.Load<GameObject>("UserInterface/Prefab/UIItemLevel");
        // Tiles are only added here, never removed. If the max level falls, the extra tiles stay
        // and keep their indices.
        while (levelItems.Count < count)
        {
            GameObject tile = NGUITools.AddChild(levelGrid.gameObject, itemPrefab);
            // Names are one-based: the first tile is Level1 while its mLevelIndex is 0.
            tile.name = "Level" + (levelItems.Count + 1);
            UIItemLevel item = tile.GetComponent<UIItemLevel>();
            // item is declared inside the loop, so each click handler calls its own tile's item.
            UIEventListener.Get(tile).onClick = go => item.OnLevelItemClick();
            levelItems.Add(item);
        }
        for (int i = 0; i < levelItems.Count; i++)
        {
            // Every tile is renumbered on each update, including one caused by a mode switch.
            levelItems[i].mLevelIndex = i;
        }
        levelGrid.Reposition();
    }

    /// <summary>
    /// 成就界面里有可领取的成就时显示红点；成就界面没载入过时先载入它（不显示）
    /// </summary>
    public void UpdateAchievementFlag()
    {
        bool canGet = false;
        UIBaseWindow achievements = UIManager.GetInstance().GetGameWindow(WindowID.WindowID_UIAchievements);
        if (achievements == null)
        {
            // LoadWindow puts the window into allWindows without adding it to the shown list and
            // without calling its ShowWindow. It is deactivated at once so it doesn't appear.
            achievements = UIManager.GetInstance().LoadWindow(WindowID.WindowID_UIAchievements);
            NGUITools.SetActive(achievements.gameObject, false);
        }
        // Passing true includes inactive children, which is needed because the window may just
        // have been deactivated.
        foreach (AchvItem item in achievements.GetComponentsInChildren<AchvItem>(true))
        {
            // |= rather than || so UpdateProgressBar runs on every item, even after a claimable
            // one is found.
            canGet |= item.UpdateProgressBar();
        }
        achievementFlag.SetActive(canGet);
    }
}

/*
 * Builds the activity window on wake. Each ActivityConfig row fills the button at Levels/Level<n>,
 * with n counting from 1, setting its label and a click that enters that activity level.
 */
using UnityEngine;

/// <summary>
/// 活动界面：ActivityConfig 的每一行一个关卡按钮（Levels/Level1..），点击进入该活动关卡。
/// </summary>
public class UIActivity : UIBaseWindow
{
    public override void InitWindowOnAwake()
    {
        windowID = WindowID.WindowID_Activity;
        base.InitWindowOnAwake();
        InitWindowData();

        closeButton = GameUtility.FindDeepChild(gameObject, "Close").gameObject;
        var rows = CsvManager.ReadRows("ActivityConfig");
        for (int i = 0; i < rows.Count; i++)
        {
            // These are loop-body locals, so each click lambda captures its own row's values.
            int id = int.Parse(rows[i]["activityId"]);
            int level = int.Parse(rows[i]["activityLevel"]);
            // The prefab needs one button per row, and row 0 uses Level1.
            GameObject btn = GameUtility.FindDeepChild(gameObject, "Levels/Level" + (i + 1)).gameObject;
            GameUtility.FindDeepChild<UILabel>(btn, "Label").text = string.Format("活动{0} 第{1}关 体力{2}", id, level, rows[i]["stamina"]);
            UIEventListener.Get(btn).onClick = go => ManagerActivity.EnterLevel(id, level);
        }
    }

    public override void InitWindowData()
    {
        base.InitWindowData();
        windowData.windowType = UIWindowType.PopUp;
        // Set inside InitWindowOnAwake, before UIBaseWindow's Awake wires the close button.
        windowData.windowShowMode = UIWindowShowMode.DoNothing;
        windowData.windowColliderMode = UIWindowColliderMode.WithBg;
    }
}

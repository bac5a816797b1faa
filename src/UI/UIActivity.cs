using UnityEngine;

/// <summary>
/// 活动界面：只有标题和关闭按钮。
/// </summary>
public class UIActivity : UIBaseWindow
{
    public override void InitWindowOnAwake()
    {
        windowID = WindowID.WindowID_Activity;
        base.InitWindowOnAwake();
        InitWindowData();

        closeButton = GameUtility.FindDeepChild(gameObject, "Close").gameObject;
        GameUtility.FindDeepChild<UILabel>(gameObject, "Title").text = "活动";
    }

    public override void InitWindowData()
    {
        base.InitWindowData();
        windowData.windowType = UIWindowType.PopUp;
        windowData.windowShowMode = UIWindowShowMode.DoNothing;
        windowData.windowColliderMode = UIWindowColliderMode.WithBg;
    }
}

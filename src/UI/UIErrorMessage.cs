/*
 * Shows the one-line message passed as the show data, then asks UIManager to hide the window once
 * showTime seconds of game time have passed.
 */
using UnityEngine;

/// <summary>
/// 错误提示：显示一行文字，过 showTime 秒自己隐藏。不挡战场的点击，所以是 Fixed 窗口。
/// </summary>
public class UIErrorMessage : UIBaseWindow
{
    public float showTime = 1.5f;

    UILabel textLabel;
    float restTime;

    public override void InitWindowOnAwake()
    {
        windowID = WindowID.WindowID_ErrorMessage;
        base.InitWindowOnAwake();
        InitWindowData();

        textLabel = GameUtility.FindDeepChild<UILabel>(gameObject, "Text");
    }

    public override void InitWindowData()
    {
        base.InitWindowData();
        windowData.windowType = UIWindowType.Fixed;
    }

    public override void ShowWindow(object data = null)
    {
        base.ShowWindow(data);
        textLabel.text = (string)data;
        restTime = showTime;
    }

    void Update()
    {
        restTime -= Time.deltaTime;
        // UIManager.HideWindow returns at once for a window that is no longer shown, so calling it
        // again on later frames does nothing.
        if (restTime <= 0)
        {
            UIManager.GetInstance().HideWindow(windowID);
        }
    }
}

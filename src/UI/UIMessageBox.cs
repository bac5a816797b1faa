/*
 * Fills the message-box popup. InitWindowOnAwake finds the title, text and both buttons once.
 * UIManager.ShowMessageBox then shows the box and calls SetInfo to set their texts, visibility and
 * click handlers; nothing here closes the box.
 */
using UnityEngine;

/// <summary>
/// 消息框：标题、内容、一个或两个按钮；按钮回调由调用者传入，回调里自己关闭消息框。
/// </summary>
public class UIMessageBox : UIBaseWindow
{
    UILabel titleLabel;
    UILabel textLabel;
    GameObject leftBtn;
    UILabel leftLabel;
    GameObject rightBtn;
    UILabel rightLabel;

    public override void InitWindowOnAwake()
    {
        windowID = WindowID.WindowID_MessageBox;
        base.InitWindowOnAwake();
        InitWindowData();

        titleLabel = GameUtility.FindDeepChild<UILabel>(gameObject, "Center/Title");
        textLabel = GameUtility.FindDeepChild<UILabel>(gameObject, "Center/Text");
        leftBtn = GameUtility.FindDeepChild(gameObject, "Center/LeftBtn").gameObject;
        leftLabel = GameUtility.FindDeepChild<UILabel>(gameObject, "Center/LeftBtn/Label");
        rightBtn = GameUtility.FindDeepChild(gameObject, "Center/RightBtn").gameObject;
        rightLabel = GameUtility.FindDeepChild<UILabel>(gameObject, "Center/RightBtn/Label");
    }

    public override void InitWindowData()
    {
        base.InitWindowData();
        windowData.windowType = UIWindowType.PopUp;
        windowData.windowShowMode = UIWindowShowMode.DoNothing;
        windowData.windowColliderMode = UIWindowColliderMode.WithBg;
    }

    /// <summary>
    /// 没有右边按钮的文字时只显示左边按钮；没有标题时隐藏标题
    /// </summary>
    public void SetInfo(string title, string text, string leftText, UIEventListener.VoidDelegate leftCallBack,
        string rightText, UIEventListener.VoidDelegate rightCallBack)
    {
        // An empty or null title hides the title. The text is still written, so nothing from an
        // earlier box remains.
        titleLabel.gameObject.SetActive(!string.IsNullOrEmpty(title));
        titleLabel.text = title;
        textLabel.text = text;
        leftLabel.text = leftText;
        // onClick is assigned, not added to, so each call replaces the previous handler; a null
        // callback leaves the button doing nothing.
        UIEventListener.Get(leftBtn).onClick = leftCallBack;
        // Only null hides the right button; an empty string still shows it, with a blank label.
        rightBtn.SetActive(rightText != null);
        rightLabel.text = rightText;
        UIEventListener.Get(rightBtn).onClick = rightCallBack;
    }
}

/*
 * Shows a reward amount and icon in a pop-up. The caller opens the window and then passes text and
 * a sprite name to Init, as UILottery does after a spin. The close button hides this window and
 * the lottery window together.
 */
using UnityEngine;
using Core.MVC;
public class UIShowPrizes : UIBaseWindow
{
    private GameObject closeBtn;
    private UILabel content;
    private UISprite icon;

    public override void InitWindowOnAwake()
    {
        windowID = WindowID.WindowID_UIShowPrizes;
        base.InitWindowOnAwake();
        InitWindowData();
        // 三个控件
        closeBtn = GameUtility.FindDeepChild(gameObject,"Btnclose").gameObject;
        content = GameUtility.FindDeepChild<UILabel>(gameObject, "count");
        icon = GameUtility.FindDeepChild<UISprite>(gameObject, "Icon");

        // 注册回调 

        UIEventListener.Get(closeBtn).onClick = (GameObject go) =>
        {
            UIManager.GetInstance().HideWindow(windowID);
            UIManager.GetInstance().HideWindow(WindowID.WindowID_Lottery);
        };
    }
    public override void InitWindowData()
    {
        base.InitWindowData();
        windowData.windowType = UIWindowType.PopUp;
        windowData.windowShowMode = UIWindowShowMode.DoNothing;
        windowData.windowColliderMode = UIWindowColliderMode.WithBg;
    }
    /// <summary>
    /// Init writes straight into the widgets found on awake, so it must follow InitWindowOnAwake.
    /// </summary>
    public void Init(string count, string iconName)
    {
        content.text = count;
        icon.spriteName = iconName;
    }
}

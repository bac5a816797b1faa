/*
 * A popup that looks up a TemplateTalk row on each ShowWindow and shows its text. Each click
 * follows the next chain by calling ShowWindow again; at the end, it hides itself and shows the
 * game window.
 */
using UnityEngine;

/// <summary>
/// 教学的对话窗口：显示 TemplateTalk 一句的文字，点一下说下一句（next），说完关掉，回到战斗界面（它盖过开场的 UIPreview）。
/// </summary>
public class UITalk : UIBaseWindow
{
    UILabel lblText;
    TemplateTalk talk;

    public override void InitWindowOnAwake()
    {
        windowID = WindowID.WindowID_Talk;
        base.InitWindowOnAwake();
        // Sets the popup type and background collider before the label is found and the click is
        // wired.
        InitWindowData();
        lblText = GameUtility.FindDeepChild<UILabel>(gameObject, "Text");
        UIEventListener.Get(gameObject).onClick = OnTalkClick;
    }

    public override void InitWindowData()
    {
        base.InitWindowData();
        windowData.windowType = UIWindowType.PopUp;
        windowData.windowColliderMode = UIWindowColliderMode.WithBg;
    }

    public override void ShowWindow(object data = null)
    {
        base.ShowWindow(data);
        // data must be the talk id as a string, because any other type throws on the cast.
        talk = CsvManager.Instance.GetData<TemplateTalk>((string)data);
        lblText.text = talk.text;
    }

    void OnTalkClick(GameObject go)
    {
        if (talk.next != string.Empty)
        {
            ShowWindow(talk.next);
            return;
        }
        UIManager.GetInstance().HideWindow(windowID);
        UIManager.GetInstance().ShowWindow(WindowID.WindowID_Game);
    }
}

/*
 * Opens the talk window on UnitStartTalk and passes param[0], the talk id, as the window data;
 * UITalk casts it to string.
 */
using Core.MVC;

/// <summary>
/// UnitStartTalk(对话 id)：打开对话窗口，从这一句说起。
/// </summary>
public class CtrTalk : Controller
{
    private void UnitStartTalkHandle(params object[] param)
    {
        UIManager.GetInstance().ShowWindow(WindowID.WindowID_Talk, new ShowWindowData { parameters = param[0] });
    }

    public override void RegistEventHandle()
    {
        AddEventHandler(EventTypes.UnitStartTalk, UnitStartTalkHandle);
    }
}

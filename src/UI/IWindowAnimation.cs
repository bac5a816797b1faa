/// <summary>
/// 窗口的进入/退出动画
/// </summary>
public interface IWindowAnimation
{
    /// <summary>
    /// Both animations take an NGUI callback named onComplete.
    /// </summary>
    void EnterAnimation(EventDelegate.Callback onComplete);
    void QuitAnimation(EventDelegate.Callback onComplete);
    void ResetAnimation();
}

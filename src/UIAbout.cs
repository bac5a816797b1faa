/*
 * Shows and hides a pop-up window with a TweenScale on its own GameObject. Showing activates the
 * object and plays the tween forward; hiding plays it in reverse, then deactivates the object and
 * runs the caller's callback. isOnAnimation stays true while either tween runs.
 */
using System;
using UnityEngine;

public class UIAbout : UIBaseWindow
{
    public override void InitWindowOnAwake()
    {
        windowID = WindowID.WindowID_About;
        InitWindowData();
        base.InitWindowOnAwake();
        closeButton = GameUtility.FindDeepChild(gameObject, "Close").gameObject;
    }
    public override void InitWindowData()
    {
        base.InitWindowData();
        windowData.windowType = UIWindowType.PopUp;
        windowData.windowShowMode = UIWindowShowMode.DoNothing;
        windowData.windowColliderMode = UIWindowColliderMode.WithBg;
    }
    public override void ShowWindow( object data = null )
    {
        NGUITools.SetActive(gameObject, true);
        isOnAnimation = true;
        EnterAnimation(() => { isOnAnimation = false; });
    }
    public override void HideWindow( Action call )
    {
        isOnAnimation = true;
        QuitAnimation(() =>
        {
            isOnAnimation = false;
            // The object is deactivated only after the reverse tween finishes, so the closing
            // scale is visible.
            NGUITools.SetActive(gameObject, false);
            if (call != null)
            {
                call();
            }
        });
    }
    #region 动画
    TweenScale _TweenC;
    public void EnterAnimation(EventDelegate.Callback call)
    {
        if (_TweenC == null)
        {
            _TweenC = gameObject.GetComponent<TweenScale>();
        }
        _TweenC.PlayForward();
        // EventDelegate.Set replaces earlier onFinished handlers, so only the most recent show or
        // hide callback fires.
        EventDelegate.Set(_TweenC.onFinished, call);
    }

    public void QuitAnimation(EventDelegate.Callback call)
    {
        if (_TweenC == null)
        {
            _TweenC = gameObject.GetComponent<TweenScale>();
        }
        _TweenC.PlayReverse();
        EventDelegate.Set(_TweenC.onFinished, call);
    }

    public void ResetAnimation()
    {
        if (_TweenC != null)
        {
            _TweenC.ResetToBeginning();
        }
    }
    #endregion 动画
}

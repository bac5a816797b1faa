/*
 * Shows a popup whose strategy image is chosen by the parameter passed to ShowWindow. A
 * TweenPosition on the same object slides it in and out, and isOnAnimation stays true while either
 * tween runs.
 */
using UnityEngine;

public class UIStrategy : UIBaseWindow
{
    private TweenPosition m_TweenPosition;
    private UISprite m_Background;
    private UISprite textSprite;
    public override void InitWindowOnAwake()
    {
        base.InitWindowOnAwake();
        windowID = WindowID.WindowID_Strategy;

        InitWindowData();
        closeButton = GameUtility.FindDeepChild(gameObject, "close").gameObject;

        textSprite = GameUtility.FindDeepChild<UISprite>(gameObject, "text");
        m_Background = GameUtility.FindDeepChild<UISprite>(gameObject, "view");
    }

    public override void InitWindowData()
    {
        base.InitWindowData();
        windowData.windowType = UIWindowType.PopUp;
        windowData.windowShowMode = UIWindowShowMode.DoNothing;
        windowData.windowColliderMode = UIWindowColliderMode.WithBg;	
    }

    public override void ShowWindow(object param = null)
    {
        NGUITools.SetActive(gameObject, true);
        isOnAnimation = true;
        // The parameter must be a boxed int. It is shifted by one and zero-padded to two digits,
        // so 0 selects "strategy_01" for the text and "strategy01" for the background.
        int imgId = (int)param + 1;
        textSprite.spriteName = "strategy_" + imgId.ToString("D2");
        // MakePixelPerfect resizes the text sprite to the native size of its new image.
        textSprite.MakePixelPerfect();
        m_Background.spriteName = "strategy" + imgId.ToString("D2");

        EnterAnimation(() => {
            isOnAnimation = false;
        });
    }

    public override void HideWindow(System.Action cbFunc)
    {
        isOnAnimation = true;
        QuitAnimation(() => {
            isOnAnimation = false;
            // The window is deactivated before the caller's callback runs.
            NGUITools.SetActive(gameObject, false);
            if (cbFunc != null)
            {
                cbFunc.Invoke();
            }
        });
    }

    public void EnterAnimation(EventDelegate.Callback cbFunc)
    {
        if (m_TweenPosition == null)
        {
            // Unlike the shop window, the tween is looked up only on this object, not its
            // children, and is cached on first use.
            m_TweenPosition = gameObject.GetComponent<TweenPosition>();
        }
        m_TweenPosition.PlayForward();
        EventDelegate.Set(m_TweenPosition.onFinished, cbFunc);
    }

    public void QuitAnimation(EventDelegate.Callback cbFunc)
    {
        if (m_TweenPosition == null)
        {
            m_TweenPosition = gameObject.GetComponent<TweenPosition>();
        }
        m_TweenPosition.PlayReverse();
        EventDelegate.Set(m_TweenPosition.onFinished, cbFunc);
    }

    public void ResetAnimation()
    {
        if (m_TweenPosition != null)
        {
            m_TweenPosition.ResetToBeginning();
        }
    }
}

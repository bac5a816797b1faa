/*
 * A confirmation pop-up for trading diamonds for stamina; it only displays amounts and forwards
 * the click. The caller fills the labels and icon with InitInfo and supplies the confirm action
 * with SetBtnCallBack. Showing and hiding play the window's TweenScale forward and in reverse, and
 * hiding deactivates the object before running the caller's callback.
 */
using System;
using UnityEngine;

public class UIExchangeStamina : UIBaseWindow,IWindowAnimation {
	private GameObject confirmButton;
    private TweenScale _TweenTS;

	private UILabel diamondContent;
	private UILabel staminaContent;
	private UISprite staminaIcon;

	public override void InitWindowOnAwake()
	{
		base.InitWindowOnAwake();
		InitWindowData();
		windowID = WindowID.WindowID_StaminaExchange;
		closeButton = GameUtility.FindDeepChild(this.gameObject,"Close").gameObject;
		confirmButton = GameUtility.FindDeepChild(this.gameObject,"BtnSure").gameObject;

		// These paths are searched under this window, and the widgets must be found before
		// InitInfo is called.
		diamondContent = GameUtility.FindDeepChild<UILabel>(this.gameObject,"message/diamondCount");
		staminaContent = GameUtility.FindDeepChild<UILabel>(this.gameObject,"message/staminaCount");
		staminaIcon = GameUtility.FindDeepChild<UISprite>(this.gameObject,"message/staminaIcon");
	}
	
	public override void InitWindowData()
	{
		base.InitWindowData();
		windowData.windowType = UIWindowType.PopUp;
		windowData.windowShowMode = UIWindowShowMode.DoNothing;
		windowData.windowColliderMode = UIWindowColliderMode.WithBg;
	}
	
	public void InitInfo( int _staminaCount, int _diamondCount, string iconName )
	{
		diamondContent.text = _diamondCount.ToString();
		staminaContent.text = _staminaCount.ToString();
		staminaIcon.spriteName = iconName;
	}
	
	public void SetBtnCallBack( UIEventListener.VoidDelegate _callBack )
	{
		// Assigning onClick replaces any earlier handler, so only the latest callback runs on
		// confirm.
		UIEventListener.Get(confirmButton).onClick = _callBack;
	}
	
	public override void ShowWindow( object data = null )
	{
		base.ShowWindow( data );
		EnterAnimation(() => { isOnAnimation = false; });
	}
	public override void HideWindow( Action call = null)
	{
		QuitAnimation(()=>{
			// Deactivation waits for the reverse tween so the closing scale is seen.
			NGUITools.SetActive(gameObject, false);
			if (call != null)
			{
				call();
			}
		});
	}

    #region 动画
    public void EnterAnimation(EventDelegate.Callback call)
    {
        if (_TweenTS == null)
        {
            _TweenTS = gameObject.GetComponent<TweenScale>();
        }
        _TweenTS.PlayForward();
        EventDelegate.Set(_TweenTS.onFinished, call);
    }

    public void QuitAnimation(EventDelegate.Callback call)
    {
        if (_TweenTS == null)
        {
            _TweenTS = gameObject.GetComponent<TweenScale>();
        }
        _TweenTS.PlayReverse();
        // Set clears earlier onFinished handlers, so a hide started during the open tween drops
        // the open callback.
        EventDelegate.Set(_TweenTS.onFinished, call);
    }

    public void ResetAnimation()
    {
        if (_TweenTS != null)
        {
            _TweenTS.ResetToBeginning();
        }
    }
    #endregion 动画
}

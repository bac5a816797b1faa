/*
 * Shows a normal window that hides the other windows and fades its background in with an alpha
 * tween. Once the fade finishes, it raises UnitStartTalk with the string "10000".
 */
using UnityEngine;

public class UIPreview : UIBaseWindow, IWindowAnimation {

	TweenAlpha tween;

	GameObject background;

	public UIPreview()
	{
	}
	
	public override void InitWindowOnAwake()
	{
		windowID = WindowID.WindowID_Preview;
		base.InitWindowOnAwake();
		
		InitWindowData();
		// The alpha tween sits on this background child rather than on the window root, so the
		// child must be found here before EnterAnimation runs.
		background = GameUtility.FindDeepChild(gameObject, "background").gameObject;
	}
	
	public override void InitWindowData()
	{
		base.InitWindowData();
		windowData.windowType = UIWindowType.Normal;
		windowData.windowShowMode = UIWindowShowMode.HideOther;
		windowData.windowColliderMode = UIWindowColliderMode.Normal;
	}

	public override void ShowWindow(object data = null)
	{
		base.ShowWindow (data);
		EnterAnimation(delegate{
			// The event fires only when the fade-in completes, not when ShowWindow returns.
			Core.MVC.NotifyManager.RaiseEvent(EventTypes.UnitStartTalk, new object[]{"10000"});
		});
	}

	#region IWindowAnimation implementation
	
	public void EnterAnimation (EventDelegate.Callback cb)
	{
		
		if (null == tween)
		{
			tween = background.GetComponent<TweenAlpha>();
		}
		
		tween.PlayForward();
		EventDelegate.Set(tween.onFinished, cb);
	}
	public void QuitAnimation (EventDelegate.Callback cb)
	{
		if (null == tween)
		{
			tween = background.GetComponent<TweenAlpha>();
		}
		
		tween.PlayReverse();
		EventDelegate.Set(tween.onFinished, cb);
	}
	
	public void ResetAnimation()
	{
		if (null != tween)
		{
			tween.ResetToBeginning();
		}
	}
	#endregion
}

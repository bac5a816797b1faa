/*
 * Runs a plain pop-up that scales in on show and scales out on hide. Its only wired control is the
 * close button found under Center/Close and stored in closeButton. HideWindow waits for the
 * reverse tween to finish before it deactivates the object and calls the optional action. As a
 * result, callers see the window gone only after the animation.
 */
using UnityEngine;
using System;
using Core.MVC;

public class UIService : UIBaseWindow, IWindowAnimation {

	TweenScale tweenscale;

	public UIService()
	{
	}

	public override void InitWindowOnAwake()
	{
		windowID = WindowID.WindowID_Service;
		base.InitWindowOnAwake();

		InitWindowData();

		// Only the close button is looked up; this window wires no other controls.
		closeButton = GameUtility.FindDeepChild(gameObject, "Center/Close").gameObject;
	}

	public override void InitWindowData()
	{
		base.InitWindowData();
		windowData.windowType = UIWindowType.PopUp;
		windowData.windowShowMode = UIWindowShowMode.DoNothing;
		windowData.windowColliderMode = UIWindowColliderMode.WithBg;
	}

	public override void ShowWindow(object data = null)
	{
		base.ShowWindow (data);

		EnterAnimation(delegate{});
	}

	public override void HideWindow(Action action)
	{
		// Deactivation and the caller's action both wait until the reverse scale finishes.
		QuitAnimation (delegate() {
			NGUITools.SetActive(gameObject, false);
			if (action != null) {
				action();
			}
		});
	}

	#region IWindowAnimation implementation
	
	public void EnterAnimation (EventDelegate.Callback cb)
	{
		
		if (null == tweenscale)
		{
			tweenscale = gameObject.GetComponent<TweenScale>();
		}
		
		tweenscale.PlayForward();
		EventDelegate.Set(tweenscale.onFinished, cb);
	}
	public void QuitAnimation (EventDelegate.Callback cb)
	{
		if (null == tweenscale)
		{
			tweenscale = gameObject.GetComponent<TweenScale>();
		}
		
		tweenscale.PlayReverse();
		EventDelegate.Set(tweenscale.onFinished, cb);
	}
	
	public void ResetAnimation()
	{
		if (null != tweenscale)
		{
			tweenscale.ResetToBeginning();
		}
	}
	#endregion
}

/*
 * Runs the settings pop-up with music and sound toggles and a close button. Each toggle flips its
 * PlayerPrefs value between 0 and 1 and then redraws both button sprites from storage. So the
 * sprites follow the stored values after every click and on each show. HideWindow plays the scale
 * tween backwards and deactivates the object and runs the optional action only when the tween
 * finishes.
 */
using UnityEngine;
using System;

public class UISet : UIBaseWindow, IWindowAnimation {

	TweenScale tween;

	UIButton btnMusic;
	UIButton btnSound;

	GameObject btnClose;

	public UISet()
	{
	}
	
	public override void InitWindowOnAwake()
	{
		windowID = WindowID.WindowID_Set;
		base.InitWindowOnAwake();
		
		InitWindowData();
		
		btnMusic = GameUtility.FindDeepChild<UIButton>(gameObject, "Center/BtnMusic");
		btnSound = GameUtility.FindDeepChild<UIButton>(gameObject, "Center/BtnSound");

		btnClose = GameUtility.FindDeepChild(gameObject, "Center/Close").gameObject;
		
		UIEventListener.Get(btnMusic.gameObject).onClick = delegate(GameObject go) {
			// A missing key reads as 1, so the first click on a fresh install stores 0. Any
			// positive value becomes 0, and zero or a negative value becomes 1.
			int state = PlayerPrefs.GetInt ("MusicSet", 1);
			int value = 0;
			if (state > 0)
			{
				value = 0;
			}else{
				value = 1;
			}
			PlayerPrefs.SetInt ("MusicSet", value);
			UpdateSoundBtn();
		};

		UIEventListener.Get(btnSound.gameObject).onClick = delegate(GameObject go) {
			int state = PlayerPrefs.GetInt ("SoundSet", 1);
			int value = 0;
			if (state > 0)
			{
				value = 0;
			}else{
				value = 1;
			}
			PlayerPrefs.SetInt ("SoundSet", value);
			UpdateSoundBtn();
		};

		UIEventListener.Get(btnClose).onClick = delegate(GameObject go) {
			// Closing asks UIManager to hide this window by its ID instead of hiding the object
			// here.
			UIManager.GetInstance().HideWindow(WindowID.WindowID_Set);
		};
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
		// isOnAnimation stays true from show until the enter tween finishes, covering the whole opening
		// animation.
		isOnAnimation = true;
		UpdateSoundBtn();

		EnterAnimation(delegate{
			isOnAnimation = false;
		});
	}

	public override void HideWindow(Action action)
	{
		// isOnAnimation stays set through the reverse tween and is cleared just before the object
		// is deactivated and the action runs.
		isOnAnimation = true;
		QuitAnimation (delegate() {
			isOnAnimation = false;
			NGUITools.SetActive(gameObject, false);
			if (action != null) {
				action();
			}
		});
	}

	/// <summary>
	/// Sprite choice per button: a stored value above zero gives icon_17, otherwise icon_9. The
	/// keys default to 1, the same default the click handlers use.
	/// </summary>
	void UpdateSoundBtn()
	{
		int musicstate = PlayerPrefs.GetInt ("MusicSet", 1);
		if (musicstate > 0)
		{
			btnMusic.normalSprite = "icon_17";
		}else
		{
			btnMusic.normalSprite = "icon_9";
		}
		int soundstate = PlayerPrefs.GetInt ("SoundSet", 1);
		if (soundstate > 0)
		{
			btnSound.normalSprite = "icon_17";
		}else
		{
			btnSound.normalSprite = "icon_9";
		}
	}

	#region IWindowAnimation implementation
	
	public void EnterAnimation (EventDelegate.Callback cb)
	{
		
		if (null == tween)
		{
			// The scale tween is found on the root object on first use and reused for closing and
			// reset.
			tween = gameObject.GetComponent<TweenScale>();
		}
		
		tween.PlayForward();
		EventDelegate.Set(tween.onFinished, cb);
	}
	public void QuitAnimation (EventDelegate.Callback cb)
	{
		if (null == tween)
		{
			tween = gameObject.GetComponent<TweenScale>();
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

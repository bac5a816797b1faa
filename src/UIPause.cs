/*
 * Runs the in-game pause pop-up, with buttons to continue, restart or return to the map, and music
 * and sound toggles stored in PlayerPrefs. InitWindowOnAwake wires every click handler once.
 * ShowWindow records where the window was opened from, refreshes the toggle sprites and the level
 * label, plays a scale tween and notifies the device layer. Restart and return both hide the
 * window, set Time.timeScale back to 1 and clear the pause flag before acting.
 */
using UnityEngine;
using Core.Asset;
using Core.MVC;

public class UIPause : UIBaseWindow, IWindowAnimation {

	TweenScale tweenscale;

	GameObject btnContinue;
	GameObject btnRestart;
	GameObject btnMenu;

	UIButton btnMusic;
	UIButton btnSound;

	UILabel lbLevel;

	int returnType;

	public UIPause()
	{
	}

	public override void InitWindowOnAwake()
	{
		windowID = WindowID.WindowID_Pause;
		base.InitWindowOnAwake();

		InitWindowData();

		btnContinue = GameUtility.FindDeepChild(gameObject, "Center/Continue").gameObject;
		btnRestart = GameUtility.FindDeepChild(gameObject, "Center/Restart").gameObject;
		btnMenu = GameUtility.FindDeepChild(gameObject, "Center/Return").gameObject;

		btnMusic = GameUtility.FindDeepChild<UIButton>(gameObject, "Center/BtnMusic");
		btnSound = GameUtility.FindDeepChild<UIButton>(gameObject, "Center/BtnSound");

		lbLevel = GameUtility.FindDeepChild<UILabel>(gameObject, "Center/Level");

		UIEventListener.Get(btnContinue).onClick = delegate(GameObject obj) {
			// Continue restores whichever state was active before the pause, not a fixed playing
			// state, and then hides the window.
			ManagerGameState.Instance.CurState = ManagerGameState.Instance.preGameState;
			UIManager.GetInstance().HideWindow(WindowID.WindowID_Pause);
		};

		UIEventListener.Get(btnRestart).onClick = delegate(GameObject obj) {
			UIManager.GetInstance().HideWindow(WindowID.WindowID_Pause);
			Time.timeScale = 1;
			ManagerGameState.Instance.IsGamePause = false;
			// Restart goes to whichever manager singleton exists, checking the battlefield first
			// and then the activity; if neither exists, only the unpause steps run.
			if(ManagerBattlefield.Instance){
				ManagerBattlefield.Instance.Restart();
			}else if(ManagerActivity.Instance){
				ManagerActivity.Instance.Restart();
			}
		};

		UIEventListener.Get(btnMenu).onClick = delegate(GameObject obj) {
			UIManager.GetInstance().HideWindow(WindowID.WindowID_Pause);
			Time.timeScale = 1;
			ManagerGameState.Instance.IsGamePause = false;
			// returnType tells the map which screen to return to; each show sets it anew.
			NotifyManager.RaiseEvent(EventTypes.ReturnMap, new object[]{returnType});
		};

		UIEventListener.Get(btnMusic.gameObject).onClick = delegate(GameObject go) {
			// A stored value above zero becomes 0, and anything else becomes 1. A missing key
			// counts as 1, so the first click writes 0.
			int state = PlayerPrefs.GetInt ("MusicSet", 1);
			int value = 0;
			if (state > 0)
			{
				value = 0;
			}else{
				value = 1;
			}
			state = value;
			PlayerPrefs.SetInt ("MusicSet", state);
			// Both sprites are redrawn from PlayerPrefs straight after the write, so the button
			// shows the new value.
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
			state = value;
			PlayerPrefs.SetInt ("SoundSet", state);
			UpdateSoundBtn();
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
		isOnAnimation = true;
		// The data must be a boxed int, because the cast runs on every show. It becomes 1 only
		// when data is 2; any other int leaves 0.
		returnType = 0;
		if((int)data == 2)
		{
			returnType = 1;//从哪打开的界面 回哪去
		}
		UpdateSoundBtn();
		lbLevel.text = string.Format("第{0}关", LevelManager.Instance.curLevel + 1);
		// The level label shows only inside a battlefield; curLevel is zero-based, so level 0
		// shows as 1.
		lbLevel.gameObject.SetActive(ManagerBattlefield.Instance != null);
		EnterAnimation(delegate{
			isOnAnimation = false;
		});

		CallDeviceAPI.GetInStance().UIPause();
	}

	#region IWindowAnimation implementation

	public void EnterAnimation (EventDelegate.Callback cb)
	{

		if (null == tweenscale)
		{
			tweenscale = gameObject.GetComponent<TweenScale>();
		}
		
		// The same scale tween plays forward to open and in reverse in QuitAnimation; the callback
		// is bound after the play call and replaces any earlier one.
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

	/// <summary>
	/// Picks each button's normal sprite from its PlayerPrefs value: above zero gives icon_17, and
	/// zero or less gives icon_9. Both keys default to 1, the same default the click handlers use.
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
}

/*
 * Runs the end-of-battle result pop-up. On show it rewinds and replays a position tween on the
 * Battle child, and feeds the finished-target count from the game window into BattleResult. It
 * also hides the in-game countdown and target panel, and copies that panel into its own layout on
 * a win. The level position, the level mode and the victory model decide whether the next-level
 * and strategy buttons appear. When the slide-in ends, OpenFinish shows the rewards and raises the
 * guidance or gift events.
 */
using UnityEngine;
using System;
using Core.MVC;

public class UIResult : UIBaseWindow , IWindowAnimation{

	TweenPosition tween;
	
	GameObject battle;
	BattleResult battleResult;

	GameObject returnBtn;

	GameObject share;

	GameObject nextLevel;
	GameObject restart;
	Transform targetTran;
	Transform targetParent;
	GameObject guidance;
	GameObject strategy;

	public UIResult()
	{
	}

	public override void InitWindowOnAwake()
	{
		windowID = WindowID.WindowID_Result;
		base.InitWindowOnAwake();

		InitWindowData();

		battle = GameUtility.FindDeepChild(gameObject, "Battle").gameObject;
		battleResult = battle.GetComponent<BattleResult>();
		// BattleResult is initialised here, once, before any ShowWindow call uses it.
		battleResult.InitOnAwake();

		returnBtn = GameUtility.FindDeepChild(gameObject, "Battle/BtnReturn").gameObject;

		share = GameUtility.FindDeepChild(gameObject, "Battle/share").gameObject;
		nextLevel = GameUtility.FindDeepChild(gameObject, "Battle/NextLevel").gameObject;
		restart = GameUtility.FindDeepChild(gameObject, "Battle/Restart").gameObject;
		targetParent = GameUtility.FindDeepChild(gameObject, "Battle/GameTarget");
		guidance = GameUtility.FindDeepChild(gameObject, "Battle/guidance").gameObject;
		strategy = GameUtility.FindDeepChild(gameObject, "Battle/BtnStrategy").gameObject;

		UIEventListener.Get(returnBtn).onClick = delegate(GameObject obj){
			ManagerBattlefield.Instance.ReturnUILevel();
		};

		UIEventListener.Get(nextLevel).onClick = delegate(GameObject obj){
			ManagerBattlefield.Instance.NextLevel();
		};
		
		UIEventListener.Get(restart).onClick = delegate(GameObject obj){
			ManagerBattlefield.Instance.Restart();
		};

		UIEventListener.Get(share).onClick = delegate(GameObject obj){
		};

		UIEventListener.Get(strategy).onClick = delegate(GameObject go) {
			ShowWindowData data = new ShowWindowData();
			// The strategy window is opened with the current level index as its parameter.
			data.parameters = LevelManager.Instance.curLevel;

			UIManager.GetInstance().ShowWindow(WindowID.WindowID_Strategy, data);
		};
	}

	public void ShareInfomation()
	{
	}
	
	public override void InitWindowData()
	{
		base.InitWindowData();
		windowData.windowType = UIWindowType.PopUp;
		windowData.windowShowMode = UIWindowShowMode.HideOther;
		windowData.windowColliderMode = UIWindowColliderMode.WithBg;
	}

	public override void ShowWindow(object data = null)
	{
		// The tween is rewound before showing, so each result plays its slide-in from the start
		// even after an earlier reverse.
		ResetAnimation();
		base.ShowWindow (data);
		guidance.SetActive(false);
		// The game window must be registered and must be a UIGame, because the cast and the calls
		// below depend on it.
		UIGame uiGame = (UIGame)UIManager.GetInstance().GetGameWindow(WindowID.WindowID_Game);
		battleResult.Result(uiGame.GameTarget.GetTargetFinishCount());
		uiGame.HideCountdown();

		// A next level exists when the current level is below the maximum and the battle was won.
		// For example, curLevel 4 with a maximum of 10 and a win gives true. Outside general mode
		// it is also capped by GetNormalAcLevel, so with normalAcLevel 4 the button stays hidden.
		bool hasNext = LevelManager.Instance.curLevel < LevelManager.Instance.GetMaxLevel() && ModelBattlefield.Instance.modelVictory.IsSuccess;
		if (UILevelWindow.IsGeneral ()) {
			nextLevel.SetActive(hasNext);
		} else {
			int normalAcLevel = LevelManager.Instance.GetNormalAcLevel();
			nextLevel.SetActive(hasNext && LevelManager.Instance.curLevel < normalAcLevel);
		}

		// The earlier copy of the target panel is destroyed first, so repeated shows don't stack
		// copies under targetParent.
		if(targetTran != null){
			DestroyObject(targetTran.gameObject);
		}
		if(ModelBattlefield.Instance.modelVictory.IsSuccess)
		{
			// On a win, the live panel at TopRight/GameTarget is cloned and parented under
			// Battle/GameTarget. The clone gets zero offset and that parent's rotation and scale.
			// The live panel is hidden just below.
			Transform trans = GameObject.Find("TopRight/GameTarget").transform;
			targetTran = GameObject.Instantiate(trans) as Transform;
			targetTran.parent = targetParent;
			targetTran.localPosition = Vector3.zero;
			targetTran.localRotation = targetParent.localRotation;
			targetTran.localScale = targetParent.localScale;
		}
		uiGame.GameTarget.gameObject.SetActive(false);

		// Strategy shows only in general mode, when there is no next level and the victory model
		// reports IsStrategy.
		strategy.SetActive (UILevelWindow.IsGeneral () && !hasNext && ModelBattlefield.Instance.modelVictory.IsStrategy ());
		EnterAnimation(delegate{
			OpenFinish();
		});
	}

	void OpenFinish()
	{
		battleResult.ShowReward();

		// Guidance is shown while GetNormalAcLevel returns 2 or less.
		guidance.SetActive(LevelManager.Instance.GetNormalAcLevel() <= 2);

		isOnAnimation = false;

		// ShowGameResult is raised only on a win while ActivityGuidance is still 0, its default. A
		// loss raises ShowGift with SGT_Fail instead.
		if (PlayerPrefs.GetInt("ActivityGuidance", 0) == 0 && ModelBattlefield.Instance.modelVictory.IsSuccess) {
			NotifyManager.RaiseEvent(EventTypes.ShowGameResult, new object[]{1});
		}

		if (!ModelBattlefield.Instance.modelVictory.IsSuccess)
		{
			NotifyManager.RaiseEvent(EventTypes.ShowGift, new object[]{ShowGiftType.SGT_Fail});
		}
	}

	public override void HideWindow(Action action)
	{
		// isOnAnimation stays set for the whole reverse slide and is cleared just before the
		// object is deactivated and the caller's action runs.
		isOnAnimation = true;
		QuitAnimation (delegate() {
			isOnAnimation = false;
			NGUITools.SetActive(gameObject, false);
			if (action != null) {
				action();
			}
		});
	}

	#region IWindowAnimation implementation
	
	public void EnterAnimation (EventDelegate.Callback cb)
	{
		
		if (null == tween)
		{
			tween = battle.GetComponent<TweenPosition>();
		}
		
		tween.PlayForward();
		EventDelegate.Set(tween.onFinished, cb);
	}
	public void QuitAnimation (EventDelegate.Callback cb)
	{
		if (null == tween)
		{
			tween = battle.GetComponent<TweenPosition>();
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

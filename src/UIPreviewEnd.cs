/*
 * Shows a normal window that hides the others, fades its background in, and then tears down the
 * battlefield. The model destroys itself, the battlefield controller is released and the prefab
 * factory is cleaned. Finally, a scene change to SceneLevel with "Level" is raised. The animation
 * methods find their alpha tween on the background child on first use.
 */
using UnityEngine;
using Core.MVC;

public class UIPreviewEnd : UIBaseWindow {

	TweenAlpha tween;
	
	GameObject background;
	
	public UIPreviewEnd()
	{
	}
	
	public override void InitWindowOnAwake()
	{
		windowID = WindowID.WindowID_PreviewEnd;
		base.InitWindowOnAwake();
		
		InitWindowData();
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
			// Teardown waits for the fade to complete and then runs in this order: the model, the
			// controller, the cached prefabs, and last the scene-change event.
			ModelBattlefield.Instance.DestorySelf();
			ManagerController.Instance.ReleaseCTR((int)ControllerType.Battlefield);
			Core.Asset.AssetPrefabFactory.Instance.Clean();

			NotifyManager.RaiseEvent(EventTypes.ChangeSceneBegin, new object[]{SceneNames.SceneLevel, "Level"});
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

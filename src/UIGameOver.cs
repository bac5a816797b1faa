/*
 * Level-clear popup registered as WindowID_GameOver. It shows with a background collider and
 * leaves other windows as they are. The back button returns to the level UI through
 * ManagerBattlefield. On each show, the direct children of Effect move to the Military layer, and
 * the back button appears only when UILevelWindow.IsGeneral() is true.
 */
using Core.MVC;
using UnityEngine;


/// <summary>
/// 关卡通关界面
/// </summary>
public class UIGameOver : UIBaseWindow
{
    private GameObject mBack;
    private GameObject mEffect;


    /// <summary>
    /// Level-cleared popup, under its own WindowID_GameOver.
    /// </summary>
    private static bool bIsLog = true;
    
    public override void InitWindowOnAwake()
    {
        windowID = WindowID.WindowID_GameOver;
        base.InitWindowOnAwake();
        InitWindowData();
        
        closeButton = GameUtility.FindDeepChild(gameObject, "Close").gameObject;
        mBack = GameUtility.FindDeepChild(this.gameObject, "btnDifficult").gameObject;
        mEffect = GameUtility.FindDeepChild(this.gameObject, "Effect").gameObject;
        UIEventListener.Get(mBack).onClick = delegate(GameObject arg1)
        {
            ManagerBattlefield.Instance.ReturnUILevel();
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
        base.ShowWindow(data);
        // Iterating a Transform visits direct children only, so deeper descendants keep their
        // layer.
        foreach (Transform child in mEffect.transform)
        {
            child.gameObject.layer = LayerMask.NameToLayer(Layers.Military.ToString());
        }

        mBack.SetActive(UILevelWindow.IsGeneral());
    }
}

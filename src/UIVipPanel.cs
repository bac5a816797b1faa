/*
 * Pop-up for a one-time purchase tracked by the "VIP" PlayerPrefs flag. While the flag is 0, the
 * recharge button registers OnCallBack with Msg and calls the device payment API. A "0" result
 * sets the flag to 1, swaps the recharge button for the success mark, refreshes the game window's
 * attack selection when the state is GS_Select_AttackItem, and reports PayStat. Showing and hiding
 * animate a TweenScale found in the children, and hiding deactivates the object only after the
 * reverse tween ends.
 */
using UnityEngine;
/// <summary>
/// 侦查面板
/// </summary>
public class UIVipPanel : UIBaseWindow,IWindowAnimation
{
     private GameObject btnRecharge;
     private TweenScale scaleTween;
     private GameObject BuySucceed;
     private GameObject btnReStore;
    
	 //=====================================================

    /// <summary>
    /// 初始化窗体
    /// </summary>
    public override void InitWindowOnAwake()
    {
        base.InitWindowOnAwake();

        windowID = WindowID.WindowID_VipPanel;
        // 设置窗体属性
        InitWindowData();

        btnRecharge = GameUtility.FindDeepChild(gameObject,"recharge").gameObject;
        // closeButton is inherited from the base window and is assigned here from the "close"
        // child.
        closeButton = GameUtility.FindDeepChild(gameObject,"close").gameObject;
        BuySucceed = GameUtility.FindDeepChild(gameObject,"BuySucceed").gameObject;
        btnReStore = GameUtility.FindDeepChild(gameObject,"reStore").gameObject;
        // Success mark stays hidden until ShowWindow or OnCallBack sets it from the flag.
        BuySucceed.SetActive(false);


        UIEventListener.Get(btnRecharge).onClick = gameobj =>
        {
            // Once the flag is set, no further payment request is sent.
            if(PlayerPrefs.GetInt("VIP",0) > 0){
                return;
            }
            // Callback is registered before the payment call so the result reaches this window.
            Msg.Instance.onCallBack = OnCallBack;
            CallDeviceAPI.GetInStance().PayMoney("007","8",0);
        };

        UIEventListener.Get(btnReStore).onClick = (go) =>
        {
            
        };
    }

    void OnCallBack(string str)
    {
        // Any result other than "0" leaves the flag and the buttons unchanged.
        if(str == "0")
        {
            PlayerPrefs.SetInt("VIP",1);
            
            btnRecharge.SetActive(PlayerPrefs.GetInt("VIP",0) == 0);
            BuySucceed.SetActive(PlayerPrefs.GetInt("VIP",0) == 1);
            // Refreshes the game window only in this state, and only if the window exists.
            if(ManagerGameState.Instance.CurState == GameState.GS_Select_AttackItem)
            {
                var uiGame = (UIGame)UIManager.GetInstance().GetGameWindow(WindowID.WindowID_Game);
                if(uiGame)
                {
                    uiGame.AttackSelect.UpdateVip();
                    uiGame.AttackTable.UpdateItemList();
                }
            }
            CallDeviceAPI.GetInStance().PayStat(8,0);
        }
    }

    /// <summary>
    /// 初始化所有成员变量
    /// </summary>
    public override void InitWindowData()
    {
        base.InitWindowData();

        // 设置窗体属性
        windowData.windowType = UIWindowType.PopUp;
        windowData.windowShowMode = UIWindowShowMode.DoNothing;
        windowData.windowColliderMode = UIWindowColliderMode.WithBg;
    }

    /// <summary>
    /// 显示此窗体
    /// </summary>
    public override void ShowWindow(object data = null)
    {
        base.ShowWindow(data);
        // Recharge shows only when the flag is 0 and the success mark only when it is 1; any other
        // value hides both.
        btnRecharge.SetActive(PlayerPrefs.GetInt("VIP",0) == 0);
        BuySucceed.SetActive(PlayerPrefs.GetInt("VIP",0) == 1);
        EnterAnimation(()=>{
        });
       
    }

    /// <summary>
    /// 隐藏此窗体
    /// </summary>
    public override void HideWindow(System.Action cb)
    {
        QuitAnimation(()=>{
             NGUITools.SetActive(gameObject,false);
            if(cb!=null)
                cb();
        });
    }

    public void EnterAnimation(EventDelegate.Callback cb)
    {
        if(scaleTween == null)
        {
            // GetComponentInChildren also checks this object itself before its children.
            scaleTween = this.gameObject.GetComponentInChildren<TweenScale>();
        }

        scaleTween.PlayForward();

        EventDelegate.Set(scaleTween.onFinished,cb);
    }

    public void QuitAnimation(EventDelegate.Callback cb)
    {
        if(scaleTween == null)
        {
            scaleTween = this.gameObject.GetComponentInChildren<TweenScale>();
        }

        scaleTween.PlayReverse();

         EventDelegate.Set(scaleTween.onFinished,cb);
    }

    public void ResetAnimation()
    {
        if(scaleTween !=null)
        {
            scaleTween.ResetToBeginning();
        }
    }

}

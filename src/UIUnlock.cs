/*
 * Pop-up that presents a unit. SetIcon fills the icon, name, description and stats from the
 * level-1 TemplateMilitary row for the given id. The Go button hides this window and opens the
 * result window. Showing and hiding play the TweenScale on this object forward and in reverse, and
 * isOnAnimation stays true while each tween runs. Hiding deactivates the object and runs the
 * caller's callback only after the reverse tween finishes.
 */
using UnityEngine;
using Core.MVC;
/// <summary>
/// 解锁界面
/// </summary>
public class UIUnlock : UIBaseWindow,IWindowAnimation
{

   /// <summary>
   /// Fetched lazily from this GameObject by whichever animation method runs first.
   /// </summary>
   TweenScale m_Tween;


   UISprite m_Icon;
   UILabel m_UnitName;
   GameObject m_GoButton;

   UILabel m_UnitDesLabel;


   UILabel m_AttackLabel;
   UILabel m_LifeLabel;
   UILabel m_DefenseLabel;

   //分享
   GameObject m_ShareBtn;
   //=================================================

    /// <summary>
    /// 初始化窗体
    /// </summary>
    public override void InitWindowOnAwake()
    {
        windowID = WindowID.WindowID_Unlock;
        base.InitWindowOnAwake();

        // 设置窗体属性
        InitWindowData();

        m_Icon = GameUtility.FindDeepChild<UISprite>(gameObject,"Icon");
        m_UnitName = GameUtility.FindDeepChild<UILabel>(gameObject,"mingzi/Label");

        m_GoButton = GameUtility.FindDeepChild(gameObject,"Button").gameObject;

        m_UnitDesLabel = GameUtility.FindDeepChild<UILabel>(gameObject,"Left/description");
        m_AttackLabel = GameUtility.FindDeepChild<UILabel>(gameObject,"Left/attack/num");
        m_LifeLabel = GameUtility.FindDeepChild<UILabel>(gameObject,"Left/life/num");
        m_DefenseLabel = GameUtility.FindDeepChild<UILabel>(gameObject,"Left/defense/num");

        m_ShareBtn = GameUtility.FindDeepChild(gameObject,"ShareButton").gameObject;

        UIEventListener.Get(m_GoButton).onClick = gameObj=>{
            
            // Hides this pop-up before opening the result window.
            UIManager.GetInstance().HideWindow(WindowID.WindowID_Unlock);
            UIManager.GetInstance().ShowWindow(WindowID.WindowID_Result); 
           
        };
        UIEventListener.Get(m_ShareBtn).onClick = gameobj=>{
            ShareInfomation();
        };
    }

	//分享
    public void ShareInfomation()
    {
       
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

        // Cleared again by the tween's finish callback.
        isOnAnimation = true;
       
        EnterAnimation(()=>{
            isOnAnimation = false;
        });
    }

    /// <summary>
    /// 隐藏此窗体
    /// </summary>
    public override void HideWindow(System.Action cb)
    {
        isOnAnimation = true;
        
        // Deactivation waits for the reverse tween, so the shrink stays visible.
        QuitAnimation(()=>{
            isOnAnimation = false;
            NGUITools.SetActive(gameObject,false);
            if(cb!=null)
                cb();
        });
    }

    public void EnterAnimation(EventDelegate.Callback cb)
    {
        if(m_Tween == null)
        {
            m_Tween = this.gameObject.GetComponent<TweenScale>();
        }

        m_Tween.PlayForward();

        // EventDelegate.Set replaces earlier onFinished callbacks, so a finish runs only the
        // latest enter or quit callback.
        EventDelegate.Set(m_Tween.onFinished,cb);
    }

    public void QuitAnimation(EventDelegate.Callback cb)
    {
        if(m_Tween == null)
        {
            m_Tween = this.gameObject.GetComponent<TweenScale>();
        }

        m_Tween.PlayReverse();

         EventDelegate.Set(m_Tween.onFinished,cb);
    }

    /// <summary>
    /// Rewinds the tween if one has been fetched; before the first animation it does nothing.
    /// </summary>
    public void ResetAnimation()
    {
        if(m_Tween !=null)
        {
            m_Tween.ResetToBeginning();
        }
    }

    public void SetIcon(string id)
    {
        // id must parse as an integer, and the stats come from the level-1 row; the sprite name is
        // the row's Icon with "2" appended.
        var military = CsvDoubleKeyManager.Instance.GetData<TemplateMilitary>(int.Parse(id),1);
        m_Icon.spriteName = military.Icon+ "2";
        m_UnitName.text = military.MilitaryName;
        m_UnitDesLabel.text = military.description;
        m_LifeLabel.text = military.health.ToString();
        m_AttackLabel.text = military.attack.ToString();
        m_DefenseLabel.text = military.defence.ToString();
    }
}

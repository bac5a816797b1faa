/*
 * Fixed top bar showing the diamond and gold counts. Its return button goes back through
 * UIManager, the diamond button opens the shop with parameter 50000, the gold button opens money
 * exchange, and the stamina button raises a StaminaExchange event. ShowWindow reloads both counts
 * from PlayerPrefs. SetDiamondCount and strGold let other windows push new values; UIStudy does
 * this after spending diamonds.
 */
using UnityEngine;
using Core.MVC;

/// <summary>
/// 顶部条界面类
/// </summary>
public class UITopbar : UIBaseWindow
{
    GameObject m_ReturnBtn;
    UpdateNum m_DiamondCount;
    GameObject m_DiamondBtn;
    UpdateNum m_GoldCount;
    GameObject m_GoldBtn;
    GameObject m_AddStamina;


	//======================================================

    /// <summary>
    /// 初始化窗体
    /// </summary>
    public override void InitWindowOnAwake()
    {
        windowID = WindowID.WindowID_TopBar;
        base.InitWindowOnAwake();

        // 设置窗体属性
        InitWindowData();

        m_ReturnBtn =  GameUtility.FindDeepChild(gameObject, "topleft/Return").gameObject;
        m_DiamondCount =  GameUtility.FindDeepChild<UpdateNum>(gameObject, "topRight/Diamond");
        m_DiamondBtn = GameUtility.FindDeepChild(gameObject, "topRight/Diamond/button").gameObject;

        m_GoldCount =  GameUtility.FindDeepChild<UpdateNum>(gameObject, "topRight/Gold");
        m_GoldBtn =  GameUtility.FindDeepChild(gameObject, "topRight/Gold/add").gameObject;
        m_AddStamina = GameUtility.FindDeepChild(gameObject, "topRight/Stamina/add").gameObject ;

        UIEventListener.Get(m_ReturnBtn).onClick = obj=>{
            UIManager.GetInstance().ReturnWindow();
        };

        UIEventListener.Get(m_DiamondBtn).onClick = go=>{
            ShowWindowData _data = new ShowWindowData();
            _data.parameters = 50000;
            UIManager.GetInstance().ShowWindow(WindowID.WindowID_Shop,_data);
        };

        UIEventListener.Get(m_GoldBtn).onClick = (go)=>{
            UIManager.GetInstance().ShowWindow(WindowID.WindowID_MoneyExchange);
        };

        UIEventListener.Get(m_AddStamina).onClick =(go)=>{
            // Cap is the value under key 55000 plus the configured "max", and the current value is
            // read from the crystal item key. At or above the cap the click does nothing; below
            // it, the event carries the configured "staminaCount".
            var staminaMax =  PlayerPrefs.GetInt(55000.ToString(),0) + StaminaConfig.Instance().getInt("max");
            int curStamina = PlayerPrefs.GetInt(((int)InventoryID.IID_CostItem_Crystal).ToString(),0);
            if(curStamina >= staminaMax)
            {
                return;
            }
            NotifyManager.RaiseEvent(EventTypes.StaminaExchange,StaminaConfig.Instance().getInt("staminaCount"));
        };
    }

    /// <summary>
    /// 初始化所有成员变量
    /// </summary>
    public override void InitWindowData()
    {
        base.InitWindowData();

        // 设置窗体属性
        windowData.windowType = UIWindowType.Fixed;
    }

    /// <summary>
    /// 显示此窗体
    /// </summary>
    public override void ShowWindow(object data = null)
    {
        base.ShowWindow(data);

       // Diamonds are read from key 50000, which gives 0 when the key is absent.
       m_DiamondCount.Init(PlayerPrefs.GetInt(50000.ToString())); 
       m_GoldCount.Init(PlayerPrefs.GetInt(((int)PlayerPrefsKeys.MONEY_KEY).ToString(),0));
    }

    /// <summary>
    /// Pushes a new diamond value without re-reading PlayerPrefs.
    /// </summary>
    public void SetDiamondCount(int Count_diamond)
    {
        m_DiamondCount.SetCount(Count_diamond);
    }

    public string strGold
    {
        set
        {
            // Value must be an integer string; int.Parse throws on anything else.
            m_GoldCount.SetCount(int.Parse(value));
        }
    }

   
}

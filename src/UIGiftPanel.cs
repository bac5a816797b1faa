/*
 * Gift purchase popup. On awake it creates six giftitem slots under the ShopItem2 grid. ShowWindow
 * takes the item type from data (2 when null), sets the price and discount labels, fills slots
 * from FirstRechargeConfig rows for that type and hides the rest. The buy click registers
 * OnCallBack, then starts BuyManager's purchase and the device payment. The callback forwards the
 * result and closes the popup. Hiding waits for the reverse scale tween before the base hide runs.
 */
using System;
using System.Collections.Generic;
using Core.MVC;
using UnityEngine;

/// <summary>
/// 大厅界面 新手礼包界面
/// </summary>
public class UIGiftPanel : UIBaseWindow, IWindowAnimation
{
    //动画效果的嵌入
    TweenScale mTsAnimation;
    private GameObject buyButton;
    private List<GiftItem> mListGift;
    private ShopItem2 mShopItem1;
    //金钱总额
    private int money = 0;
    //商品类型 钻石或硬币
    private int itemType = 0;
    
    public override void InitWindowOnAwake()
    {
        base.InitWindowOnAwake();
        windowID = WindowID.WindowID_UIGift;
        InitWindowData();

        closeButton = GameUtility.FindDeepChild(gameObject, "Close").gameObject;
        mShopItem1 = GameUtility.FindDeepChild(gameObject, "ShopItem2").GetComponent<ShopItem2>();
        GameObject perObject = Resources.Load<GameObject>("UserInterface/Prefab/giftitem");
        mListGift = new List<GiftItem>();
        // The slot count is fixed at six, so config rows beyond the sixth are never shown.
        for(int i = 0; i < 6; i++)
        {
            GameObject obj = NGUITools.AddChild(mShopItem1.grid.gameObject, perObject);
            mListGift.Add(obj.GetComponent<GiftItem>());
        }
        buyButton = GameUtility.FindDeepChild(gameObject, "buybtn").gameObject;
        
        // OnCallBack is registered on Msg before the purchase and payment calls, so a result
        // arriving from either can reach BuyManager and close the window.
        UIEventListener.Get(buyButton).onClick = delegate(GameObject arg1)
        {
            Debuger.Log(string.Format("花{0}钱买{1}物品", money, itemType));
            Msg.Instance.onCallBack = this.OnCallBack;
            BuyManager.Instance.StartBuy(money, itemType, 50005);
            //调用充值接口
            CallDeviceAPI.GetInStance().PayMoney(itemType==2?"001":"002", money.ToString(), itemType);
        };
    }

    public void OnCallBack(String res)
    {
        BuyManager.Instance.OnCallBack(res);
        UIManager.GetInstance().HideWindow(windowID,null);
    }

    public override void InitWindowData()
    {
        base.InitWindowData();
        windowData.windowType = UIWindowType.PopUp;
        windowData.windowShowMode = UIWindowShowMode.DoNothing;
        windowData.windowColliderMode = UIWindowColliderMode.WithBg;
    }

    public void EnterAnimation(EventDelegate.Callback callback)
    {
        if (mTsAnimation == null)
        {
            mTsAnimation = gameObject.GetComponent<TweenScale>();
        }
        mTsAnimation.PlayForward();
        // EventDelegate.Set replaces any earlier onFinished handlers, so only the latest callback
        // fires.
        EventDelegate.Set(mTsAnimation.onFinished, callback);
    }

    public void QuitAnimation(EventDelegate.Callback callback)
    {
        if (mTsAnimation == null)
        {
            mTsAnimation = gameObject.GetComponent<TweenScale>();
        }
        mTsAnimation.PlayReverse();
        EventDelegate.Set(mTsAnimation.onFinished, callback);
    }

    public void ResetAnimation()
    {
        if (mTsAnimation != null)
        {
            mTsAnimation.ResetToBeginning(); 
        }
    }

    public override void ShowWindow(object data = null)
    {
        base.ShowWindow(data);
        if (data != null)
        {
            // data must be a boxed int, or the cast throws.
            itemType  = (int)data;
        }
        else
        {
            itemType = 2;
        }

        // Type 2 costs 4. Any other type costs 15.
        if (itemType == 2)
        {
            money = 4;
            mShopItem1.moneyText.text = "4";
            mShopItem1.privilege.text = "优惠20%";
        }
        else
        {
            money = 15;
            mShopItem1.moneyText.text = "15";
            mShopItem1.privilege.text = "优惠60%";
        }

        Dictionary<int, FirstRechargeConfig> dicGift = CsvDoubleKeyManager.Instance.GetDataByType<FirstRechargeConfig>(itemType);
        var itemEnum = dicGift.GetEnumerator();
        int i = 0;
        // The loop stops at whichever runs out first, the config rows or the slots. The following
        // loop hides slots left unused from a previous showing.
        while(itemEnum.MoveNext() && i < mListGift.Count)
        {
            mListGift[i].gameObject.SetActive(true);
            mListGift[i].Init(itemEnum.Current.Value.Icon, " *" + itemEnum.Current.Value.Text);
            i++;
        }
        for(int j = i; j < mListGift.Count; j++)
        {
            mListGift[j].gameObject.SetActive(false);
        }
        // Re-lays out the grid after slots were switched on or off.
        mShopItem1.grid.Reposition();
        EnterAnimation(delegate()
        {
            
        });
    }

    public override void HideWindow(Action callback = null)
    {
        // Defers the base hide until the reverse tween finishes.
        QuitAnimation(delegate()
        {
            base.HideWindow(callback);
        });
    }
}

/*
 * Builds and runs a shop popup. On awake it makes one tab per shop table row, pre-builds gift
 * entries for tab 50005 and makes four reusable item slots. Clicking a tab refills the slots from
 * that tab's item string, and clicking a slot starts a purchase. Diamond-priced buys are settled
 * locally in PlayerPrefs, while other money types go to an external payment call whose result
 * comes back through OnCallBack. ShowWindow pauses play and selects a tab after the enter tween,
 * and HideWindow resumes play after the reverse tween.
 */
using UnityEngine;
using System.Collections.Generic;
using LumenWorks.Framework.IO.Csv;
using Core.MVC;

public class UIShop : UIBaseWindow, IWindowAnimation
{	
	public GameObject goShopTab;
	public GameObject goShopItem;	
	private List<GameObject> m_listTabs;
	private List<GameObject> m_listItems;
	private List<GameObject> m_listGifts;
    private UILabel m_ExplaitLabel;	
	private TweenPosition m_ItemAnimation;
	/// <summary>
	/// Id of the selected tab. BtnClick sets it, and ItemClick uses it for the prompt text and
	/// passes it on to the purchase.
	/// </summary>
	private int m_BuyItemId;
	/// <summary>
	/// m_BuyAmount and m_BuyRMBAmount keep the chosen slot's count and price so the confirm
	/// callback can pass them to BuyManager.
	/// </summary>
	private int m_BuyAmount;
	private int m_BuyRMBAmount;
    private UIGrid m_ItemGrid;
    private UIGrid m_TabGrid;
	private UIScrollView m_ScrollView;
    private GameObject CloseButton2;
    private UIGrid giftGrid;

	public override void InitWindowOnAwake()
    {		
        windowID = WindowID.WindowID_Shop;
        base.InitWindowOnAwake();
        InitWindowData();
        
        closeButton = GameUtility.FindDeepChild(gameObject, "topLeft/Close").gameObject;      
        
        m_TabGrid = GameUtility.FindDeepChild<UIGrid>(gameObject, "Center/TabGrid");
		m_ScrollView = GameUtility.FindDeepChild<UIScrollView>(gameObject, "Center/Scroll View");
        m_ItemGrid = GameUtility.FindDeepChild<UIGrid>(gameObject, "Center/ItemGrid");;
        m_ExplaitLabel = GameUtility.FindDeepChild<UILabel>(gameObject, "Center/explain");

        CloseButton2 = GameUtility.FindDeepChild(gameObject, "Center/Close2").gameObject;
        giftGrid = GameUtility.FindDeepChild<UIGrid>(gameObject, "Center/GiftGrid");
		UIEventListener.Get(CloseButton2).onClick = (obj)=>{
			UIManager.GetInstance().HideWindow(windowID);
		};
		
		m_listTabs = new List<GameObject>();
		m_listItems = new List<GameObject>();
		m_listGifts = new List<GameObject>();
		
		Dictionary<string, TemplateShop> shopTable = CsvManager.Instance.GetCsv<TemplateShop>();
		// Click ids shared by the gift entries and then the four slots. With two gifts, the gifts
		// get 1 and 2 and the slots get 3 to 6, and ItemClick sends this id to the payment call.
		int shopId = 1;
		foreach(var kv in shopTable)
		{
			GameObject newTab = NGUITools.AddChild(m_TabGrid.gameObject, goShopTab);
			newTab.SetActive(true);
			

			UIDragScrollView dragScroll = newTab.GetComponent<UIDragScrollView>();
			dragScroll.scrollView = m_ScrollView;
			ShopTab shopTab = newTab.GetComponent<ShopTab>();
			shopTab.Init(kv.Value, false);
			UIBtnListener btnListener = UIBtnListener.Get(newTab);
			btnListener.SetClickListener(BtnClick, int.Parse(kv.Value.id));
			m_listTabs.Add(newTab);

			if(int.Parse(kv.Value.id) == 50005)
			{
				// The item string holds pairs split by ';'. Here the first field of each pair is
				// the FirstRechargeConfig key for one gift entry, and the integer division drops a
				// trailing field that has no pair.
				var list = kv.Value.item.Split(';');

				for(int i=0; i<list.Length/2; i++)
				{
					GameObject itemObj = NGUITools.AddChild(giftGrid.gameObject, Resources.Load<GameObject>("UserInterface/Prefab/ShopItem2"));
					itemObj.SetActive (true);
					
					UIBtnListener itemListener = UIBtnListener.Get(itemObj);
					itemListener.SetClickListener(ItemClick, shopId++);
					m_listGifts.Add(itemObj);

					ShopItem2 item = itemObj.GetComponent<ShopItem2>();					

					var dict = CsvDoubleKeyManager.Instance.GetDataByType<FirstRechargeConfig>(int.Parse(list[i*2]));
					
					foreach (var kv2 in dict) 
					{
						GameObject newGift = NGUITools.AddChild(item.grid.gameObject, Resources.Load<GameObject>("UserInterface/Prefab/giftitem"));
						newGift.GetComponent<GiftItem>().Init(kv2.Value.Icon, " *"+kv2.Value.icon);
					}
				}
			}

		}
		
		m_TabGrid.Reposition();
		
		// The four slots are made once and reused by every non-gift tab. BtnClick fills at most
		// four of them and hides the rest.
		for(int i=0; i<4; i++)
		{
			GameObject itemObj = NGUITools.AddChild(m_ItemGrid.gameObject, goShopItem);
			itemObj.SetActive (true);

			UIBtnListener itemListener = UIBtnListener.Get(itemObj);
			itemListener.SetClickListener(ItemClick, shopId++);
			m_listItems.Add(itemObj);			
		}
			
		m_ItemGrid.Reposition();
		giftGrid.Reposition ();
		m_BuyItemId = 50000;
	}

	public override void InitWindowData()
	{
        base.InitWindowData();
        windowData.windowType = UIWindowType.PopUp;
		windowData.windowShowMode = UIWindowShowMode.DoNothing;
        windowData.windowColliderMode = UIWindowColliderMode.WithBg;	
	}
	
	private void BtnClick(GameObject obj, int shopId)
	{
		m_listTabs.ApplyAllItem((obj1) => {
			obj1.GetComponent<ShopTab>().Selected(false);
		});

		ShopTab shopTab = obj.GetComponent<ShopTab>();
		shopTab.Selected(true);
		
		m_BuyItemId = shopTab.itemID;				

		// Each pair is count;price. For example, "100;6;300;18" fills two slots: count 100 at
		// price 6, and count 300 at price 18. The privilege list is indexed per slot, not per
		// field.
		var list = shopTab.item.Split(';');
        var tequan_list = shopTab.tequans.Split(';');
		int count = 0;
		if(shopTab.itemID == 50005)
		{
			m_ItemGrid.gameObject.SetActive(false);
            giftGrid.gameObject.SetActive(true);
			// The gift tab shows at most two entries, taken in order from the pre-built gift
			// objects.
			for(int i=0; i<(list.Length)&& count<2; i= i+2, count++)
			{
				m_listGifts[count].SetActive(true);
				ShopItem2 item2 = m_listGifts[count].GetComponent<ShopItem2>();
				item2.Init(shopTab.icon, shopTab.GetMoneyType(), list[i+1], list[i], shopTab.itemID,tequan_list[count]);

			}	

		}
		else
		{
            m_ItemGrid.gameObject.SetActive(true);
            giftGrid.gameObject.SetActive(false);
            for(int i=0; i<(list.Length)&& count<4; i= i+2, count++)
			{
                m_listItems[count].SetActive(true);
                ShopItem item = m_listItems[count].GetComponent<ShopItem>();
                item.Init(shopTab.icon, shopTab.GetMoneyType(), list[i+1], list[i], shopTab.itemID,tequan_list[count]);
			}		
			
			// 剩余商品置为不可见
			for(int i=count; i<4; i++)
			{		
				m_listItems[i].SetActive (false);			
			}
		}

		m_ExplaitLabel.text = shopTab.num;
	}
		
	private void ItemClick(GameObject obj, int shopId)
	{
		// Selection is cleared on both slot lists, so only one entry, regular or gift, stays
		// highlighted.
		m_listItems.ApplyAllItem((gameObj) => {
			gameObj.GetComponent<ShopItem>().Selected(false);
		});
		
		m_listGifts.ApplyAllItem((gameObj) => {
			gameObj.GetComponent<ShopItem>().Selected(false);
		});

		ShopItem selItem = obj.GetComponent<ShopItem>();
		selItem.selectForm.SetActive(true);
		
		// Diamond buys check and deduct the balance stored in PlayerPrefs under id 50000 and skip
		// the payment call.
		if(selItem.GetMoneyType() == MoneyType.MT_Diamond)
		{				
			int diamondId = 50000;
			// The confirm callback captures this balance and computes the new balance from it,
			// without reading PlayerPrefs again.
			int money = PlayerPrefs.GetInt(diamondId.ToString());
			if(money >= selItem.GetMoney())
			{
				string strbuy=null;
				// The selected tab id, 40000 or 40001, picks the prompt text. The title below uses
				// the 40000 wording for every other id.
				if(m_BuyItemId==40000)
				{
					strbuy = "是否花费" + selItem.GetMoney() + "颗钻石购买" + selItem.GetItemCount() + "个炸弹";
				}
				else if(m_BuyItemId==40001)
				{
					strbuy = "是否花费" + selItem.GetMoney() + "颗钻石购买" + selItem.GetItemCount()+ "个冰弹";
				}
				
				UIManager.GetInstance().ShowMessageBox(strbuy, "购买", (gameObj) => {
					// Adds the slot's count to the stored amount of the item. If the game window
					// exists, the new total is also copied to its attack table.
					int numItem = PlayerPrefs.GetInt(selItem.GetItemId().ToString());
					numItem += selItem.GetItemCount();
					PlayerPrefs.SetInt(selItem.GetItemId().ToString(), numItem);
					
					
					UIGame Game = (UIGame)UIManager.GetInstance().GetGameWindow(WindowID.WindowID_Game);
					if(Game!=null)
					{
						Game.AttackTable.SetItemCount(selItem.GetItemId(), numItem);
					}
		
					int nHave = money - selItem.GetMoney();					
					PlayerPrefs.SetInt(diamondId.ToString(), nHave);
					
					
					m_listTabs.ApplyAllItem((obj1) => {
						obj1.GetComponent<ShopTab>().UpdateCount();
					});

					UITopbar topBar = (UITopbar)UIManager.GetInstance().GetGameWindow(WindowID.WindowID_TopBar);					
					if(topBar)
					{
						topBar.SetDiamondCount(nHave);
					}
                    NotifyManager.RaiseEvent(EventTypes.DiamondChange, selItem.GetMoney(), false, selItem.GetItemId(), selItem.GetItemCount());
					UIManager.GetInstance().CloseMessageBox();
				}, "取消", (gameObj) => {
					UIManager.GetInstance().CloseMessageBox();
				}, m_BuyItemId == 40000 ? "购买炸弹" : "购买冰弹");
			}
			else 
			{				
                UIManager.GetInstance().ShowMessageBox("没有足够的钻石，\n是否要去购买钻石。", "是", (gameObj) =>{
                    UIManager.GetInstance().CloseMessageBox();
                    // Switches the shop to the tab whose id is the diamond key 50000.
                    BuyItem(50000);
                }, "否", (gameObj) =>{
                    UIManager.GetInstance().CloseMessageBox();
                }, string.Empty);
			}
		}
		else
		{
            m_BuyAmount = selItem.GetItemCount();
            m_BuyRMBAmount = selItem.GetMoney();
            string buy = null;
            if (m_BuyItemId == 50005)
            {
                buy = "是否花费人民币" + selItem.GetMoney() + "元购买礼包";
            }
            else
            {
                buy = "是否花费人民币" + selItem.GetMoney() + "元购买" + selItem.GetItemCount() + "颗钻石";
            }
            UIManager.GetInstance().ShowMessageBox(buy, "购买", (gameObj) =>{
                // OnCallBack is registered and BuyManager is started before PayMoney runs.
                Msg.Instance.onCallBack = OnCallBack;
                BuyManager.Instance.StartBuy(m_BuyRMBAmount, m_BuyAmount, m_BuyItemId);
                // The click id is zero-padded to three digits, so 3 becomes "003".
                CallDeviceAPI.GetInStance().PayMoney(shopId.ToString("D3"), selItem.GetMoney().ToString(), m_BuyAmount);
                UIManager.GetInstance().CloseMessageBox();
            }, "取消", (gameObj) =>{
                UIManager.GetInstance().CloseMessageBox();
            }, m_BuyItemId == 50005 ? "礼包" : "钻石" + selItem.GetItemCount() + "颗");
		}		
	}

    void OnCallBack(string obj)
    {
        // Any result other than "0" is ignored. On "0", BuyManager handles the result and the tab
        // counts are refreshed from PlayerPrefs.
        if("0" != obj) return;
        BuyManager.Instance.OnCallBack(obj);
        m_listTabs.ApplyAllItem((disObj)=>
            {
                disObj.GetComponent<ShopTab>().UpdateCount();
            });
    }
	
	public override void ShowWindow(object param = null)
	{
		base.ShowWindow(param);
		m_listTabs.ApplyAllItem((obj)=>
            {
                obj.GetComponent<ShopTab>().UpdateCount();
            });
		// Without a parameter, tab 50005 opens. A given parameter must be a boxed int tab id.
		m_BuyItemId = 50005;
		if(param!=null)
		{
			m_BuyItemId=(int)param;
		}

		// Play is paused only if it was running, and HideWindow resumes it only from the paused
		// state.
		if(ManagerGameState.Instance.CurState == GameState.GS_Game_Play)
		{
			ManagerGameState.Instance.ChangeGameState(GameState.GS_Game_Pause, null);
		}
		// The tab is selected only after the enter tween finishes, through the tween's onFinished
		// callback.
		EnterAnimation(()=>{
			BuyItem(m_BuyItemId);
		});
	}
	
	public override void HideWindow(System.Action cbFunc)
	{
		// isOnAnimation stays true until the reverse tween ends. Then the window is deactivated,
		// the caller's callback runs and paused play resumes.
		isOnAnimation = true;
		QuitAnimation(()=>{
			isOnAnimation = false;
			NGUITools.SetActive(gameObject, false);
			if(cbFunc!=null)
			{
				cbFunc.Invoke();
			}
			if(ManagerGameState.Instance.CurState == GameState.GS_Game_Pause)
			{
				ManagerGameState.Instance.ChangeGameState(GameState.GS_Game_Play, null);
			}
		});
	}

	public void EnterAnimation(EventDelegate.Callback cbFunc)
	{
		if(m_ItemAnimation == null)
		{
			m_ItemAnimation = gameObject.GetComponentInChildren<TweenPosition>();
		}
		m_ItemAnimation.PlayForward();
		// EventDelegate.Set replaces any earlier onFinished callbacks, so only the latest enter or
		// quit callback runs.
		EventDelegate.Set(m_ItemAnimation.onFinished, cbFunc);
	}

	public void QuitAnimation(EventDelegate.Callback cbFunc)
	{
		if(m_ItemAnimation == null)
		{
			m_ItemAnimation = gameObject.GetComponentInChildren<TweenPosition>();
		}
		m_ItemAnimation.PlayReverse();
		EventDelegate.Set(m_ItemAnimation.onFinished, cbFunc);
	}

	public void ResetAnimation()
	{
		if(m_ItemAnimation != null)
		{
			m_ItemAnimation.ResetToBeginning();
		}
	}

	/// <summary>
	/// Selects the first tab whose id matches by simulating its click. An unknown id changes
	/// nothing.
	/// </summary>
	public void BuyItem(int itemId)
	{
		foreach (var item in m_listTabs)
		{
			ShopTab tab = item.GetComponent<ShopTab>();
			if (tab.itemID == itemId)
			{
				BtnClick(item, 0);
				break;
			}
		}
	}

}

/*
 * Offers one randomly chosen item for diamonds in a pop-up. ShowWindow picks the item, reads its
 * price from the shop table and plays the open tween. The buy button checks the diamond count
 * stored under key 50000; it then adds the item and subtracts the cost in PlayerPrefs, or offers
 * to open the shop instead. Closing resumes play if the game was paused.
 */
using UnityEngine;
using Core.MVC;
using System;
public class UIBombPanel : UIBaseWindow,IWindowAnimation {

	private TweenScale _TweenTS;
	private ShopItem content;
	private GameObject buyBtn;
	int itemID;
	int cost;
	int amount;
	public override void InitWindowOnAwake()
	{
		base.InitWindowOnAwake();
		windowID = WindowID.WindowID_UIBomb;
		InitWindowData();
		closeButton = GameUtility.FindDeepChild(this.gameObject,"Close").gameObject;
		content = GameUtility.FindDeepChild<ShopItem>(gameObject, "ShopItem");
		buyBtn = GameUtility.FindDeepChild(this.gameObject,"buybtn").gameObject;
		UIEventListener.Get(buyBtn).onClick =  (go)=>
		{
			Debuger.Log(string.Format("用{0}颗钻石购买{1}道具",cost,amount));
			int diamondKeyCode = 50000;
			// A missing diamond key reads as 0, so the purchase then fails unless cost is 0 or
			// less.
			int curDiamond = PlayerPrefs.GetInt(diamondKeyCode.ToString());
			if(curDiamond >= cost)
			{
				int value =  PlayerPrefs.GetInt(itemID.ToString());
				value+=amount;
				PlayerPrefs.SetInt(itemID.ToString(),value);	
				UIGame gameWwindow = (UIGame)UIManager.GetInstance().GetGameWindow(WindowID.WindowID_Game);
				if(gameWwindow != null)
				{
					// The in-game item counter is refreshed only when the game window exists; the
					// stored count is updated either way.
					gameWwindow.AttackTable.SetItemCount(itemID,value);
				}
				curDiamond=curDiamond-cost;
				PlayerPrefs.SetInt(diamondKeyCode.ToString(),curDiamond);
		
				NotifyManager.RaiseEvent(EventTypes.DiamondChange, cost, false, itemID,amount);
				UIManager.GetInstance().HideWindow(windowID);
				UIManager.GetInstance().ShowMessageBox("购买成功","取消",(gop)=>{
					UIManager.GetInstance().CloseMessageBox();
				});
			}
			else
			{
				UIManager.GetInstance().ShowMessageBox("没有足够的钻石，\n是否要去购买钻石。","是",(gop)=>{
					UIManager.GetInstance().CloseMessageBox();
					// The shop opens from HideFinish, after this panel's quit animation has
					// finished.
					UIManager.GetInstance().HideWindow(windowID,HideFinish);
				},"否",(go)=>{
					UIManager.GetInstance().CloseMessageBox();
				});
			}
		};
	}

	public override void InitWindowData()
	{
		base.InitWindowData();
		windowData.windowType = UIWindowType.PopUp;
		windowData.windowShowMode = UIWindowShowMode.DoNothing;
		windowData.windowColliderMode = UIWindowColliderMode.WithBg;
	}
	
	#region 动画
	public void EnterAnimation( EventDelegate.Callback call )
	{
		if (_TweenTS == null)
		{
			_TweenTS = gameObject.GetComponent<TweenScale>();
		}
		_TweenTS.PlayForward();
		EventDelegate.Set(_TweenTS.onFinished, call);
	}
	
	public void QuitAnimation( EventDelegate.Callback call )
	{
		if (_TweenTS == null)
		{
			_TweenTS = gameObject.GetComponent<TweenScale>();
		}
		_TweenTS.PlayReverse();
		EventDelegate.Set(_TweenTS.onFinished, call);
	}
	
	public void ResetAnimation()
	{
		if (_TweenTS != null)
		{
			_TweenTS.ResetToBeginning();
		}
	}
	#endregion 动画
	public override void ShowWindow( object data = null )
	{
		base.ShowWindow( data );
		int random = UnityEngine.Random.Range(0, 100);
		// Range(0, 100) yields 0 to 99, so 51 to 99 pick item 40000 and 0 to 50 pick 40001.
		itemID = random > 50 ? 40000 : 40001;
		var config = CsvManager.Instance.GetData<TemplateShop>(itemID.ToString());
		// The item field holds amount;cost pairs. The loop breaks after the first pair, so "5;20"
		// gives amount 5 for cost 20 and any later pairs are ignored.
		string[] priceList = config.item.Split(";"[0]);
		for(int i=0;i<priceList.Length;i+=2)
		{
			amount=int.Parse(priceList[i]);
			cost=int.Parse(priceList[i+1]);
			content.Init(config.icon01,(MoneyType)config.moneytype,priceList[i+1],priceList[i],int.Parse(config.discount),"1");
			break;
		}
		EnterAnimation(()=>{});
	}
	public override void HideWindow( Action call = null )
	{
		if(ManagerGameState.Instance.CurState == GameState.GS_Game_Pause)
		{
			ManagerGameState.Instance.CurState = GameState.GS_Game_Play;
		}
		QuitAnimation(()=>{
			// The base hide runs only once the reverse tween has finished.
			base.HideWindow(call);
		});
	}
	private void HideFinish()
	{
		ShowWindowData data = new ShowWindowData { parameters = 50000 };
		UIManager.GetInstance().ShowWindow(WindowID.WindowID_Shop, data);
	}
}

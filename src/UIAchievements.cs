/*
 * Runs the achievements pop-up. On awake it creates one AchvItem per unclaimed row of three
 * achievement types, one scroll table per tab, and indexes the views by the task type and target
 * parsed from each row's condition. A PlayerPrefs entry "Ach" plus the id above zero marks a
 * claimed reward; ItemClick sets it after adding the reward amounts to stored balances.
 * RefreshList shows only the current step of each chain and lights the flag of any tab holding a
 * completed item. Showing plays the enter tween and refreshes when it ends, while hiding plays it
 * in reverse and then deactivates.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;
using Core.MVC;

public class UIAchievements : UIBaseWindow
{
	private const int TAB_COUNT = 3;
	private TweenPosition tweenPosition;

	GameObject closeBtn;
	public GameObject itemPrefab;
	UITable[] scrollTables;
	GameObject[] tabObjs;
	GameObject[] flags;

	Dictionary<int, Dictionary<int, List<AchvItem>>> itemDic;

    public override void InitWindowOnAwake()
    {
        windowID = WindowID.WindowID_UIAchievements;
        base.InitWindowOnAwake();
		InitWindowData();
		closeBtn = GameUtility.FindDeepChild(gameObject, "btnEsc").gameObject;

		scrollTables = new UITable[TAB_COUNT];
		scrollTables[0] = GameUtility.FindDeepChild<UITable>(gameObject, "Scroll View1/ItemGrid1");
		scrollTables[1] = GameUtility.FindDeepChild<UITable>(gameObject, "Scroll View2/ItemGrid2");
		scrollTables[2] = GameUtility.FindDeepChild<UITable>(gameObject, "Scroll View3/ItemGrid3");

		tabObjs = new GameObject[TAB_COUNT];
		tabObjs[0] = GameUtility.FindDeepChild(gameObject, "TabGrid/AchvTab1").gameObject;
		tabObjs[1] = GameUtility.FindDeepChild(gameObject, "TabGrid/AchvTab2").gameObject;
		tabObjs[2] = GameUtility.FindDeepChild(gameObject, "TabGrid/AchvTab3").gameObject;
		
		flags = new GameObject[TAB_COUNT];
		flags[0] = GameUtility.FindDeepChild(gameObject, "TabGrid/AchvTab1/flag").gameObject;
		flags[1] = GameUtility.FindDeepChild(gameObject, "TabGrid/AchvTab2/flag").gameObject;
		flags[2] = GameUtility.FindDeepChild(gameObject, "TabGrid/AchvTab3/flag").gameObject;

		UIEventListener.Get(closeBtn).onClick = (GameObject o) => {
			UIManager.GetInstance().HideWindow(WindowID.WindowID_UIAchievements);
		};

		itemDic = new Dictionary<int, Dictionary<int, List<AchvItem>>>();

		// Achievement types 1 to 3 map to the tab arrays at index i - 1.
		for (int i = 1; i <= TAB_COUNT; i++)
		{
			var dataList = CsvDoubleKeyManager.Instance.GetDataByType<TemplateAchievement>(i);
			foreach (var item in dataList)
			{
				// Rows claimed before the window wakes get no view at all.
				if (PlayerPrefs.GetInt("Ach" + item.Key.ToString(), 0) > 0)
				{
					continue;//已领取完
				}
				var itemObj = NGUITools.AddChild(scrollTables[i - 1].gameObject, itemPrefab);
				UIDragScrollView drag = itemObj.GetComponent<UIDragScrollView>();
				AchvItem view = itemObj.GetComponent<AchvItem>();
				view.Init(item.Value);
				view.tabId = i;
				view.gameObject.SetActive(true);
				var getBtnListener = UIBtnListener.Get(view.btnGet);
				getBtnListener.SetClickListener(new UIBtnListener.IntDelegate(ItemClick), item.Value.ID);
				// A condition such as "2;5" gives type 2 and target 5; rows sharing both land in
				// one list, which RefreshList treats as a chain.
				string[] taskPara =	item.Value.targetCondition.Split(';');
				int taskType = int.Parse(taskPara[0] );
				int taskTarget = int.Parse(taskPara[1] );
				#region 用字典存储Item
				if(!itemDic.ContainsKey(taskType))
				{
					itemDic.Add(taskType, new Dictionary<int, List<AchvItem>>());
				}
				if(!itemDic[taskType].ContainsKey(taskTarget))
				{
					itemDic[taskType].Add(taskTarget, new List<AchvItem>());
				}
				itemDic[taskType][taskTarget].Add(view);
				#endregion
			}
			scrollTables[i - 1].Reposition();
			UIEventListener.Get(tabObjs[i - 1]).onClick = TabClick;
			flags [i - 1].SetActive (false);

		}
        
    }

    public override void InitWindowData( )
    {
        base.InitWindowData();
        windowData.windowType = UIWindowType.PopUp;
        windowData.windowShowMode = UIWindowShowMode.DoNothing;
        windowData.windowColliderMode = UIWindowColliderMode.WithBg;	
    }

    public override void ShowWindow(object showData = null)
    {
        base.ShowWindow(showData);
		// RefreshList runs only once the enter tween finishes, through its onFinished callback.
		EnterAnimation(RefreshList);
    }

    public override void HideWindow(System.Action callback = null)
    {
		QuitAnimation(delegate {
        	NGUITools.SetActive(gameObject, false);
            if (callback != null)
                callback();
		});
    }

	void ItemClick(GameObject button, int id)
	{
		// The claim flag blocks a second payout for the same achievement.
		if(PlayerPrefs.GetInt("Ach" + id.ToString(), 0) > 0)
		{
			UIManager.GetInstance().ShowErrorMessage("已经领取了奖励！");
			return;//已领取
		}
		var itemView = button.transform.parent.GetComponent<AchvItem>();
		// ItemGet is read in groups of three, "x;type;amount", e.g. "0;50001;200" adds 200 to
		// key 50001; a length not divisible by three throws on the last group.
		string[] resources = itemView.ItemGet.Split(';');
		for(int i = 0; i < resources.Length; i += 3)
		{
			int add = int.Parse(resources[i+2]);
			int resType = int.Parse(resources[i+1]);
			// Each case adds the amount to the balance stored under the type's key and marks the
			// achievement claimed, while a group whose type matches no case changes nothing. For
			// example, a stored 300 plus 200 saves 500.
			switch (resType)
			{
			case 50000:
			case (int)PlayerPrefsKeys.WATER_BOX:
			case (int)PlayerPrefsKeys.SHIELD:
			case (int)PlayerPrefsKeys.STRONG_MEDICINE:
			case (int)InventoryID.IID_CostItem_Crystal:
				add += PlayerPrefs.GetInt(resType.ToString(), 0);
				PlayerPrefs.SetInt(resType.ToString(), add);
				PlayerPrefs.SetInt("Ach" + id.ToString(), 1);
				if(resType == 50000)
				{
					// The event carries the new total, not the amount added.
					NotifyManager.RaiseEvent(EventTypes.DiamondChange, new object[] { add, true, 0, 0});
				}
				break;
			case (int)PlayerPrefsKeys.MONEY_KEY:
				add += PlayerPrefs.GetInt(resType.ToString(), 0);
				PlayerPrefs.SetInt(resType.ToString(), add);
				PlayerPrefs.SetInt("Ach" + id.ToString(), 1);
				NotifyManager.RaiseEvent(EventTypes.GoldUpdate, new object[0]);
				break;
			case 40000:
			case 40001:
				add += PlayerPrefs.GetInt(resType.ToString());
				PlayerPrefs.SetInt(resType.ToString(), add);
				PlayerPrefs.SetInt("Ach" + id.ToString(), 1);
				// If the game window exists, its attack table is updated with the new count.
				var gameWin = (UIGame)UIManager.GetInstance().GetGameWindow(WindowID.WindowID_Game);
				if (gameWin != null)
				{
					gameWin.AttackTable.SetItemCount(resType, add);
				}
				break;
			}
		}
		RefreshList();
		var levelWin = (UILevelWindow)UIManager.GetInstance().GetGameWindow(WindowID.WindowID_Level);
		if(levelWin != null)
		{
			levelWin.UpdateAchievementFlag();
		}
	}

	void RefreshList()
	{
		Dictionary<int, int> FlagSource = new Dictionary<int, int> ();

		itemDic.ApplyAllItem(typeEntry => {
			typeEntry.Value.ApplyAllItem(targetEntry => {
				// For chains of two or more views the lambda hides every one; for example, targets
				// 10, 20 and 30 with only 10 claimed end on 20. A single view never enters the
				// lambda and keeps its state.
				var achv = targetEntry.Value.Aggregate(
					(current, next) => {
						current.gameObject.SetActive(false);
						next.gameObject.SetActive(false);
						// Moves on to the next view only while the current one is claimed and has
						// lower TargetCount, so the first unclaimed step of a chain is kept.
						return current.TargetCount < next.TargetCount && PlayerPrefs.GetInt("Ach" + current.AchiverID.ToString(), 0) == 1 
							? next : current;
					}
				);
				// Only the kept view is shown again, and one finished progress bar is enough to
				// flag its tab.
				achv.gameObject.SetActive(true);
				bool complete = achv.UpdateProgressBar ();
				if (complete){
					if(!FlagSource.ContainsKey(achv.tabId)){
						FlagSource.Add(achv.tabId,1);
					}else{
						FlagSource[achv.tabId] = 1;
					}
				}
			});
		});
			
		// All flags are cleared first, so a tab loses its flag when no completed item remains; tab
		// ids 1 to 3 index flags 0 to 2.
		for(int i = 0; i < TAB_COUNT; i++)
		{
			scrollTables[i].Reposition();
			flags[i].SetActive (false);
		}
		var iter = FlagSource.GetEnumerator ();
		while (iter.MoveNext()) {
			flags[iter.Current.Key-1].SetActive(true);
		}
	}

	void TabClick(GameObject g)
	{
		// Resets the opened tab's panel and every table to fixed positions and a fixed clip
		// offset, so a tab always opens from the same scroll position.
		var panel = g.GetComponent<UIToggledObjects>().activate[0];
		panel.transform.localPosition = new Vector3(68f, 172f ,0);
		panel.GetComponent<UIPanel>().cachedClipRange = new Vector2 (0f, -140f);
		for(int i = 0; i < TAB_COUNT; i ++){
			scrollTables[i].gameObject.transform.localPosition = new Vector3 (-143f, 46f, 0f);
		}
	}

	/// <summary>
	/// 入场动画
	/// </summary>
	public void EnterAnimation(EventDelegate.Callback callback)
	{
		// The TweenPosition is looked up once and cached for both animations.
		if (tweenPosition == null)
		{
			tweenPosition = gameObject.GetComponent<TweenPosition>();
		}
		
		tweenPosition.PlayForward();
		// EventDelegate.Set replaces any earlier onFinished handler, so enter and quit callbacks
		// never pile up.
		EventDelegate.Set(tweenPosition.onFinished, callback);
	}

	/// <summary>
	/// 退场动画
	/// </summary>
	public void QuitAnimation(EventDelegate.Callback callback)
	{
		if (tweenPosition == null)
		{
			tweenPosition = gameObject.GetComponent<TweenPosition>();
		}
		
		tweenPosition.PlayReverse();
		EventDelegate.Set(tweenPosition.onFinished, callback);
	}

	/// <summary>
	/// 重置动画
	/// </summary>
	public void ResetAnimation()
	{
		if (tweenPosition != null)
			tweenPosition.ResetToBeginning();
	}
}

/*
 * Runs a pop-up exchange window that builds its buttons once, on wake, from the TemplateMoney CSV
 * table, and refreshes the balances on every show. InitWindowOnAwake finds the price labels and
 * the counters, then clones three ExchangeBtn items per table row for up to three rows. ShowWindow
 * reads the stored money from PlayerPrefs and pushes it, with three item counts, to the counters
 * through the money setter. It then asks each button to refresh its state before the position
 * tween plays. Hiding plays the tween backwards and deactivates the object only when the tween
 * finishes.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Core.Asset;
using LumenWorks.Framework.IO.Csv;

public class UIMoneyExchange : UIBaseWindow, IWindowAnimation{

	/// <summary>
	/// Prefab cloned for each exchange button; it must carry an ExchangeBtn component so that Init
	/// and UpdateBtnState can be called on it.
	/// </summary>
	public GameObject Item;

	UIGrid ItemGrid;
	UpdateNum self;
	UILabel[] contents;
	List<GameObject> items;
	TweenPosition tweenpos;
	UpdateNum[] nums;

	public UIMoneyExchange()
	{
	}

	public override void InitWindowOnAwake()
	{
		base.InitWindowOnAwake();

		InitWindowData();

		windowID = WindowID.WindowID_MoneyExchange;

		ItemGrid = GameUtility.FindDeepChild<UIGrid>(gameObject, "ItemGrid");

		closeButton = GameUtility.FindDeepChild(gameObject, "Close").gameObject;

		self = GameUtility.FindDeepChild<UpdateNum>(gameObject, "Self");

		// Holds three price labels, one per table row; the loop below writes row i's need_money
		// into contents[i].
		contents = new UILabel[3];
		contents[0] = GameUtility.FindDeepChild<UILabel>(gameObject, "item1/Label");
		contents[1] = GameUtility.FindDeepChild<UILabel>(gameObject, "item2/Label");
		contents[2] = GameUtility.FindDeepChild<UILabel>(gameObject, "item3/Label");

		nums = new UpdateNum[3];
		nums[0] = GameUtility.FindDeepChild<UpdateNum>(gameObject, "Top/Stuff1");
		nums[1] = GameUtility.FindDeepChild<UpdateNum>(gameObject, "Top/Stuff2");
		nums[2] = GameUtility.FindDeepChild<UpdateNum>(gameObject, "Top/Stuff3");

		items = new List<GameObject>();
		Dictionary<string, TemplateMoney> csv = CsvManager.Instance.GetCsv<TemplateMoney>();

		// Rows are looked up by the key strings "1", "2" and "3". With only two rows, just keys
		// "1" and "2" are read and the third label keeps its text. Each row gives three buttons,
		// one per need_item/change_value pair, and all three share the row's need_money, so three
		// rows give nine grid children.
		for (int i = 0, imax = csv.Count; i < 3 && i < imax; i++) {
			string k = (i + 1).ToString ();
			contents[i].text = csv [k].need_money.ToString();

			GameObject item = NGUITools.AddChild (ItemGrid.gameObject, Item);
			ExchangeBtn e = item.GetComponent<ExchangeBtn> ();
			e.Init (csv [k].need_item1, csv [k].need_money, csv [k].change_value1);
			items.Add (item);

			item = NGUITools.AddChild (ItemGrid.gameObject, Item);
			e = item.GetComponent<ExchangeBtn> ();
			e.Init (csv [k].need_item2, csv [k].need_money, csv [k].change_value2);
			items.Add (item);

			item = NGUITools.AddChild (ItemGrid.gameObject, Item);
			e = item.GetComponent<ExchangeBtn> ();
			e.Init (csv [k].need_item3, csv [k].need_money, csv [k].change_value3);
			items.Add (item);
		}

		// Arranges the grid children only after every row's buttons have been added.
		ItemGrid.Reposition ();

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
		base.ShowWindow (data);
		// Money is read as an int and turned into a string, which the setter parses back; a
		// missing key reads as 0.
		money = PlayerPrefs.GetInt (((int)PlayerPrefsKeys.MONEY_KEY).ToString(), 0).ToString();
		items.ApplyAllItem(delegate(GameObject obj) {
			obj.GetComponent<ExchangeBtn>().UpdateBtnState();
		});

		EnterAnimation(delegate(){});
	}

	public override void HideWindow(Action action = null)
	{
		QuitAnimation (delegate() {
			isOnAnimation = false;
			NGUITools.SetActive(gameObject, false);
			if (action != null) {
				action();
			}
		});
	}

	/// <summary>
	/// Write-only property. The value must parse as an int for the self counter. Whatever the
	/// value, the setter also re-reads the WATER_BOX, SHIELD and STRONG_MEDICINE counts from
	/// PlayerPrefs into nums[0], nums[1] and nums[2].
	/// </summary>
	public string money
	{
		set {
			self.SetCount (int.Parse(value));
			nums[0].SetCount(PlayerPrefs.GetInt(((int)PlayerPrefsKeys.WATER_BOX).ToString(), 0));
			nums[1].SetCount(PlayerPrefs.GetInt(((int)PlayerPrefsKeys.SHIELD).ToString(), 0));
			nums[2].SetCount(PlayerPrefs.GetInt(((int)PlayerPrefsKeys.STRONG_MEDICINE).ToString(), 0));
		}
	}

	#region IWindowAnimation implementation

	public void EnterAnimation (EventDelegate.Callback cb)
	{

		// The tween is fetched from this object on first use and cached for the quit and reset
		// calls.
		if (null == tweenpos)
		{
			tweenpos = gameObject.GetComponent<TweenPosition>();
		}

		tweenpos.PlayForward();
		// EventDelegate.Set replaces any earlier onFinished callback, so only the most recent
		// enter or quit callback runs.
		EventDelegate.Set(tweenpos.onFinished, cb);
	}
	public void QuitAnimation (EventDelegate.Callback cb)
	{
		if (null == tweenpos)
		{
			tweenpos = gameObject.GetComponent<TweenPosition>();
		}

		tweenpos.PlayReverse();
		EventDelegate.Set(tweenpos.onFinished, cb);
	}
	
	public void ResetAnimation()
	{
		if (null != tweenpos)
		{
			tweenpos.ResetToBeginning();
		}
	}
	#endregion
}

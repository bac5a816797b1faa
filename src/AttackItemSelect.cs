/*
 * Lists every military unit in the ModelInventory's counts as an AttackSelect row, and previews
 * the clicked unit with a looping Spine attack animation and its description. Clicking an unlocked
 * row toggles it into or out of the assigned AttackItemTable. The table can call CancenlSelect or
 * SelectItem to mirror its own changes back onto the rows. InitOnAwake must run before Init or
 * UpdateVip, since it finds the child widgets they use. Init and Hide both destroy the current
 * rows.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using SkeletonAnimationDemo;
using Core.MVC;

public class AttackItemSelect : UIView 
{
	public GameObject itemPerfab ;
	public SkeletonAnimation skeAnimation ;
	AttackItemTable itemTable;

	GameObject btnAddSp;
	UIGrid itemGrid;
	UILabel selectedDescription;
	GameObject btnVipInfo;
	UILabel disVipInfo;

	#region static btn eventlistener
	static UIEventListener.VoidDelegate ClosestvipListener;
	static UIEventListener.VoidDelegate AddStaminaListener;
	#endregion
	List< GameObject > m_itemObjList = new List< GameObject >();

	public void InitOnAwake()
	{
		btnAddSp = GameUtility.FindDeepChild(gameObject, "Stamina/add").gameObject;
		itemGrid = GameUtility.FindDeepChild<UIGrid>(gameObject, "MilitoryList");
		selectedDescription = GameUtility.FindDeepChild<UILabel>(gameObject, "describe");
		btnVipInfo = GameUtility.FindDeepChild(gameObject, "VIP/Button").gameObject;
		disVipInfo = GameUtility.FindDeepChild<UILabel>(gameObject, "VIP/Descript");
		// event listener
		var stamina = UIEventListener.Get(btnAddSp);
		// The stamina listener is static, so it is built once and shared by every instance of this
		// view.
		if (AddStaminaListener == null) {
			AddStaminaListener = go => {
				// Nothing is raised when stamina is already at the cap. For example, a stored 10
				// under key 55000 plus a configured max of 50 gives 60, and a current value of 60
				// returns early.
				int maxSta = PlayerPrefs.GetInt(55000.ToString(), 0) + StaminaConfig.Instance().getInt("max");
				int curStamina = PlayerPrefs.GetInt(((int)InventoryID.IID_CostItem_Crystal).ToString(), 0);
				if( curStamina >= maxSta ){
					return ;
				}
				NotifyManager.RaiseEvent(EventTypes.StaminaExchange, new object[] { StaminaConfig.Instance().getInt("staminaCount") });}	;
		}
		stamina.onClick = AddStaminaListener;
		UIEventListener.Get(btnVipInfo).onClick = go => {
			UIManager.GetInstance().ShowWindow(WindowID.WindowID_VipPanel);
		};
	}

	public override void Init( Core.MVC.Model pModel )
	{
		base.Init( pModel );

		// DestroyImmediate removes the old rows at once, so the Reposition below lays out only the
		// new ones.
		for (int i = m_itemObjList.Count -1; i > -1; i-- )
		{
			DestroyImmediate(m_itemObjList[i]);
		}
		m_itemObjList.Clear();

		gameObject.SetActive(true);
		List<int> keyList = new List<int>();
		keyList.AddRange(( _myModel as ModelInventory )._militaryCount.Keys);
		foreach (int key in keyList)//生成部队列表
		{
			GameObject itemObj = NGUITools.AddChild( itemGrid.gameObject, itemPerfab );
			itemObj.SetActive(true);
			AttackSelect itemInfo = itemObj.GetComponent<AttackSelect>();
			int crtCount = (_myModel as ModelInventory)._militaryCount[key];
			TemplateMilitary tempMilitary = CsvDoubleKeyManager.Instance.GetData<TemplateMilitary>(key,(int)TemplateMilitary.MilitaryColumn.level);

			itemInfo.Init(key, crtCount, ( _myModel as ModelInventory).GetIcon(key), false, tempMilitary.unlockNeedLv, 0);
			UIBtnListener btnListener = UIBtnListener.Get(itemObj);
			btnListener.SetClickListener(BtnClick, key);
			m_itemObjList.Add(itemObj);
		}
		itemGrid.Reposition();
		selectedDescription.text = string.Empty;
		skeAnimation.gameObject.SetActive(false);
		UpdateVip();
	}
	
	public void BtnClick(GameObject itemObj, int Id)
	{
		skeAnimation.gameObject.SetActive(true);
		skeAnimation.gameObject.layer = LayerMask.NameToLayer(Layers.Military.ToString());
		// Every row is unhighlighted first, so exactly the clicked row shows as selected.
		m_itemObjList.ApplyAllItem((i) => i.GetComponent<AttackSelect>().Selected(false));
		AttackSelect attackItem = itemObj.GetComponent<AttackSelect>();
		attackItem.Selected(true);
		selectedDescription.text = ( _myModel as ModelInventory ).GetDiscription( Id );
		// Skeleton data is indexed by offset from the first unit id; for example, id 10010003
		// reads entry 2.
		skeAnimation.skeletonDataAsset = UIManager.GetInstance().attackerSkeData[Id - 10010001];
		skeAnimation.initialAnimationName = "attack";
		skeAnimation.loop = true;
		skeAnimation.Reset();
		// Locked units still get a preview but cannot join the table.
		if( attackItem.IsLock() )
			return;
		if( !attackItem.IsSelect() )
		{
			attackItem.SureSelect();
			table.AddItem( attackItem,Id );
		}else
		{
			table.DeleteItem( Id );
		}
	}

	public void Hide()
	{
		for (int i = m_itemObjList.Count -1; i > -1; i-- )
		{
			DestroyImmediate(m_itemObjList[i]);
		}
		m_itemObjList.Clear();

		gameObject.SetActive(false);
		skeAnimation.skeletonDataAsset = null;
		skeAnimation.initialAnimationName = String.Empty;
		skeAnimation.loop = false;
	}
	
	public AttackItemTable table
	{
		get
		{
			return itemTable;
		}
		set
		{
			itemTable = value;
		}
	}

	public void CancenlSelect( int id )
	{
		// Stops at the first row with a matching id.
		foreach (GameObject gameObject in m_itemObjList)
		{
			if( gameObject.GetComponent<AttackSelect>().GetId() == id )
			{
				gameObject.GetComponent<AttackSelect>().CancelSelect();
				break;
			}
		}
	}
	
	public void SelectItem( int id )
	{
		foreach (GameObject gameObject in m_itemObjList)
		{
			if( gameObject.GetComponent<AttackSelect>().GetId() == id )
			{
				gameObject.GetComponent<AttackSelect>().Selected( true );
				gameObject.GetComponent<AttackSelect>().SureSelect();
				break;
			}
		}
	}
	
	public void UpdateVip(){

		// Exactly one of the button and the description is visible: the button when VIP is 0, the
		// description when it is above 0.
		btnVipInfo.SetActive (PlayerPrefs.GetInt("VIP",0) == 0);					
		disVipInfo.gameObject.SetActive (PlayerPrefs.GetInt ("VIP", 0) > 0);
	}
}

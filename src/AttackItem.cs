/*
 * Drives one NGUI slot that shows an item's icon and count, and swaps between the enabled and
 * disabled backgrounds depending on whether the count is above zero. A press starts a timer that
 * Update checks. After half a second held, it loads a tooltip prefab filled with a description
 * from CSV data, and release returns that prefab to the asset pool. The click, tooltip-shown and
 * release-after-tooltip callbacks are single slots set by the Add methods. SetCDTime stores a
 * cooldown for the CoolingSet hook that runs each frame.
 */
using UnityEngine;
using System;
using Core.Asset;
 
public class AttackItem : MonoBehaviour {
	public UILabel lblCount;
	public UISprite texIcon;
	public GameObject bgEnable;
	public GameObject bgDisable;
	public GameObject selectedFrame;

	private Action<int> clickAction;
	private int id;
	private bool pressed;
	private float startTime;
	private GameObject tooltip;
	private string tipName;
	private Action tooltipAc;
	private Action<int> releaseAc;
  
	#region 冷却
	/// <summary>
	/// 冷却剩余
	/// </summary>
	protected float m_coolingRest;
	/// <summary>
	/// 冷却总时间
	/// </summary>
	protected float m_coolingTotal;
	/// <summary>
	/// 数量
	/// </summary>
	private int _count;	
	#endregion

	/// <summary>
	/// Reuses an existing component, so repeated calls don't stack a second AttackItem on the
	/// object.
	/// </summary>
	public static AttackItem Get(GameObject go)
	{
		AttackItem view = go.GetComponent<AttackItem>();
		if (view != null)
			return view;
		view = go.AddComponent<AttackItem>();
		return view;
	}
		
	public void Init(int pId, int pCount, string icon, bool selected )
	{
		id = pId;
		selectedFrame.SetActive( selected );
		texIcon.spriteName = icon;
		SetCount(pCount);
		m_coolingTotal = 0;
		m_coolingRest = 0;
	}

	public virtual void SetCount( int pCount )
	{
		lblCount.text = pCount.ToString();
		count = pCount;
		CheckEnable( pCount );
	}

	/// <summary>
	/// 获取显示数量
	/// </summary>
	/// <returns>数量</returns>
	public int GetCount()
	{
		// Reads the number back from the label text rather than from the count field.
		return int.Parse(lblCount.text);
	}

	public string GetIcon()
	{
		return texIcon.spriteName;
	}

	void CheckEnable( int num )
	{
		bool isEnable = num > 0;
		bgEnable.SetActive(isEnable);
		bgDisable.SetActive(!isEnable);
	}

	public void Selected( bool isSelected )
	{
		selectedFrame.SetActive(isSelected);
	}

	public void Show(bool isShow)
	{
		gameObject.SetActive(isShow);
	}

	public void OnClick()
	{
		if (clickAction != null)
			clickAction(id);
	}
	
	// NGUI 按下/抬起时发来 OnPress
	void OnPress(bool isPressed)
	{
		if (isPressed)
			OnPressed();
		else
			OnReleased();
	}

	public void OnPressed()
	{
		// The tooltip prefab name picked here is also the key OnReleased reclaims under, so both
		// must agree.
		if(ConstantFun.IsMissile(id) || ConstantFun.IsProp(id))
		{
			tipName = "MissileTooltip";
		}else
		{
			tipName = "MilitaryTooltip";
		}
		pressed = true;
		startTime = Time.time;
	}
	
	public void OnReleased()
	{
		// pressed is already false here when Update has shown the tooltip, so releaseAc fires
		// after a long press and not after a short tap.
		if(pressed == false && releaseAc != null)
		{
			releaseAc(GetId());
		}
		pressed = false;
		if(tooltip != null)
		{
			AssetPrefabFactory.Instance.ReclaimAsset("UserInterface/Prefab/"+tipName, tooltip, UIManager.GetInstance().prefabCachePool);
			tooltip = null;
		}
	}

	public void AddAction( Action<int> clickAc )
	{
		clickAction = clickAc;
	}

	public int GetId()
	{
		return id;
	}

	public void Clear()
	{
		id = 0;
		lblCount.text = string.Empty;
		selectedFrame.SetActive( false );
		texIcon.spriteName = string.Empty;
	}
	
	public void LoadTooltip()
	{
		tooltip = AssetPrefabFactory.Instance.GetAsset("UserInterface/Prefab/"+tipName);
		tooltip.transform.parent = transform;
		tooltip.transform.localPosition = Vector3.zero;
		tooltip.transform.localScale = transform.localScale;
		tooltip.SetActive(true);
		tooltip.GetComponentInChildren<UILabel>().text = GetDescription();
	}
	
	public void Update()
	{
		// Clearing pressed makes the tooltip load once per press, and the 0.5 s threshold
		// separates a hold from a click.
		if(pressed && Time.time - startTime > 0.5f) 
		{
			LoadTooltip();
			pressed = false;
			if( tooltipAc != null )
				tooltipAc();
		}

		CoolingSet();
	}
	
	private string GetDescription()
	{
		string dis = string.Empty;
		if(ConstantFun.IsMissile(id))
		{
			TemplateShop item = CsvManager.Instance.GetData<TemplateShop>(id.ToString());
			dis = item.note;
		}else if(ConstantFun.IsProp(id))
		{
			EffectProp item = CsvDoubleKeyManager.Instance.GetData<EffectProp>(id,(int)EffectProp.PropColumn.level);
			dis = item.EffectDescription;
		}else
		{
			TemplateMilitary item = CsvDoubleKeyManager.Instance.GetData<TemplateMilitary>(id,(int)TemplateMilitary.MilitaryColumn.level);
			dis = item.description;
			// The [00ff00] and [ffffff] tags are NGUI colour codes, turning the stat values green
			// and the labels white.
			dis += "\n\n生命值:[00ff00]        "; 
			dis += item.health;
			dis += "\n[ffffff]攻击力:[00ff00]        ";
			dis += item.attack;
			dis += "\n[ffffff]防御力:[00ff00]        ";
			dis += item.defence;
		}
		return dis;
	}
	
	public void AddTooltipAc(Action ac)
	{
		tooltipAc = ac;
	}
	
	public void AddReleaseAc(Action<int> ac)
	{
		releaseAc = ac;
	}

	public int count
	{
		set
		{
			_count = value;
		}
		get
		{
			return _count;
		}
	}

	public virtual void CoolingSet()
	{
	}

	public void SetCDTime( float coolTime )
	{
		m_coolingTotal = coolTime;
		m_coolingRest = coolTime;
	}
}

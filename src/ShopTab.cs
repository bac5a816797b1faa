/*
 * Shows one shop tab built from a TemplateShop record. Init caches the record's id, item string,
 * money type, explain text and privilege string, and UIShop reads them through the properties. The
 * owned count comes from PlayerPrefs under the id string, and UpdateCount reads it again after
 * purchases.
 */
using UnityEngine;

public class ShopTab : MonoBehaviour
{	
	public UILabel lblCount;
	public UISprite texIcon;
	public GameObject selectedFrame;
	public void Init(TemplateShop item,bool isSelect)
	{
		m_nId = int.Parse(item.id);
		// PlayerPrefs.GetInt returns 0 when nothing is stored under this key.
		lblCount.text = PlayerPrefs.GetInt(item.id).ToString();
		selectedFrame.SetActive(isSelect);
		texIcon.spriteName = item.icon01;
		m_strItems = item.item;
		m_eMoneyType = (MoneyType)item.moneytype;
        m_strExplain = item.num;
		lblCount.gameObject.SetActive(m_nId != 50005);
        m_tequan = item.tequan;
	}
	
	public void UpdateCount()
	{
		lblCount.text = PlayerPrefs.GetInt(m_nId.ToString()).ToString();
	}
	
	public void Selected(bool isSelect)
	{
		selectedFrame.SetActive(isSelect);
	}
	
	public int itemID
	{
		get {return m_nId;}
	}
	
	public string item
	{
		get {return m_strItems;}
	}
	
	public string icon
	{
		get {return texIcon.spriteName;}
	}
	
	public MoneyType GetMoneyType()
	{
		return m_eMoneyType;
	}

	public string num {
		get{ return m_strExplain; }
	}

    public string tequans
    {
        get { return m_tequan; }
    }
	
	private int m_nId;
	private string m_strItems;
	private MoneyType m_eMoneyType;
	private string m_strExplain;
    private string m_tequan;
}

/*
 * Shows one buyable entry in a shop list. Init writes the price, count, icon and privilege text
 * into UI widgets and stores the money type and item id. The getters later read the price and
 * count back by parsing those label texts, so Init must run first and both texts must hold
 * integers.
 */
using UnityEngine;

public class ShopItem : MonoBehaviour
{	
	public UILabel lblCount;
	public UISprite texIcon;
	public UISprite moneyIcon;
	public UILabel moneyText;
	public GameObject selectForm;
	public UILabel privilege;
	public virtual void Init(string icon, MoneyType moneyType, string price,string count, int itemId,string tequan)
	{
        
        if(moneyType==MoneyType.MT_Rmb)
        {
            moneyIcon.spriteName="icon_26";		
        }
        else
        {
            moneyIcon.spriteName="icon_13";
        }
        moneyText.text = price;
        lblCount.text = count;
		texIcon.spriteName = icon;
		// The count label is hidden for item id 50005, but its text is still set, so GetItemCount
		// can still parse it.
		lblCount.gameObject.SetActive(itemId != 50005);
		m_eMoneyType = moneyType;
		m_nItemId = itemId;
        selectForm.SetActive(false);
        privilege.text = tequan;
        privilege.gameObject.SetActive(!tequan.Equals("1"));
	}
	
	public MoneyType GetMoneyType()
	{
		return m_eMoneyType;
	}

	public int GetMoney()
	{
		return int.Parse(moneyText.text);
	}
		
	public int GetItemId()
	{
		return m_nItemId;
	}
			
	public int GetItemCount()
	{
		return int.Parse(lblCount.text);
	}					
	
	public void Selected(bool isSelect)
	{
		selectForm.SetActive(isSelect);
	}
	
	private MoneyType m_eMoneyType;
	private int m_nItemId;
}

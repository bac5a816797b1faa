/*
 * Builds a scrolling grid with one button per edit-room CSV row, reusing AttackItem to show the
 * room name in its count label and its icon. A click raises ClickBuildingIcon with the row id and
 * moves the highlight, child 3, from the previous button to the clicked one.
 */
using UnityEngine;
using System.Collections.Generic;

public class BuildingMenu : MonoBehaviour {
	public GameObject attacItemPrefab;
	public UIGrid itemGrid;
	public GameObject scrollBar;

	GameObject crtObj;

	void Start()
	{
		Dictionary<string, TemplateEditRoom> dic = CsvManager.Instance.GetCsv<TemplateEditRoom>();
		foreach (var item in dic)
		{
			var itemObj = NGUITools.AddChild(itemGrid.gameObject, attacItemPrefab);
			itemObj.SetActive(true);
			var view = AttackItem.Get(itemObj);
			view.lblCount.text = item.Value.name;
			view.texIcon.spriteName = item.Value.iconName;
			var btnListener = UIBtnListener.Get(itemObj);
			btnListener.SetClickListener(BtnClick, int.Parse(item.Value.id));
		}
		itemGrid.Reposition();
		UIScrollView scrollView = gameObject.GetComponent<UIScrollView>() ;
		scrollView.UpdatePosition();
	}
	
	void InitBuildingNum(object[] objs)
	{
		if(crtObj != null)
		{
			crtObj.transform.GetChild(4).gameObject.SetActive(false);
		}
	}
	
	void BtnClick(GameObject gameObject, int id)
	{
		NotifyManager.RaiseEvent(EditorEvents.ClickBuildingIcon, new object[] { id });
		// Clicking the current button again still raises the event but leaves the highlight
		// untouched.
		if (crtObj == null || crtObj != gameObject)
		{
			if(crtObj != null)
			{
				crtObj.transform.GetChild(3).gameObject.SetActive(false);
			}
			crtObj = gameObject;
			crtObj.transform.GetChild(3).gameObject.SetActive(true);
		}
	}
	
	void OnDestroy()
	{
	}
}

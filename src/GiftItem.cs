/*
 * Fills one gift entry: Init sets the icon's sprite name and the count label's text.
 */
using UnityEngine;
using Core.Asset;
using LumenWorks.Framework.IO.Csv;
using Core.MVC;

public class GiftItem : MonoBehaviour{
	public UISprite spicon;
	public UILabel lbcount;

	public GiftItem()
	{
	}

	public void Init(string iconName, string count)
	{
		spicon.spriteName = iconName;
		lbcount.text = count;
	}
}

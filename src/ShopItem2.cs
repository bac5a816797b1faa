/*
 * A shop entry that adds a grid for holding child gift items.
 */
using UnityEngine;

public class ShopItem2 : ShopItem
{	
	public UIGrid grid;
}

/*
 * Checks table lookups and the progress, unlock and inventory rules that read saved counts from
 * PlayerPrefs. Each test seeds keys, through SaveStars or PlayerPrefs.SetInt, and then reads
 * results through the managers' singletons. The GameTest base gives every test a fresh PlayerPrefs
 * folder, so no saved key carries over from another case.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class DataTests : GameTest
{
	[Fact]
	public void TablesKeepFileOrderAndMissesAreNull()
	{
		// Keys come back in the order the file lists them: 1000 to 1004, then 2000. The int lookup
		// of 1003 finds the same row that the string keys name.
		Assert.Equal(new[] { "1000", "1001", "1002", "1003", "1004", "2000" }, CsvManager.Instance.GetCsv<TemplateCastleMap>().Keys.Take(6));
		Assert.Equal("6", CsvManager.Instance.GetData<TemplateCastleMap>(1003).TotalStar);
		// A key that is not in the table gives null rather than throwing.
		Assert.Null(CsvManager.Instance.GetData<TemplateCastleMap>("1999"));
		// The double-key table groups rows by first key, and this id has second keys 1, 2 and 3
		// under it.
		Assert.Equal(new[] { 1, 2, 3 }, CsvDoubleKeyManager.Instance.GetDataByType<TemplateMilitary>(10010001).Keys);
		Assert.Equal(130, CsvDoubleKeyManager.Instance.GetData<TemplateMilitary>(10010001, 2).health);
		// A missing second key gives null, and so does a missing first key, as the next line
		// shows.
		Assert.Null(CsvDoubleKeyManager.Instance.GetData<TemplateMilitary>(10010001, 9));
		Assert.Null(CsvDoubleKeyManager.Instance.GetDataByType<RoomDatas>(99));
	}

	/// <summary>
	/// Splits comma-separated "key=value" pairs into PlayerPrefs ints. The empty string splits to
	/// nothing, so nothing is saved, and a pair without '=' or with a non-number value throws.
	/// </summary>
	static void SaveStars(string stars)
	{
		foreach (string pair in stars.Split(',', System.StringSplitOptions.RemoveEmptyEntries))
			PlayerPrefs.SetInt(pair.Split('=')[0], int.Parse(pair.Split('=')[1]));
	}

	// 进度只由连续的星级记录推出，不超过最后一关；困难模式读 2000+ 的记录
	[Theory]
	[InlineData("", true, 0, 0)]
	[InlineData("0=3,1=0", true, 2, 2)]
	[InlineData("0=3,2=3", true, 1, 1)]
	[InlineData("0=1,1=1,2=1,3=1,4=1", true, 4, 4)]
	[InlineData("0=3,2000=1", false, 1, 1)]
	[InlineData("2000=2,2001=2", false, 2, 0)]
	public void LevelProgressComesFromSavedStars(string stars, bool general, int top, int normal)
	{
		// Worked cases: "0=3,1=0" counts index 1 even with 0 stars, giving 2. "0=3,2=3" stops at
		// the gap at index 1, giving 1. Five records give 4, not 5. In hard mode "2000=2,2001=2"
		// gives 2, while the normal progress stays 0.
		SaveStars(stars);
		// The mode is a static flag on UILevelWindow, set before the reads so that curTopLevel
		// uses the matching records.
		SetStatic(typeof(UILevelWindow), "isGeneral", general);
		Assert.Equal(top, LevelManager.Instance.curTopLevel);
		Assert.Equal(normal, LevelManager.Instance.GetNormalAcLevel());
	}

	[Theory]
	[InlineData("0=3,1=2,2=0", 1003, false)]
	[InlineData("0=3,1=2,2=1", 1003, true)]
	[InlineData("0=3,1=3,2=3,3=3", 1004, false)]
	[InlineData("0=3,1=3,2=3,3=3,10010001level=2", 1004, true)]
	public void UnlockNeedsTheStarsAndTheUnitLevel(string stars, int configLevel, bool unlocked)
	{
		// Per the cases, 1003 opens once record 2 has at least 1 star, and 0 keeps it locked. 1004
		// also needs 10010001level at 2, even with 3 stars everywhere.
		SaveStars(stars);
		Assert.Equal(unlocked, LevelManager.Instance.UnlockCondition(configLevel));
	}

	[Fact]
	public void PaidDiamondPurchaseGrantsOnce()
	{
		StartGame();
		Tap("UITopbar/topRight/Diamond/button");
		// The second shop item is clicked by sending OnClick straight to its object.
		Window<UIShop>(WindowID.WindowID_Shop).GetComponentsInChildren<ShopItem>()[1].gameObject.SendMessage("OnClick");
		Run(1f);
		// Confirming only starts the payment. The grant waits for the answer that PayResult feeds
		// in by hand.
		Tap("UIMessageBox/Center/LeftBtn");
		// After the paid answer, the 495 total must show up in three places: the saved count, the
		// first-recharge window and the shop's label.
		Msg.Instance.PayResult("0|6");
		Run(1f);
		Assert.Equal(495, PlayerPrefs.GetInt("50000", 0));
		Assert.True(Shown(WindowID.WindowID_FirstRecharge));
		Assert.Contains("495", Texts(Window<UIShop>(WindowID.WindowID_Shop).gameObject));
		Assert.Empty(Debug.Exceptions);
	}

	[Fact]
	public void UsingInventoryLowersCountsAndRaisesEvents()
	{
		PlayerPrefs.SetInt("10010001level", 2);
		PlayerPrefs.SetInt("40000", 3);
		PlayerPrefs.SetInt("50001", 15);
		ModelInventory inventory = new ModelInventory();
		List<string> events = new List<string>();
		inventory.AddEventHandler(InventoryEvents.UseInventory, p => events.Add("inventory " + p[0] + " " + p[1]));
		inventory.AddEventHandler(InventoryEvents.UseMissile, p => events.Add("missile " + p[0] + " " + p[1] + " " + p[2]));
		// Traced: 10010001 goes from 2 to 1 and raises UseInventory. 40000 goes from 3 to 2 and
		// raises UseMissile with false as its third argument. 30001 has nothing saved, so it
		// reports 0 and can't be used again. Gold falls from 15 to 5 over these uses.
		inventory.UseInventory(10010001);
		inventory.UseInventory(40000);
		inventory.UseInventory(30001);
		Assert.Equal(new[] { "inventory 10010001 1", "missile 40000 2 False", "inventory 30001 0" }, events);
		Assert.Equal(1, inventory.GetCount(10010001));
		Assert.Equal(2, PlayerPrefs.GetInt("40000"));
		Assert.Equal(5, PlayerPrefs.GetInt("50001"));
		Assert.False(inventory.CanUseInventory(30001));
	}
}

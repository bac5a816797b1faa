// 地图、顶部条以及从它们打开的商店、兑换、兵种升级、研究：如玩家一样点击路径。
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Core.MVC;
using UnityEngine;
using Xunit;

public class MapTests : GameTest
{
	static void Set(string key, int value) { PlayerPrefs.SetInt(key, value); }
	static int Get(string key) { return PlayerPrefs.GetInt(key, 0); }
	/// <summary>
	/// Throws when the path is not found or has no UILabel, which fails the test.
	/// </summary>
	static string Text(string path) { return GameObject.Find(path).GetComponent<UILabel>().text; }
	/// <summary>
	/// transform.Find also reaches inactive children, so a hidden star, lock or button can be
	/// reported as inactive.
	/// </summary>
	static bool Active(string window, string path) { return GameObject.Find(window).transform.Find(path).gameObject.activeInHierarchy; }

	[Fact]
	public void StartRegistersGroupZeroAndPlaysMapMusicFollowingTheSettings()
	{
		StartGame();
		// Group 0 registration shows in NotifyManager's private table: both stamina exchange and
		// scene change must have handlers.
		IDictionary handlers = (IDictionary)GetStatic(typeof(Core.MVC.NotifyManager), "handlers");
		Assert.True(handlers.Contains(EventTypes.StaminaExchange) && handlers.Contains(EventTypes.ChangeSceneBegin));
		AudioSource music = GameObject.Find("BackgroundMusic").GetComponent<AudioSource>();
		Assert.True(music.isPlaying && !music.mute);
		// Turning both settings off is picked up within a few frames, with no window click, and
		// mutes the music that is already playing.
		Set("MusicSet", 0);
		Set("SoundSet", 0);
		Run(0.1f);
		Assert.True(music.mute);
		Assert.False(ManagerSound.Instance.IsOpenSoundEffect);
		Assert.Empty(Debug.Exceptions);
	}

	[Fact]
	public void LevelTilesShowStarsOrLockAndRouteTaps()
	{
		// Records 0 to 3 hold 3, 3, 3 and 1 stars, so the fifth tile shows none.
		Set("0", 3); Set("1", 3); Set("2", 3); Set("3", 1);
		StartGame();
		int entered = 0;
		((List<NotifyHandler>)((IDictionary)GetStatic(typeof(Core.MVC.NotifyManager), "handlers"))[EventTypes.EnterLevel]).Insert(0, p => entered = (int)p[0]);
		// Counts the active Star1 to Star3 objects under tile n.
		Func<int, int> stars = n => Enumerable.Range(1, 3).Count(i => Active("UILevelWindow", "LevelGrid/Level" + n + "/Stars/Star" + i));
		Assert.Equal(new[] { 3, 3, 3, 1, 0 }, Enumerable.Range(1, 5).Select(stars));
		// 最新一关（1004）要求步兵 2 级：显示要求，前往按钮打开兵种升级，顶部条的返回回到地图
		Tap("UILevelWindow/LevelGrid/Level5");
		// The red markup marks the unmet unit-level requirement in the lock list.
		Assert.Equal("2.步兵[ff0000]达到2级", Text("UILevelLock/item2/Label"));
		Tap("UILevelLock/item2/Button");
		Assert.True(Shown(WindowID.WindowID_MilitaryUpgrade));
		Assert.False(Shown(WindowID.WindowID_Level));
		Assert.Equal("步兵", Text("UIMilitaryUpgrade/Center/name"));
		Tap("UITopbar/topleft/Return");
		Assert.True(Shown(WindowID.WindowID_Level));
		// 困难模式没有进度：第2关锁着，点第3关说前一关未通关，第1关进入 2000
		Tap("UILevelWindow/Mode/Difficult");
		Assert.True(Active("UILevelWindow", "LevelGrid/Level2/LockSprite"));
		Tap("UILevelWindow/LevelGrid/Level3");
		Assert.Equal("前一关尚未通关", Text("UIMessageBox/Center/Text"));
		Tap("UIMessageBox/Center/LeftBtn");
		Assert.False(Shown(WindowID.WindowID_MessageBox));
		Assert.Empty(Debug.Exceptions);
		// Zero seconds runs no frame, so nothing the EnterLevel event sets off runs before entered
		// is checked.
		Tap("UILevelWindow/LevelGrid/Level1", 0);
		Assert.Equal(2000, entered);
	}

	[Fact]
	public void TopBarKeepsCountsCurrentAndTradesDiamondsForStamina()
	{
		// The gold label changes only after GoldUpdate, so the test writes 300 and then raises the
		// event by hand.
		Set("50000", 25); Set("50001", 200);
		StartGame();
		Assert.Equal("25", Text("UITopbar/topRight/Diamond/crtCount"));
		Set("50001", 300);
		NotifyManager.RaiseEvent(EventTypes.GoldUpdate);
		Run(1f);
		Assert.Equal("300", Text("UITopbar/topRight/Gold/crtCount"));
		Tap("UITopbar/topRight/Gold/add");
		Assert.True(Shown(WindowID.WindowID_MoneyExchange));
		Tap("UITopbar/topRight/Diamond/button");
		Assert.Equal("钻石可购买道具、补充体力", Text("UIShop/Center/explain"));
		Tap("UIShop/topLeft/Close");
		// 10 体力 × 2 = 20 钻石；第二次不够，去商店
		Tap("UITopbar/topRight/Stamina/add");
		Tap("UIExchangeStamina/BtnSure");
		// 25 − 20 leaves 5, and stamina reads 10 against a cap of 30. The next exchange needs 20
		// with only 5 held, which is why the shop opens and stamina stays 10.
		Assert.Equal(10, Get("55001"));
		Assert.Equal("5", Text("UITopbar/topRight/Diamond/crtCount"));
		Assert.Equal("10/30", Text("UITopbar/topRight/Stamina/count"));
		Assert.False(Shown(WindowID.WindowID_Shop));
		Tap("UITopbar/topRight/Stamina/add");
		Tap("UIExchangeStamina/BtnSure");
		Assert.True(Shown(WindowID.WindowID_Shop));
		Assert.Equal(10, Get("55001"));
		Assert.Empty(Debug.Exceptions);
	}

	[Fact]
	public void StaminaRefillsOnePointPerCycleUpToTheCap()
	{
		Set("55001", 5);
		// StaminaTime is saved as a file-time string. Eleven minutes back adds two points, taking
		// 5 to 7.
		PlayerPrefs.SetString("StaminaTime", DateTime.Now.AddMinutes(-11).ToFileTime().ToString());
		StartGame();
		Assert.Equal(7, Get("55001"));
		Assert.Equal("7/30", Text("UITopbar/topRight/Stamina/count"));
		Set("55001", 29);
		// An hour back from 29 would be worth several points, but the count stops at the cap of 30
		// and the countdown label hides.
		PlayerPrefs.SetString("StaminaTime", DateTime.Now.AddMinutes(-60).ToFileTime().ToString());
		Run(0.1f);
		Assert.Equal(30, Get("55001"));
		Assert.False(Active("UITopbar", "topRight/Stamina/time"));
		// At the cap, the add button opens no exchange window.
		Tap("UITopbar/topRight/Stamina/add");
		Assert.False(Shown(WindowID.WindowID_StaminaExchange));
		// 满了很久之后花掉一点：从花的时候起算，不一下补回
		PlayerPrefs.SetString("StaminaTime", DateTime.Now.AddMinutes(-60).ToFileTime().ToString());
		Run(0.1f);
		Set("55001", 29);
		Run(0.1f);
		Assert.Equal(29, Get("55001"));
		Assert.Empty(Debug.Exceptions);
	}

	[Fact]
	public void ShopSellsBombsForDiamondsAndMoneyBuysComeBackUnpaid()
	{
		// 15 diamonds buy one bomb at 10 and leave 5, too few for a second.
		Set("50000", 15);
		StartGame();
		Tap("UILevelWindow/Buttons/Shop");
		Transform tabs = GameObject.Find("UIShop/Center/TabGrid").transform;
		// Four tabs. Tap finds the first clone, tab 0, whose count label then reads 1.
		Assert.Equal(4, tabs.childCount);
		Tap("UIShop/Center/TabGrid/goShopTab(Clone)");
		Tap("UIShop/Center/ItemGrid/goShopItem(Clone)");
		Assert.Equal("是否花费10颗钻石购买1个炸弹", Text("UIMessageBox/Center/Text"));
		Tap("UIMessageBox/Center/LeftBtn");
		Assert.Equal(5, Get("50000"));
		Assert.Equal(1, Get("40000"));
		Assert.Equal("1", tabs.GetChild(0).Find("lblCount").GetComponent<UILabel>().text);
		// The purchase is also reported to the SDK, which shows in the captured logs.
		Assert.Contains("[SDK] ExpendVirtual(炸弹, 10, 1)", Debug.Logs);
		// 钻石不够：去钻石页；人民币买钻石和礼包都交给 SDK，未支付，什么都不给
		Tap("UIShop/Center/ItemGrid/goShopItem(Clone)");
		Tap("UIMessageBox/Center/LeftBtn");
		Assert.Equal("钻石可购买道具、补充体力", Text("UIShop/Center/explain"));
		// On the diamond page the first item costs money. Confirming only logs PayMoney and grants
		// nothing.
		Tap("UIShop/Center/ItemGrid/goShopItem(Clone)");
		Tap("UIMessageBox/Center/LeftBtn");
		// All tabs share one clone name and Find would hit the first, so tab 3 is clicked
		// directly.
		tabs.GetChild(3).gameObject.SendMessage("OnClick");
		Tap("UIShop/Center/GiftGrid/ShopItem2(Clone)");
		Tap("UIMessageBox/Center/LeftBtn");
		// Two PayMoney calls, with diamonds, bombs and FirstRecharge unchanged, show that a
		// payment with no answer grants nothing.
		Assert.Equal(2, Debug.Logs.Count(l => l.StartsWith("[SDK] PayMoney(")));
		Assert.Equal(5, Get("50000"));
		Assert.Equal(1, Get("40000"));
		Assert.Equal(0, Get("FirstRecharge"));
		Assert.Empty(Debug.Exceptions);
	}

	[Fact]
	public void MoneyExchangeTradesMaterialForGoldOrSaysItIsShort()
	{
		// One material trades for 100 gold. With none left, the second tap only shows the shortage
		// message.
		Set("50002", 1);
		StartGame();
		Tap("UITopbar/topRight/Gold/add");
		Tap("UIMoneyExchange/ItemGrid/Item(Clone)");
		Assert.Equal(0, Get("50002"));
		Assert.Equal(100, Get("50001"));
		Assert.Equal("100", Text("UITopbar/topRight/Gold/crtCount"));
		Tap("UIMoneyExchange/ItemGrid/Item(Clone)");
		Assert.EndsWith("材料不足", Text("UIMessageBox/Center/Text"));
		Assert.Equal(100, Get("50001"));
		Assert.Empty(Debug.Exceptions);
	}

	[Fact]
	public void MilitaryUpgradeSpendsStuffThenDiamondsForTheShortfallAndStopsAtTheTop()
	{
		Set("50002", 2); Set("50001", 250); Set("50000", 12); Set("10010002level", 2); Set("50003", 4);
		StartGame();
		Tap("UILevelWindow/Buttons/MilitaryUpgrade");
		// The upgrade window lists eight unit rows.
		Assert.Equal(8, GameObject.Find("UIMilitaryUpgrade/Bottom/MilitaryList").transform.childCount);
		// 弓箭手 2 级，升最后一级的材料和金币都够：显示提示
		Assert.True(GameObject.Find("UIMilitaryUpgrade/Bottom/MilitaryList").GetComponentsInChildren<UpgradeItem>().First(u => u.GetId() == 10010002).moneyTip.activeSelf);
		Assert.Equal("+30", Text("UIMilitaryUpgrade/Center/right_life/num"));
		// Level 1 to 2 spends 2 materials and 100 gold: 2 becomes 0, and 250 becomes 150.
		Tap("UIMilitaryUpgrade/upgradeBtn");
		Assert.Equal(2, Get("10010001level"));
		Assert.Equal(0, Get("50002"));
		Assert.Equal(150, Get("50001"));
		// 第3级要 4 材料 200 金币：缺的材料 4/4 加缺的金币 50/200，× 20 钻石 + 0.5 = 25.5，显示 25；只有 12，去商店
		Tap("UIMilitaryUpgrade/upgradeBtn");
		Assert.Equal("25", Text("UIDiamondExchange/Center/Diamond/count"));
		// With 12 diamonds against 25, confirming opens the shop and leaves the level at 2.
		Tap("UIDiamondExchange/Center/Btns/LeftBtn");
		Assert.True(Shown(WindowID.WindowID_Shop));
		Assert.Equal(2, Get("10010001level"));
		Tap("UIShop/topLeft/Close");
		// 正好有显示的 25 就够
		Set("50000", 25);
		// Exactly 25 covers the shortfall, so diamonds and the remaining 150 gold both end at 0.
		// At level 3 the upgrade button hides.
		Tap("UIMilitaryUpgrade/upgradeBtn");
		Tap("UIDiamondExchange/Center/Btns/LeftBtn");
		Assert.Equal(3, Get("10010001level"));
		Assert.Equal(0, Get("50000"));
		Assert.Equal(0, Get("50001"));
		Assert.Equal("lv-3", Text("UIMilitaryUpgrade/Center/level"));
		Assert.False(Active("UIMilitaryUpgrade", "upgradeBtn"));
		Assert.Empty(Debug.Exceptions);
	}

	[Fact]
	public void StudyUpgradesAPropWithStuffOrDiamonds()
	{
		// The first study level uses 2 and 1 of the two materials, leaving 1 and 0, and raises
		// 30001 to 2.
		Set("50002", 3); Set("50003", 1); Set("50000", 12);
		StartGame();
		Tap("UILevelWindow/Buttons/Study");
		Assert.Equal("1/3", Text("UIStudy/ItemGrid/StudyItem(Clone)/lblCount"));
		Tap("UIStudy/upgradeInfo/upgradeBtn");
		Assert.Equal(2, Get("30001"));
		Assert.Equal(1, Get("50002"));
		Assert.Equal(0, Get("50003"));
		// 第2级要 4+2：缺 3×2 + 2×2 = 10 钻石
		Tap("UIStudy/upgradeInfo/upgradeBtn");
		Assert.Equal("10", Text("UIDiamondExchange/Center/Diamond/count"));
		// 12 − 10 leaves 2 diamonds. The item reads 3 of 3 and its upgrade button hides.
		Tap("UIDiamondExchange/Center/Btns/LeftBtn");
		Assert.Equal(3, Get("30001"));
		Assert.Equal(2, Get("50000"));
		Assert.Equal(0, Get("50002"));
		Assert.Equal("3/3", Text("UIStudy/ItemGrid/StudyItem(Clone)/lblCount"));
		Assert.False(Active("UIStudy", "upgradeInfo/upgradeBtn"));
		Assert.Empty(Debug.Exceptions);
	}
}

/*
 * Opens the achievement, lottery, VIP, gift, settings, pause, about and service windows by tapping
 * paths or sending OnClick. Each test checks the saved PlayerPrefs results along with what the
 * windows show. A VIP or gift buy only logs a PayMoney call; the grant comes when the test feeds
 * Msg.Instance.PayResult a paid answer. Lottery timing is set through the saved LotteryTime, and
 * the draw through a fixed Random seed.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

// 成就、抽奖、VIP 与礼包、设置/暂停/关于/客服：经由真实窗口点击
public class MenuTests : GameTest
{
	static GameObject Child(UIBaseWindow window, string path)
	{
		// transform.Find reaches inactive children too, so flags and hidden buttons can be
		// checked.
		return window.transform.Find(path).gameObject;
	}

	static void Click(GameObject go)
	{
		// Clicks an object already held, for items whose path is not unique.
		go.SendMessage("OnClick");
		Run(1f);
	}

	[Fact]
	public void AchievementClaimPaysOnceAndRefreshesTheFlags()
	{
		// Unit level 2 and 10 under 60001 make 301 read 2 of 2 and leave 302 at 0 of 5. Only tab 3
		// carries a flag.
		PlayerPrefs.SetInt("10010001level", 2);
		PlayerPrefs.SetInt("60001", 10);
		StartGame();
		Tap("Buttons/Achievements", 1.5f);
		UIBaseWindow window = Window<UIAchievements>(WindowID.WindowID_UIAchievements);
		AchvItem[] items = window.GetComponentsInChildren<AchvItem>(true);
		AchvItem upgrade = items.Single(i => i.AchiverID == 301), destroy = items.Single(i => i.AchiverID == 303);
		Assert.Equal("2 / 2", upgrade.lblCount.text);
		Assert.Equal("0 / 5", items.Single(i => i.AchiverID == 302).lblCount.text);
		Assert.True(Child(window, "TabGrid/AchvTab3/flag").activeSelf);
		Assert.False(Child(window, "TabGrid/AchvTab1/flag").activeSelf);
		Tap("TabGrid/AchvTab3");

		// Claiming 301 pays 100 gold, sets Ach301 and hides the row. The map flag stays on while
		// 303 is still claimable.
		Click(upgrade.btnGet);
		GameObject mapFlag = Child(Window<UILevelWindow>(WindowID.WindowID_Level), "Buttons/Achievements/flag");
		Assert.Equal(100, PlayerPrefs.GetInt("50001"));
		Assert.Equal(1, PlayerPrefs.GetInt("Ach301"));
		Assert.False(upgrade.gameObject.activeSelf);
		Assert.True(mapFlag.activeSelf);
		// A second click on the hidden row pays nothing and shows the error window instead.
		Click(upgrade.btnGet);
		Assert.Equal(100, PlayerPrefs.GetInt("50001"));
		Assert.True(Shown(WindowID.WindowID_ErrorMessage));

		// Claiming 303 adds 5 stamina. With nothing else to claim, both the map flag and the tab
		// flag clear.
		Click(destroy.btnGet);
		Assert.Equal(5, PlayerPrefs.GetInt("55001"));
		Assert.False(mapFlag.activeSelf);
		Assert.False(Child(window, "TabGrid/AchvTab3/flag").activeSelf);
		Tap("UIAchievements/btnEsc");
		Assert.False(Shown(WindowID.WindowID_UIAchievements));
		Assert.Empty(Debug.Exceptions);
	}

	[Fact]
	public void ClaimingAChainStepShowsTheNextStep()
	{
		// Three stars on record 0 complete step 101, so the map flag shows before the window
		// opens.
		PlayerPrefs.SetInt("0", 3);
		StartGame();
		Assert.NotNull(GameObject.Find("Buttons/Achievements/flag"));
		Tap("Buttons/Achievements", 1.5f);
		AchvItem[] items = Window<UIAchievements>(WindowID.WindowID_UIAchievements).GetComponentsInChildren<AchvItem>(true);
		AchvItem first = items.Single(i => i.AchiverID == 101), next = items.Single(i => i.AchiverID == 102);
		Assert.False(next.gameObject.activeSelf);
		// Claiming 101 pays 10 diamonds and reveals step 102 at 3 of 9, not yet claimable.
		Click(first.btnGet);
		Assert.Equal(10, PlayerPrefs.GetInt("50000"));
		Assert.Contains("10", Texts(Window<UITopbar>(WindowID.WindowID_TopBar).gameObject));
		Assert.True(next.gameObject.activeSelf);
		Assert.Equal("3 / 9", next.lblCount.text);
		Assert.False(next.btnGet.activeSelf);
		Assert.Empty(Debug.Exceptions);
	}

	static void SetLastSpin(double secondsAgo)
	{
		// Saves the last spin as a file-time string, then runs a few frames so the countdown picks
		// it up.
		PlayerPrefs.SetString("LotteryTime", DateTime.Now.AddSeconds(-secondsAgo).ToFileTime().ToString());
		Run(0.1f);
	}

	[Fact]
	public void LotteryWaitsOutTheCoolDownThenSpinsPaysAndCloses()
	{
		StartGame();
		LevelManager.Instance.curLevel = 3;
		Tap("Buttons/Lottery");
		UILottery lottery = Window<UILottery>(WindowID.WindowID_Lottery);
		UIButton start = Child(lottery, "Animal/Start").GetComponent<UIButton>();
		UILabel time = Child(lottery, "Animal/Start/Time").GetComponent<UILabel>();
		Assert.False(Shown(WindowID.WindowID_TopBar));
		Assert.Equal("200", Child(lottery, "Animal/Items/Item2/count").GetComponent<UILabel>().text);
		// With no spin saved, Start is disabled and the countdown reads 01:00.
		Assert.False(start.isEnabled);
		Assert.Equal("01:00", time.text);

		// Tapping the disabled button shows no prize.
		Tap("Animal/Start", 6f);
		Assert.False(Shown(WindowID.WindowID_UIShowPrizes));
		SetLastSpin(30);
		Assert.False(start.isEnabled);
		Assert.StartsWith("00:", time.text);
		// 61 seconds passes the minute, so Start enables and the countdown hides.
		SetLastSpin(61);
		Assert.True(start.isEnabled);
		Assert.False(time.gameObject.activeSelf);

		// 种子 14 抽中第 0 格（钻石）：奖励经 DiamondChange 报出（UILottery.cs:168 传的是 int）
		UnityEngine.Random.InitState(14);
		Tap("Animal/Start", 6f);
		Assert.False(start.isEnabled);
		UIShowPrizes prizes = Window<UIShowPrizes>(WindowID.WindowID_UIShowPrizes);
		Assert.True(Shown(WindowID.WindowID_UIShowPrizes));
		LotteryConfig config = LotteryConfig.Instance();
		int row = 0;
		Assert.Equal(config.get(row, "icon"), Child(prizes, "Icon").GetComponent<UISprite>().spriteName);
		// Expected prize: the row's count × 4^xishu, cut to int. The same amount is saved under
		// the row's rewardId.
		int prize = (int)(config.getFloat(row, "count") * Mathf.Pow(4, config.getFloat(row, "xishu")));
		Assert.Equal(prize.ToString(), Child(prizes, "count").GetComponent<UILabel>().text);
		Assert.Equal(prize, PlayerPrefs.GetInt(config.get(row, "rewardId")));
		// The needle's z angle plus 3600 must lie within the row's leftAngle to rightAngle range,
		// so the stop matches the drawn row.
		Assert.InRange(Child(lottery, "Animal/Needle").transform.localEulerAngles.z + 3600,
			config.getFloat(row, "leftAngle"), config.getFloat(row, "rightAngle"));

		// Closing the prize window also closes the lottery and brings the top bar back.
		Tap("UIShowPrizes/Btnclose");
		Assert.False(Shown(WindowID.WindowID_UIShowPrizes));
		Assert.False(Shown(WindowID.WindowID_Lottery));
		Assert.True(Shown(WindowID.WindowID_TopBar));
		Assert.Empty(Debug.Exceptions);
	}

	[Fact]
	public void LotteryDrawsFollowTheWeights()
	{
		// Seed 7 fixes the sequence. Over 20000 draws, each of the eight rows must land within
		// 0.015 of weight / 100.
		UnityEngine.Random.InitState(7);
		LotteryConfig config = LotteryConfig.Instance();
		int[] hits = new int[8];
		for (int n = 0; n < 20000; n++)
			hits[config.getRandIndex()]++;
		for (int i = 0; i < 8; i++)
			Assert.InRange(hits[i] / 20000f, config.getInt(i, "weight") / 100f - 0.015f, config.getInt(i, "weight") / 100f + 0.015f);
	}

	[Fact]
	public void VipBuyComesBackUnpaidAndAPaidAnswerGrantsIt()
	{
		StartGame();
		Tap("Buttons/Vip");
		UIVipPanel vip = Window<UIVipPanel>(WindowID.WindowID_VipPanel);
		Tap("UIVipPanel/recharge");
		// VIP stays 0 and the recharge button stays until an answer arrives.
		Assert.Contains("[SDK] PayMoney(007, 8, 0)", Debug.Logs);
		Assert.Equal(0, PlayerPrefs.GetInt("VIP"));
		Assert.True(Child(vip, "recharge").activeSelf);

		// The paid answer sets VIP to 1, swaps recharge for BuySucceed and opens the
		// first-recharge window.
		Msg.Instance.PayResult("0|8");
		Run(1f);
		Assert.Equal(1, PlayerPrefs.GetInt("VIP"));
		Assert.False(Child(vip, "recharge").activeSelf);
		Assert.True(Child(vip, "BuySucceed").activeSelf);
		Assert.True(Shown(WindowID.WindowID_FirstRecharge));
		Tap("UIFirstRecharge/Close");
		Tap("UIVipPanel/close");
		Assert.False(Shown(WindowID.WindowID_FirstRecharge) || Shown(WindowID.WindowID_VipPanel));
		Assert.Empty(Debug.Exceptions);
	}

	[Fact]
	public void GiftBuyComesBackUnpaidAndAPaidAnswerGrantsOnce()
	{
		StartGame();
		NotifyManager.RaiseEvent(EventTypes.ShowGift, ShowGiftType.SGT_Win);
		Run(1f);
		Assert.True(Shown(WindowID.WindowID_UIGift));
		Assert.Contains("优惠20%", Texts(Window<UIGiftPanel>(WindowID.WindowID_UIGift).gameObject));
		// The panel closes at once, before any answer, and no bombs are granted yet.
		Tap("UIGiftPanel/buybtn");
		Assert.Contains("[SDK] PayMoney(001, 4, 2)", Debug.Logs);
		Assert.False(Shown(WindowID.WindowID_UIGift));
		Assert.Equal(0, PlayerPrefs.GetInt("40000"));

		Msg.Instance.PayResult("0|4");
		Run(1f);
		// The paid answer grants 2 of each of two items and 500 gold.
		Assert.Equal(2, PlayerPrefs.GetInt("40000"));
		Assert.Equal(2, PlayerPrefs.GetInt("40001"));
		Assert.Equal(500, PlayerPrefs.GetInt("50001"));
		Assert.True(Shown(WindowID.WindowID_FirstRecharge));
		Assert.Empty(Debug.Exceptions);
	}

	[Fact]
	public void AboutServiceOpenAndCloseSetAndPauseToggleSound()
	{
		StartGame();
		Tap("Buttons/About");
		Assert.True(Shown(WindowID.WindowID_About));
		Tap("UIAbout/Close");
		Tap("Buttons/Service");
		Assert.True(Shown(WindowID.WindowID_Service));
		Tap("UIService/Center/Close");
		Assert.False(Shown(WindowID.WindowID_About) || Shown(WindowID.WindowID_Service));

		Tap("Buttons/Set");
		UISet set = Window<UISet>(WindowID.WindowID_Set);
		Tap("UISet/Center/BtnMusic");
		Tap("UISet/Center/BtnSound");
		// Each toggle moves its setting from the default 1 to 0, so the sum is 0 and the music
		// button shows icon_9.
		Assert.Equal(0, PlayerPrefs.GetInt("MusicSet", 1) + PlayerPrefs.GetInt("SoundSet", 1));
		Assert.Equal("icon_9", Child(set, "Center/BtnMusic").GetComponent<UIButton>().normalSprite);
		Assert.False(ManagerSound.Instance.IsOpenMusic || ManagerSound.Instance.IsOpenSoundEffect);
		Tap("UISet/Center/Close");
		Assert.False(Shown(WindowID.WindowID_Set));

		// One star record lets the Level2 tile start a battle, where the pause window can be
		// opened.
		PlayerPrefs.SetInt("0", 3);
		Tap("LevelGrid/Level2", 2f);
		Tap("TopLeft/PauseGame");
		UIPause pause = Window<UIPause>(WindowID.WindowID_Pause);
		Assert.Equal("icon_9", Child(pause, "Center/BtnSound").GetComponent<UIButton>().normalSprite);
		Tap("UIPause/Center/BtnMusic");
		Tap("UIPause/Center/BtnSound");
		// Pause starts from the saved off state. Toggling both switches sound back on and shows
		// icon_17.
		Assert.Equal("icon_17", Child(pause, "Center/BtnMusic").GetComponent<UIButton>().normalSprite);
		Assert.True(ManagerSound.Instance.IsOpenMusic && ManagerSound.Instance.IsOpenSoundEffect);
		Assert.Empty(Debug.Exceptions);
	}
}

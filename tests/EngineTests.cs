using UnityEngine;
using Xunit;

public class EngineTests : GameTest
{
	[Fact]
	public void MusicSettingIsKeptAcrossARestart()
	{
		StartGame();
		Tap("UILevelWindow/Buttons/Set");
		Tap("UISet/Center/BtnMusic");
		string folder = PlayerPrefs.Folder;
		Engine.Reset();
		SetStatic(typeof(ManagerMain), "mIntance", false);
		PlayerPrefs.Folder = folder;
		StartGame();
		Tap("UILevelWindow/Buttons/Set");
		Assert.Equal("icon_9", GameObject.Find("UISet/Center/BtnMusic").GetComponent<UIButton>().normalSprite);
		Assert.Empty(Debug.Exceptions);
	}

	static int Prizes()
	{
		int sum = 0;
		for (int i = 0; i < 8; i++)
			sum += PlayerPrefs.GetInt(LotteryConfig.Instance().get(i, "rewardId"), 0);
		return sum;
	}

	// 上次抽奖在两分钟前：冷却已过，开始按钮可用
	static void SpinAfterCooldown(float seconds)
	{
		StartGame();
		PlayerPrefs.SetString("LotteryTime", System.DateTime.Now.AddMinutes(-2).ToFileTime().ToString());
		Tap("UILevelWindow/Buttons/Lottery");
		Tap("UILottery/Animal/Start", seconds);
	}

	[Fact]
	public void LotteryPaysOnceWhenTheNeedleStops()
	{
		SpinAfterCooldown(4f);
		Assert.Equal(0, Prizes());
		Run(2f);
		int prizes = Prizes();
		Assert.True(prizes > 0);
		Assert.True(Shown(WindowID.WindowID_UIShowPrizes));
		Run(6f);
		Assert.Equal(prizes, Prizes());
		Assert.Empty(Debug.Exceptions);
	}

	[Fact]
	public void DisabledStartButtonTakesNoSecondSpin()
	{
		SpinAfterCooldown(6f);
		int prizes = Prizes();
		Tap("UILottery/Animal/Start", 6f);
		Assert.Equal(prizes, Prizes());
		Assert.Empty(Debug.Exceptions);
	}

	[Fact]
	public void VipPaymentIsAnsweredUnpaid()
	{
		StartGame();
		Tap("UILevelWindow/Buttons/Vip");
		Tap("UIVipPanel/recharge");
		Assert.Contains(Debug.Logs, l => l.Contains("[SDK] PayMoney(007, 8, 0)"));
		Assert.Equal(0, PlayerPrefs.GetInt("VIP", 0));
		Assert.True(GameObject.Find("UIVipPanel/recharge").activeSelf);
		Assert.False(Shown(WindowID.WindowID_FirstRecharge));
		Assert.Empty(Debug.Exceptions);
	}
}

/*
 * Drives the battle screen through its managers. ShowGame builds a battlefield model for 1000,
 * initialises the controllers from the town container and opens the game window. Each test then
 * checks window stacking, event delivery or handler binding.
 */
using System.Collections;
using System.Reflection;
using UnityEngine;
using Xunit;

public class FrameworkTests : GameTest
{
	// 进入一场战斗的界面：战场模型加上战斗界面（战斗控制器组 1 已注册）
	static UIGame ShowGame()
	{
		new ModelBattlefield(1000);
		ManagerController.Instance.InitCTR(BattlefieldContainer.FromTownContainer);
		return (UIGame)UIManager.GetInstance().ShowWindow(WindowID.WindowID_Game);
	}

	[Fact]
	public void GameWindowStaysUnderTheResult()
	{
		StartGame();
		ShowGame();
		Run(1f);
		Assert.False(Shown(WindowID.WindowID_Level));
		UIManager.GetInstance().ShowWindow(WindowID.WindowID_Result);
		Run(1f);
		Assert.True(Shown(WindowID.WindowID_Result));
		Assert.True(Shown(WindowID.WindowID_Game));
		Assert.Empty(Debug.Exceptions);
	}

	[Fact]
	public void UnitDeathReachesBothControllers()
	{
		StartGame();
		UIGame game = ShowGame();
		// One MilitaryDie event must raise the inventory model's dead count and also refresh the
		// target label to 1 of 3.
		NotifyManager.RaiseEvent(EventTypes.MilitaryDie, "10010001");
		Assert.Equal(1, ModelBattlefield.Instance.modelInventory.deadCount);
		Assert.Contains("阵亡 1/3", Texts(game.GameTarget.gameObject));
		Assert.Empty(Debug.Exceptions);
	}

	[Fact]
	public void ShowingTheGameTwiceBindsTheInventoryOnce()
	{
		StartGame();
		ShowGame();
		UIManager.GetInstance().HideWindow(WindowID.WindowID_Game);
		UIManager.GetInstance().ShowWindow(WindowID.WindowID_Game);
		Core.MVC.Model model = ModelBattlefield.Instance.modelInventory;
		// handlers is private, so it is read by reflection. A single entry per event proves that
		// hiding and reshowing the window added no second listener.
		IDictionary handlers = (IDictionary)typeof(Core.MVC.Model).GetField("handlers", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(model);
		Assert.Single((IList)handlers[InventoryEvents.UseInventory]);
		Assert.Single((IList)handlers[InventoryEvents.UseMissile]);
		Assert.Empty(Debug.Exceptions);
	}
}

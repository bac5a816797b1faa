// 战斗流程：进入关卡、选兵、开战（体力）、暂停、结束与结算按钮、活动关卡。战斗本身的胜负由测试直接调用 GameOver。
// 用第 2 关（1001）：第 1 关先放教学。
using System.Linq;
using UnityEngine;
using Xunit;

public class BattleFlowTests : GameTest
{
	/// <summary>
	/// Looked up again on each use, so it always reaches the game window that is current after a
	/// restart or a level change.
	/// </summary>
	static UIGame Game { get { return Window<UIGame>(WindowID.WindowID_Game); } }

	// 已通过前 cleared 关（每关 3 星），再点第 level 关
	static void Enter(int level, int cleared, int stamina = 0, int vip = 0)
	{
		// Key i holds the stars of level i + 1 (winning level 2 later writes key "1"), so cleared
		// = 1 sets only key "0" and level 2 is the first one not yet won.
		for (int i = 0; i < cleared; i++)
			PlayerPrefs.SetInt(i.ToString(), 3);
		// Stored before StartGame so the value is already in place when the menu opens; the
		// default of 0 is enough for tests that only reach troop selection.
		PlayerPrefs.SetInt("55001", stamina);
		StartGame();
		// Becomes VIP through the purchase route, a recharge tap followed by a simulated payment
		// callback, and does so before the level tap, so the level opens with VIP already set.
		if (vip == 1)
		{
			Tap("Buttons/Vip");
			Tap("UIVipPanel/recharge");
			Msg.Instance.PayResult("0|8");
		}
		// The grid's Level2 opens stage 1001, as the first test asserts.
		Tap("LevelGrid/Level" + level);
	}

	/// <summary>
	/// Searches every AttackSelect under the selection panel; First throws when no selector has the
	/// id, which fails the calling test.
	/// </summary>
	static AttackSelect Unit(int id)
	{
		return Game.AttackSelect.GetComponentsInChildren<AttackSelect>().First(u => u.GetId() == id);
	}

	static void TapUnit(int id)
	{
		// Sends OnClick to the selector's object directly, then runs 0.2 s so the bar has changed
		// before the caller reads it.
		Unit(id).gameObject.SendMessage("OnClick");
		Run(0.2f);
	}

	static int[] Bar()
	{
		// Slots whose item id is 0 are dropped, so a bar with nothing on it gives an empty array,
		// as after Restart.
		return Game.AttackTable.GetAttackList().Select(i => i.GetId()).Where(id => id != 0).ToArray();
	}

	static void StartBattle(int stamina)
	{
		// Level 2 with level 1 won, and the first unit on the bar; the callers pass 3, which
		// covers both the start charge and the charge on winning.
		Enter(2, 1, stamina);
		TapUnit(10010001);
		Tap("BottomRight/StartGame");
	}

	static void End(bool win)
	{
		ManagerBattlefield.Instance.GameOver(win);
		// The 1 s run lets the end-of-battle windows open before the caller checks them.
		Run(1f);
	}

	[Fact]
	public void EnterLevelOpensTroopSelectionInTheBattleScene()
	{
		Enter(2, 1);
		Assert.NotNull(ManagerBattlefield.Instance);
		Assert.NotNull(ManagerBattlefield.Instance.GetComponent<BattleField>());
		Assert.Equal(1001, ModelBattlefield.Instance.curStageId);
		// Entering stops at troop selection; stamina is only checked at Start, which is why
		// Enter's default of 0 is enough here.
		Assert.Equal(GameState.GS_Select_AttackItem, ManagerGameState.Instance.CurState);
		Assert.True(Shown(WindowID.WindowID_Game));
		Assert.False(Shown(WindowID.WindowID_Level));
		// 8 个兵种，第 3 关才解锁的法师起都锁着
		Assert.Equal(8, Game.AttackSelect.GetComponentsInChildren<AttackSelect>().Length);
		Assert.False(Unit(10010005).IsLock());
		Assert.True(Unit(10010006).IsLock());
		Assert.Empty(Debug.Exceptions);
	}

	// 不是 VIP 显示 3 格，第 3 格之后的兵替换第 3 格；VIP 显示 4 格
	[Theory]
	[InlineData(0, new[] { 10010001, 10010002, 10010005 })]
	[InlineData(1, new[] { 10010001, 10010002, 10010004, 10010005 })]
	public void TappedUnitsFillTheBarUpToItsSlots(int vip, int[] bar)
	{
		Enter(2, 1, 0, vip);
		// With 3 slots, the units ending 1, 2 and 4 fill them, 5 replaces 4 in the last slot and 6
		// is locked and adds nothing, giving the 1, 2, 5 bar; with 4 slots the first four fit and
		// 6 is refused again.
		foreach (int id in new[] { 10010001, 10010002, 10010004, 10010005, 10010006 })
			TapUnit(id);
		Assert.Equal(bar, Bar());
		// Tapping a unit already on the bar takes it off and the later ones move up, so the bar
		// equals the expected list without its first entry.
		TapUnit(10010001);
		Assert.Equal(bar.Skip(1).ToArray(), Bar());
		Assert.False(Unit(10010001).IsSelect());
		Assert.Empty(Debug.Exceptions);
	}

	[Fact]
	public void BarItemTooltipAndVipButton()
	{
		Enter(2, 1);
		TapUnit(10010001);
		AttackItem item = Game.AttackTable.GetAttackList()[0];
		// Held for 1 s of game time, the item shows its tooltip among its texts; releasing and
		// running 0.2 s removes it.
		item.gameObject.SendMessage("OnPress", true);
		Run(1f);
		Assert.Contains(Texts(item.gameObject), t => t.StartsWith("步兵：攻城部队"));
		item.gameObject.SendMessage("OnPress", false);
		Run(0.2f);
		Assert.DoesNotContain(Texts(item.gameObject), t => t.StartsWith("步兵"));
		// 再短按一次不再回收那个说明；之后同时长按两格，各有各的说明
		item.gameObject.SendMessage("OnPress", true);
		item.gameObject.SendMessage("OnPress", false);
		TapUnit(10010002);
		AttackItem other = Game.AttackTable.GetAttackList()[1];
		item.gameObject.SendMessage("OnPress", true);
		other.gameObject.SendMessage("OnPress", true);
		Run(1f);
		Assert.Contains(Texts(item.gameObject), t => t.StartsWith("步兵"));
		Assert.Contains(Texts(other.gameObject), t => t.StartsWith("弓箭手"));
		Tap("VIP/Button");
		Assert.True(Shown(WindowID.WindowID_VipPanel));
		Assert.Empty(Debug.Exceptions);
	}

	[Fact]
	public void StartIsRefusedWithoutAUnitAndWithoutStamina()
	{
		Enter(2, 1, 2);
		// Start with nothing on the bar is refused with a message box, which its left button
		// closes.
		Tap("BottomRight/StartGame");
		Assert.True(Shown(WindowID.WindowID_MessageBox));
		Tap("Center/LeftBtn");
		TapUnit(10010001);
		// With a unit chosen but only 2 stamina, below the 3 needed, the exchange window opens and
		// nothing is charged.
		Tap("BottomRight/StartGame");
		Assert.True(Shown(WindowID.WindowID_StaminaExchange));
		Assert.Equal(2, PlayerPrefs.GetInt("55001"));
		Assert.Equal(GameState.GS_Select_AttackItem, ManagerGameState.Instance.CurState);
		Assert.Empty(Debug.Exceptions);
	}

	[Fact]
	public void StartChargesStaminaAndPlaysWithSpeedUpAndPause()
	{
		Enter(2, 1, 3);
		// 开战前暂停再继续：仍在选兵，不判胜负
		Tap("TopLeft/PauseGame");
		Tap("Center/Continue");
		Assert.Equal(GameState.GS_Select_AttackItem, ManagerGameState.Instance.CurState);
		Assert.False(Shown(WindowID.WindowID_Result));
		TapUnit(10010001);
		Tap("BottomRight/StartGame");
		// 需要 Consume+AddConsume = 3，只扣 Consume = 2
		Assert.Equal(1, PlayerPrefs.GetInt("55001"));
		Assert.Equal(GameState.GS_Game_Play, ManagerGameState.Instance.CurState);
		Tap("TopLeft/SpeedUp");
		Assert.Equal(2f, Time.timeScale);
		Tap("TopLeft/PauseGame");
		Assert.True(Shown(WindowID.WindowID_Pause));
		Assert.Equal(0f, Time.timeScale);
		// Continue brings back the sped-up scale of 2, not 1, so pausing does not lose the speed
		// chosen before it.
		Tap("Center/Continue");
		Assert.False(Shown(WindowID.WindowID_Pause));
		Assert.Equal(GameState.GS_Game_Play, ManagerGameState.Instance.CurState);
		Assert.Equal(2f, Time.timeScale);
		Tap("TopLeft/PauseGame");
		// Restart goes back to selection on the same stage, and the unit chosen earlier is not
		// kept on the bar.
		Tap("Center/Restart");
		Assert.Equal(GameState.GS_Select_AttackItem, ManagerGameState.Instance.CurState);
		Assert.Equal(1001, ModelBattlefield.Instance.curStageId);
		Assert.Empty(Bar());
		Tap("TopLeft/PauseGame");
		// Return ends the battle scene (its manager is gone), shows the level window and leaves
		// timeScale at 1.
		Tap("Center/Return");
		Assert.Null(ManagerBattlefield.Instance);
		Assert.True(Shown(WindowID.WindowID_Level));
		Assert.Equal(1f, Time.timeScale);
		Assert.Empty(Debug.Exceptions);
	}

	[Fact]
	public void FirstWinUnlocksAUnitThenSavesStarsRewardsAndGoesToTheNextLevel()
	{
		StartBattle(3);
		End(true);
		Assert.Equal(GameState.GS_Game_Over, ManagerGameState.Instance.CurState);
		Assert.Equal("法师", Texts(Window<UIUnlock>(WindowID.WindowID_Unlock).gameObject)[0]);
		// The result window is checked only after the unlock window's button is tapped.
		Tap("UIUnlock/Button");
		Assert.True(Shown(WindowID.WindowID_Result));
		Assert.Equal(3, PlayerPrefs.GetInt("1"));
		// 3 星 × 20 金币 + 首次通关 5 钻石、冰弹 1、盾牌 1；胜利再扣体力 nCrystal 1
		Assert.Equal(60 + ModelBattlefield.Instance.modelGold.curGoldNum, PlayerPrefs.GetInt("50001"));
		Assert.Equal(5, PlayerPrefs.GetInt("50000"));
		Assert.Equal(1, PlayerPrefs.GetInt("40001"));
		Assert.Equal(1, PlayerPrefs.GetInt("50003"));
		// Stamina went from 3 to 1 at the start and from 1 to 0 on the win.
		Assert.Equal(0, PlayerPrefs.GetInt("55001"));
		Assert.Equal(2, LevelManager.Instance.curTopLevel);
		// Level 2 is stage 1001, so the next level is stage 1002.
		Tap("Battle/NextLevel");
		Assert.Equal(1002, ModelBattlefield.Instance.curStageId);
		Assert.Equal(2, LevelManager.Instance.curLevel);
		Assert.True(Shown(WindowID.WindowID_Game));
		Assert.Empty(Debug.Exceptions);
	}

	// 再次通过只给星星奖励，不再解锁兵种，星级记录只升不降
	[Fact]
	public void ReplayedWinGivesOnlyStarRewards()
	{
		// Level 2 is already on record with 3 stars, so this win is a replay.
		PlayerPrefs.SetInt("1", 3);
		StartBattle(3);
		// Gold collected in the battle is zeroed, so key "50001" receives only the star reward of
		// 3 × 20 = 60.
		ModelBattlefield.Instance.modelGold.curGoldNum = 0;
		End(true);
		Assert.True(Shown(WindowID.WindowID_Result));
		Assert.False(Shown(WindowID.WindowID_Unlock));
		Assert.Equal(60, PlayerPrefs.GetInt("50001"));
		Assert.Equal(0, PlayerPrefs.GetInt("50000"));
		Assert.Equal(3, PlayerPrefs.GetInt("1"));
		Tap("Battle/Restart");
		Assert.Equal(1001, ModelBattlefield.Instance.curStageId);
		Assert.True(Shown(WindowID.WindowID_Game));
		Assert.Empty(Debug.Exceptions);
	}

	// 失败随机给礼包（支付未成功即关闭）或炸弹（钻石买下）：种子 1 给炸弹，种子 3 给礼包
	[Theory]
	[InlineData(1, false)]
	[InlineData(3, true)]
	public void LossSavesNothingAndOffersStrategyAndAGift(int seed, bool gift)
	{
		PlayerPrefs.SetInt("50000", 100);
		StartBattle(3);
		// Seeded after the battle has started and just before GameOver, so the choice between bomb
		// and gift at the loss comes from this seed.
		Random.InitState(seed);
		End(false);
		Assert.True(Shown(WindowID.WindowID_Result));
		Assert.Equal(-1, PlayerPrefs.GetInt("1", -1));
		// The fail counter is keyed by the grid's number 2, while the star record uses the index
		// key "1".
		Assert.Equal(1, PlayerPrefs.GetInt("LevelFail2"));
		Assert.True(Shown(gift ? WindowID.WindowID_UIGift : WindowID.WindowID_UIBomb));
		Tap("buybtn");
		Assert.False(Shown(WindowID.WindowID_UIGift) || Shown(WindowID.WindowID_UIBomb));
		// In the gift case the diamonds stay at 100; in the bomb case 10 are spent when the
		// purchase leaves key "40000" at 1 and 8 otherwise, giving 90 or 92.
		Assert.Equal(gift ? 100 : PlayerPrefs.GetInt("40000") == 1 ? 90 : 92, PlayerPrefs.GetInt("50000"));
		// Closes any message box the purchase left open so the result buttons can be tapped.
		UIManager.GetInstance().CloseMessageBox();
		Run(1f);
		Tap("Battle/BtnStrategy");
		Assert.True(Shown(WindowID.WindowID_Strategy));
		Tap("Battle/BtnReturn");
		Assert.Null(ManagerBattlefield.Instance);
		Assert.True(Shown(WindowID.WindowID_Level));
		Assert.Empty(Debug.Exceptions);
	}

	[Fact]
	public void ActivityLevelChargesItsOwnStamina()
	{
		PlayerPrefs.SetInt("55001", 3);
		StartGame();
		Tap("Buttons/Activity");
		// An activity level runs under its own manager without the battlefield manager or the top
		// bar, yet still uses the battlefield model with stage 1001.
		Tap("Levels/Level1");
		Assert.NotNull(ManagerActivity.Instance);
		Assert.Null(ManagerBattlefield.Instance);
		Assert.False(Shown(WindowID.WindowID_TopBar));
		Assert.Equal(1001, ModelBattlefield.Instance.curStageId);
		TapUnit(10010001);
		Tap("BottomRight/StartGame");
		// stamina 2 开始时扣，staminaByWin 1 胜利时扣
		Assert.Equal(1, PlayerPrefs.GetInt("55001"));
		ManagerActivity.Instance.GameOver(true);
		Run(1f);
		Assert.Equal(0, PlayerPrefs.GetInt("55001"));
		// The activity win writes no star record for level 1.
		Assert.Equal(-1, PlayerPrefs.GetInt("0", -1));
		Tap("Center/LeftBtn");
		Assert.Null(ManagerActivity.Instance);
		Assert.True(Shown(WindowID.WindowID_Level));
		Assert.Empty(Debug.Exceptions);
	}
}

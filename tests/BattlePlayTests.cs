// 战斗中：点战场放兵、炸弹和道具，兵走向目标并攻击，建筑和首领还击，分出胜负。
using Core.MVC;
using UnityEngine;
using Xunit;

public class BattlePlayTests : GameTest
{
	static ModelBattlefield Field { get { return ModelBattlefield.Instance; } }

	// 第2关（1001，只有一道城墙，首领在 (4,0)）：选第一个兵（步兵）开战
	static void Enter()
	{
		// Level 1 is recorded as won so that Level2 is open; stamina 10 is more than a start
		// needs.
		PlayerPrefs.SetInt("0", 3);
		PlayerPrefs.SetInt("55001", 10);
		StartGame();
		Tap("UILevelWindow/LevelGrid/Level2");
		Tap("AttackSelect/MilitoryList/itemPerfab(Clone)");
		Tap("BottomRight/StartGame");
	}

	static void Touch(float x, float y)
	{
		// Down for one frame and up for the next, so code that reads the press and the release on
		// separate frames sees one tap at screen point (x, y).
		Input.SetMouse(new Vector3(x, y, 0), true);
		Run(FrameTime);
		Input.SetMouse(new Vector3(x, y, 0), false);
		Run(FrameTime);
	}

	[Fact]
	public void TapPlacesUnitWhichWalksBreaksTheWallAndWins()
	{
		Enter();
		Touch(300, 300);
		ModelUnit unit = Assert.Single(Field.modelMilitary.units);
		// With the stub camera at (0, 0), one pixel is 6.4 / 640 = 0.01 units: x (300 - 480) ×
		// 0.01 = -1.8 and y (300 - 320) × 0.01 = -0.2.
		Assert.True(Vector3.Distance(new Vector3(-1.8f, -0.2f, 0), unit.pos) < 0.1f);
		Assert.Equal(0, Field.modelInventory.GetCount(10010001));
		GameObject view = GameObject.Find("Unit10010001");
		// Layer 10 is the one the stub names "Military".
		Assert.Equal(10, view.layer);
		Run(2);
		// After 2 s the unit has walked right past x -0.2, and its view follows the model's
		// position.
		Assert.True(unit.pos.x > -0.2f && Vector3.Distance(view.transform.position, unit.pos) < 0.1f);
		Run(8);
		Assert.True(Field.modelVictory.IsSuccess);
		Assert.Equal(GameState.GS_Game_Over, ManagerGameState.Instance.CurState);
		Assert.Null(GameObject.Find("Block60001"));
		Assert.Equal(20, Field.modelGold.curGoldNum);
		Assert.Equal("20", GameObject.Find("UIGame/TopRight/ItemGold/lblCount").GetComponent<UILabel>().text);
		Assert.Equal(1, PlayerPrefs.GetInt("60001"));
		// 结束后表停了：等多久都还是三星
		Run(200);
		Assert.Equal(3, Window<UIGame>(WindowID.WindowID_Game).GameTarget.GetTargetFinishCount());
		Assert.Empty(Debug.Exceptions);
	}

	// 炸弹 40000 是半径 1.5 的圆形伤害；冰弹 40001 是半宽 2、半高 0.5 的矩形，冻住首领和城墙
	[Theory]
	[InlineData("missile1", "40000", 630, 0, 2000)]
	[InlineData("missile1", "40000", 780, 50, 1900)]
	[InlineData("missile2", "40001", 780, 30, 2000)]
	public void MissileBlastHitsBlocksAndBossInItsShape(string item, string id, float x, int wallHp, int bossHp)
	{
		Enter();
		PlayerPrefs.SetInt(id, 1);
		ModelBlock wall = (ModelBlock)GameObject.Find("Block60001").GetComponent<ViewBlock>().MyModel;
		Tap("AttackTable/" + item, 0);
		// Screen x 630 lands at world x 1.5 and 780 at 3.0, with y 320 at 0; from 3.0 the boss at
		// x 4 is 1 away, inside the bomb's radius of 1.5, while from 1.5 it is 2.5 away and
		// unhurt.
		Touch(x, 320);
		Assert.Equal(wallHp, wall.hp);
		Assert.Equal(bossHp, Field.modelMilitary.boss.hp);
		Assert.Equal(0, PlayerPrefs.GetInt(id));
		Assert.Equal(id == "40001", wall.frozenEndTime > Time.time);
		Assert.Equal(id == "40001", Field.modelMilitary.boss.stopMoveEndTime > Time.time);
		// Throwing a missile puts no unit on the field.
		Assert.Empty(Field.modelMilitary.units);
		Assert.Empty(Debug.Exceptions);
	}

	// 兵放在首领跟前：打首领，被击退；再受一击而死，弹炸弹礼包，关掉礼包即失败
	[Fact]
	public void UnitFightingTheBossDiesAndTheBattleIsLost()
	{
		Enter();
		// Screen x 930 is world x (930 - 480) × 0.01 = 4.5, right beside the boss at 4.
		Touch(930, 320);
		ModelUnit unit = Assert.Single(Field.modelMilitary.units);
		Run(1.2f);
		// After 1.2 s the unit has been pushed back below x 4.5, has lost 50 hp and has already
		// hit the boss.
		Assert.True(unit.pos.x < 4.5f && unit.hp == 50 && Field.modelMilitary.boss.hp < 2000);
		// A second hit of 50 is raised by hand and kills the unit.
		NotifyManager.RaiseEvent(EventTypes.UnitBeAttacked, unit, 50);
		Run(0.2f);
		Assert.Empty(Field.modelMilitary.units);
		Assert.Null(GameObject.Find("Unit10010001"));
		Assert.Contains("阵亡 1/3", Texts(GameObject.Find("UIGame/TopRight/GameTarget")));
		Assert.True(Shown(WindowID.WindowID_UIBomb));
		Tap("UIBombPanel/Close");
		Assert.False(Field.modelVictory.IsSuccess);
		Assert.Equal(GameState.GS_Game_Over, ManagerGameState.Instance.CurState);
		Assert.Empty(Debug.Exceptions);
	}

	[Fact]
	public void CountdownRunningOutLoses()
	{
		Enter();
		Countdown countdown = GameUtility.FindDeepChild<Countdown>(Window<UIGame>(WindowID.WindowID_Game).gameObject, "Top/Countdown");
		countdown.gameObject.SetActive(true);
		// A count of 1 s: still playing at 0.5 s, and the battle is lost by 1.5 s.
		countdown.StartCount(1);
		Run(0.5f);
		Assert.Equal(GameState.GS_Game_Play, ManagerGameState.Instance.CurState);
		Run(1);
		Assert.False(Field.modelVictory.IsSuccess);
		Assert.Equal(GameState.GS_Game_Over, ManagerGameState.Instance.CurState);
		Assert.Empty(Debug.Exceptions);
	}

	// 第3关的房间组：城墙、箭塔（远程范围伤害）、兵营（打一下并减攻速）；巨人三拳打倒城墙，抢到金币
	[Fact]
	public void TowerAndBarrackStrikeBackAndTheGiantPunches()
	{
		StartGame();
		// Builds the battle without menus, in this order: the model for stage 1002, the
		// controllers, the BattleField view, then the play state so that units act.
		new ModelBattlefield(1002);
		ManagerController.Instance.InitCTR(BattlefieldContainer.FromTownContainer);
		new GameObject("Field").AddComponent<BattleField>();
		ManagerGameState.Instance.CurState = GameState.GS_Game_Play;
		Field.modelMilitary.CreateMilitary(10010008, new Vector3(-1, -0.5f, 0));
		ModelUnit giant = Field.modelMilitary.units[0];
		Run(3.6f);
		Assert.Equal(210, giant.hp);
		Assert.Null(GameObject.Find("Block60001"));
		Assert.Equal(20, Field.modelGold.curGoldNum);
		// Another 0.8 s lowers the giant from 210 to 202 and slows it, so its attack interval
		// reads 2 while the slow lasts.
		Run(0.8f);
		Assert.Equal(202, giant.hp);
		Assert.True(Time.time < giant.subAttackSpeedEndTime);
		Assert.Equal(2f, giant.AttackInterval());
		Assert.Empty(Debug.Exceptions);
	}

	// 道具先用金币买（治疗 20%），冷却中再点提示 CD；没有的炸弹点下去打开商店
	[Fact]
	public void PropIsPaidWithGoldThenCoolsDownAndASpentMissileOpensTheShop()
	{
		Enter();
		PlayerPrefs.SetInt("50001", 100);
		Touch(300, 300);
		ModelUnit unit = Field.modelMilitary.units[0];
		// 50 damage leaves the unit at 50; the heal of 20% then brings it to 70, which means 20
		// points, a maximum of 100.
		NotifyManager.RaiseEvent(EventTypes.UnitBeAttacked, unit, 50);
		Tap("AttackTable/effectPropGrid/effectProp1", 0);
		Touch(300, 500);
		Assert.Equal(70, unit.hp);
		// The prop cost 10 gold, taking 100 down to 90.
		Assert.Equal(90, PlayerPrefs.GetInt("50001"));
		// Used again during its cooldown, the prop heals nothing and shows an error message
		// instead.
		Touch(300, 500);
		Assert.Equal(70, unit.hp);
		Assert.True(Shown(WindowID.WindowID_ErrorMessage));
		Tap("AttackTable/missile1", 0);
		// The bomb count is 0 here, so tapping the field with the bomb selected opens the shop.
		Touch(300, 500);
		Assert.True(Shown(WindowID.WindowID_Shop));
		Assert.Empty(Debug.Exceptions);
	}
}

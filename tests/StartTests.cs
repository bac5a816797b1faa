/*
 * Seeds saved preferences, starts the game, then checks the shown windows, level grid objects, SDK
 * startup log and that no exception was logged.
 */
using UnityEngine;
using Xunit;

public class StartTests : GameTest
{
	[Fact]
	public void StartShowsTheLevelMapAndTheTopBar()
	{
		PlayerPrefs.SetInt("0", 3);
		PlayerPrefs.SetInt("50000", 120);
		StartGame();
		Assert.True(Shown(WindowID.WindowID_Level));
		Assert.True(Shown(WindowID.WindowID_TopBar));
		// The 120 stored under key "50000" before startup must appear among the top bar's texts.
		Assert.Contains("120", Texts(Window<UITopbar>(WindowID.WindowID_TopBar).gameObject));
		Assert.True(GameObject.Find("LevelGrid/Level2/LevelLabel").activeSelf);
		Assert.True(GameObject.Find("LevelGrid/Level3/LockSprite").activeSelf);
		Assert.Contains(Debug.Logs, l => l == "[SDK] Initialization()");
		Assert.Empty(Debug.Exceptions);
	}
}

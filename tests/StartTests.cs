using UnityEngine;
using Xunit;

public class StartTests : GameTest
{
	[Fact]
	public void StartShowsTheLevelMapAndTheTopBar()
	{
		StartGame();
		Assert.True(Shown(WindowID.WindowID_Level));
		Assert.True(Shown(WindowID.WindowID_TopBar));
		Assert.Empty(Debug.Exceptions);
	}
}

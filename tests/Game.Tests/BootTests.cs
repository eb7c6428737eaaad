using UnityEngine;
using Xunit;

public class BootTests : GameTest
{
	[Fact]
	public void BootShowsMainMenuThenHelpOnlyOnTheFirstRun()
	{
		Boot();
		Assert.Contains("[Play] PLAY", Log.ToString());
		Assert.Equal("Help", UIScreenController.Instance.CurrentScreenKey);
		Assert.Equal(2, PlayerPrefs.GetInt("SeenHelp"));

		Restart();
		Assert.Equal("MainMenu", UIScreenController.Instance.CurrentScreenKey);
	}
}

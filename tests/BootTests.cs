/*
 * Boots the game on a freshly reset host and checks that the MainMenu level is requested and no
 * live object named EmptyController remains.
 */
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class BootTests
{
	public BootTests()
	{
		UnityHost.Reset();
	}

	[Fact]
	public void BootOpensMainMenu()
	{
		Scenes.Boot();
		Assert.Equal("MainMenu", Application.loadedLevelName);
		Assert.Null(GameObject.Find("EmptyController"));
	}
}

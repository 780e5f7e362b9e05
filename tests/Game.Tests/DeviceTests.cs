using UnityEngine;
using Xunit;

namespace GameTests;

using Assert = Xunit.Assert;

// The device's back key and app events, as the host's input lines hand them to the game.
public class DeviceTests
{
	[Fact]
	public void MenuOnItsOwnTellsTheMovieOfTheBackKeyAndAPauseStartsTheDlcUpdate()
	{
		TestGame.Fresh();
		EngineHost.LoadScene("menu");
		Program.Wait(1f);
		Program.Play("key Escape");
		Assert.Equal("_global.onDeviceBackButton(\"\")", StartTests.LastInvoke());
		Program.Play("pause");
		Assert.True(DLC_Manager.instance.isUpdating);
		Program.Play("resume");
		Assert.True(TestGame.Until(() => !DLC_Manager.instance.isUpdating, 2f));
		Assert.DoesNotContain(TestGame.Log, l => l.StartsWith("Exception"));
	}
}

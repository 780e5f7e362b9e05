/*
 * Checks that text lookup returns a packaged key's English text and returns an unknown key
 * unchanged.
 */
using Xunit;

namespace GameTests;

using Assert = Xunit.Assert;

public class TextsTests
{
	[Fact]
	public void PackagedKeyGivesItsEnglishTextAndUnknownKeyGivesTheKeyBack()
	{
		TestGame.Fresh();
		Assert.Equal("Headshot!", TextManager.getString("headshot"));
		Assert.Equal("no_such_key", TextManager.getString("no_such_key"));
	}
}

using Xunit;

public class TextsTests
{
	[Fact]
	public void Placeholder() { }
}

// The start: the first story level and turning the tower (issue 5).
using Xunit;

public class StartTests
{
	[Fact]
	public void LaunchShowsTheFirstLevelOnTheGameScreen()
	{
		string shown = Play.Run("show");
		Assert.Contains("screen GameUI", shown);
		Assert.Contains("GameUI/level = Level 1", shown);
		Assert.Contains("GameUI/currLevelLabel = 1", shown);
		Assert.Contains("GameUI/nextLevelLabel = 2", shown);
		Assert.Contains("scoreCon/bestLabel = Best:0", shown);
	}
}

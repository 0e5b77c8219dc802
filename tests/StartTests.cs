// The start: the first story level and turning the tower.
using Xunit;

public class StartTests
{
	[Fact]
	public void LaunchShowsTheFirstLevelOnTheGameScreen()
	{
		// With fresh prefs the game shows story level 1, next level 2 and no best score yet.
		string shown = Play.Run("show");
		Assert.Contains("screen GameUI", shown);
		Assert.Contains("GameUI/level = Level 1", shown);
		Assert.Contains("GameUI/currLevelLabel = 1", shown);
		Assert.Contains("GameUI/nextLevelLabel = 2", shown);
		Assert.Contains("scoreCon/bestLabel = Best:0", shown);
	}

	[Fact]
	public void DragTurnsTheTowerAndTheFirstTurnHidesTheStartUI()
	{
		string shown = Play.Run("drag 80", "show");
		// The drag of 80 turns the tower to 40. The first turn hides the start UI, and the score
		// stays 0.
		Assert.Contains("tower y = 40", shown);
		Assert.DoesNotContain("GameUI/bestScoreTittle", shown);
		Assert.DoesNotContain("GameUI/slideGuide", shown);
		Assert.DoesNotContain("GameUI/ballBtn", shown);
		Assert.Contains("scoreCon/scoreLabel = 0", shown);
	}

	[Fact]
	public void NoTurningWhileTheQuitDialogPausesOrAGameUIButtonIsHeld()
	{
		string shown = Play.Run("key Escape", "drag 80", "click QuitUI ClickCloseBtn", "wait 1",
			"click GameUI ClickGameUIBtn", "drag 80", "show");
		// Neither drag turned the tower. The first came while the quit dialog paused the game, and
		// the second came after the GameUI button click, so the start UI is still shown.
		Assert.Contains("tower y = 0", shown);
		Assert.Contains("GameUI/bestScoreTittle", shown);
	}
}

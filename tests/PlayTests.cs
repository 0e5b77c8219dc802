// Playing a level: each job from the start command, in its own process with its own PlayerPrefs.
using System.Collections.Generic;
using System.IO;
using Xunit;

public class PlayTests
{
	// A PlayerPrefs file holding "Name=value" pairs (key PlayerPrefs_Name), as the game would have left it.
	static string Prefs(params string[] pairs)
	{
		// One prefs line per pair. Each pair needs an '=', and only the text between the first and
		// second '=' becomes the value.
		string[] lines = new string[pairs.Length];
		for (int i = 0; i < pairs.Length; i++)
		{
			string[] kv = pairs[i].Split('=');
			// The type tag depends on whether the value parses as an int. "CurrLevel=3" gives i, a
			// tab, PlayerPrefs_CurrLevel, a tab and 3, while "ABType=A" gets the tag s, as would a
			// value like 0.5.
			lines[i] = (int.TryParse(kv[1], out _) ? "i" : "s") + "\tPlayerPrefs_" + kv[0] + "\t" + kv[1];
		}
		return Play.Prefs(lines);
	}

	// The output cut after each show (each ends with its "tower y" line); nothing may throw.
	static string[] Shows(string prefs, params string[] commands)
	{
		string output = Play.RunWith(prefs, commands);
		// Standard error is merged into this output, so an exception trace printed by the game
		// process fails the test here.
		Assert.DoesNotContain("Exception", output);
		// Each show's text lands in its own piece, and the next piece begins with that show's
		// tower value. The last piece holds whatever follows the last show.
		return output.Split("\ntower y = ");
	}

	[Fact]
	public void FallingThroughPlatformsScoresShowsGoalsComboAndProgress()
	{
		// Level 1 scores 1 × (0 + 1) for the first platform and 1 × (1 + 1) for the second. That
		// makes a total of 3, a last gain of +2 and a combo of 2.
		string[] shown = Shows(Prefs("ABType=A"), "drag 80", "fall 16", "fall 16", "show");
		Assert.Contains("GoalLabel/scoreUILabel = +2", shown[0]);
		Assert.Contains("scoreCon/scoreLabel = 3", shown[0]);
		Assert.Contains("comboTipCon/numLabel = [i]2[/i]", shown[0]);
		Assert.DoesNotContain("precessUISlider = 0.00", shown[0]);
	}

	[Fact]
	public void ABounceEndsTheCombo()
	{
		// The hit between the falls resets the combo, so each platform scores 1 and the total is
		// 2, with no +2 gain anywhere.
		string[] shown = Shows(Prefs("ABType=A"), "drag 80", "fall 16", "hit Normal", "fall 16", "show");
		Assert.Contains("scoreCon/scoreLabel = 2", shown[0]);
		Assert.DoesNotContain("+2", shown[0]);
	}

	[Fact]
	public void HittingAfterALongComboSmashesThrough()
	{
		// The two falls give 3, and the hit at combo 2 smashes instead of ending the run. The
		// expected 6 is those 3 plus the 3 a platform scores at combo 2.
		string[] shown = Shows(Prefs("ABType=A"), "drag 80", "fall 16", "fall 16", "hit Normal", "show");
		Assert.Contains("ShockUIEffect/mUILabel = Great", shown[0]);
		Assert.Contains("scoreCon/scoreLabel = 6", shown[0]);
		Assert.DoesNotContain("screen DeadUI", shown[0]);
	}

	[Fact]
	public void FirstDeathOpensTheTipMaskThenLaterDeathsTheDeadScreen()
	{
		// No IsFirstDead key is set, so the first death opens the tip mask. The same file is read
		// back after the process ends to find the stored best.
		string prefs = Prefs("ABType=A");
		string[] shown = Shows(prefs, "drag 80", "fall 16", "hit Fail", "wait 2.5", "show",
			"click TipMask ClickMask", "fall 16", "hit Fail", "wait 2", "show");
		Assert.Contains("screen TipMask", shown[0]);
		Assert.DoesNotContain("screen TipMask", shown[1]);
		Assert.Contains("DeadUI/level = Level 1", shown[1]);
		Assert.Contains("% COMPLETED", shown[1]);
		Assert.Contains("DeadUI/currScoreUILabel = 2", shown[1]);
		Assert.Contains("DeadUI/bestScoreUILabel = Best:2", shown[1]);
		Assert.Contains("PlayerPrefs_BestScore_Story\t2", File.ReadAllText(prefs));
	}

	[Fact]
	public void ReviveRestoresTheScoreAndTheContinueButtonDoesNotComeAgain()
	{
		// IsFirstDead=0 skips the tip mask. The finished video returns to the game screen with the
		// score of 1 kept, and the next platform brings it to 2.
		string[] shown = Shows(Prefs("IsFirstDead=0"), "drag 80", "fall 16", "hit Fail", "wait 5",
			"click AdsController OnVideoAdsFinished", "show", "fall 16", "hit Fail", "wait 2", "show");
		Assert.Contains("screen GameUI", shown[0]);
		Assert.Contains("scoreCon/scoreLabel = 1", shown[0]);
		Assert.Contains("DeadUI/currScoreUILabel = 2", shown[1]);
		Assert.DoesNotContain("DeadUI/ContinueBtn", shown[1]);
	}

	[Fact]
	public void ContinueButtonAsksForTheVideoAndASkipHidesIt()
	{
		string[] shown = Shows(Prefs("IsFirstDead=0"), "drag 80", "fall 16", "hit Fail", "wait 2", "show",
			"click DeadUI ClickReviveBtn", "click AdsController OnVideoAdsSkipped", "show");
		Assert.Contains("DeadUI/ContinueBtn", shown[0]);
		Assert.Contains("rewarded video 0 is showing", shown[1]);
		Assert.DoesNotContain("DeadUI/ContinueBtn", shown[1]);
	}

	[Theory]
	[InlineData(1, "DeadUI/BgMask", "DeadUI/tapToRestartLabel")]
	[InlineData(0, "DeadUI ClickRestartBtn", "DeadUI/restartBtn")]
	public void RestartStartsTheLevelAgainFromZero(int tapToRestart, string click, string offered)
	{
		// The AB_TapToRestart value picks which restart control the dead screen offers. Either
		// way, restarting requests a full-screen ad and goes back to the game at score 0.
		string[] shown = Shows(Prefs("IsFirstDead=0", "AB_TapToRestart=" + tapToRestart), "drag 80", "fall 16",
			"hit Fail", "wait 5", "show", "click " + click, "wait 2", "show");
		Assert.Contains(offered, shown[0]);
		Assert.Contains("full-screen ad requested", shown[1]);
		Assert.Contains("screen GameUI", shown[1]);
		Assert.DoesNotContain("screen DeadUI", shown[1]);
		Assert.Contains("scoreCon/scoreLabel = 0", shown[1]);
	}

	[Fact]
	public void WinningStartsTheNextLevelKeepingTheScore()
	{
		string prefs = Prefs("ABType=A");
		// Six falls at level 1 score 1 + 2 + 3 + 4 + 5 + 6 = 21, which carries into level 2.
		string[] shown = Shows(prefs, "drag 80", "fall 16", "fall 16", "fall 16", "fall 16", "fall 16", "fall 16",
			"hit Success", "show", "wait 3", "show");
		Assert.Contains("screen SuccessUI", shown[0]);
		Assert.Contains("GameUI/level = Level 2", shown[1]);
		Assert.Contains("scoreCon/scoreLabel = 21", shown[1]);
		Assert.Contains("PlayerPrefs_CurrLevel\t2", File.ReadAllText(prefs));
	}

	// The switches that load other platforms (new-layout folders, art test placeholders) or build the story
	// from the plain groups: level 3 (12 platforms) still plays through to its success screen, with four
	// smashes on the way, so that pooled platforms passed or smashed come back.
	[Theory]
	[InlineData("NewPathPlatform")]
	[InlineData("ArtTestScene")]
	[InlineData("UseNewStoryLogic")]
	public void SwitchedPlatformsAndStoryLogicPlayALevelThrough(string name)
	{
		List<string> commands = new List<string> { "drag 80" };
		// Each round's hit follows a two-fall combo, which HittingAfterALongComboSmashesThrough
		// shows smashes rather than ends the run.
		for (int i = 0; i < 4; i++)
			commands.AddRange(new[] { "fall 16", "fall 16", "hit Normal" });
		for (int i = 0; i < 5; i++)
			commands.Add("fall 16");
		commands.Add("hit Success");
		commands.Add("show");
		string[] shown = Shows(Prefs("ABType=A", "CurrLevel=3", "AB_" + name + "=1"), commands.ToArray());
		Assert.Contains("screen SuccessUI", shown[0]);
	}

	[Fact]
	public void EndlessModeFromLevelFiveKeepsItsOwnBestAndSwitchesBack()
	{
		string prefs = Prefs("ABType=A", "CurrLevel=5", "BestScore_Story=40", "IsFirstDead=0");
		// The second ClickChangeType comes after the restart and switches back to the story, where
		// the stored best of 40 shows again.
		string[] shown = Shows(prefs, "click GameUI ClickChangeType", "drag 80", "fall 16", "fall 16", "show",
			"hit Fail", "wait 5", "click DeadUI/BgMask", "wait 2", "click GameUI ClickChangeType", "show");
		Assert.Contains("ToastLabel/mUIWidget = Endless", shown[0]);
		Assert.DoesNotContain("GameUI/levelDataObj", shown[0]);
		Assert.Contains("bestLabel = Best:0", shown[0]);
		Assert.DoesNotContain("precessUISlider = 0.00", shown[0]);
		Assert.Contains("GameUI/levelDataObj", shown[1]);
		Assert.Contains("bestLabel = Best:40", shown[1]);
		Assert.Contains("PlayerPrefs_BestScore_Endless\t1", File.ReadAllText(prefs));
	}

	// GetProcess: platforms passed over the level's (A: StageStory, B: StageStory_fbg) platforms and triggers.
	[Theory]
	[InlineData("A", "16% COMPLETED")]
	[InlineData("B", "13% COMPLETED")]
	public void DeadScreenShowsTheLevelProgress(string group, string completed)
	{
		// One fall passes one platform. That single platform is 16% of group A's level but 13% of
		// group B's, so B's level counts more platforms and triggers.
		string[] shown = Shows(Prefs("ABType=" + group, "IsFirstDead=0"), "drag 80", "fall 16", "hit Fail", "wait 2", "show");
		Assert.Contains("DeadUI/processUILabel = " + completed, shown[0]);
	}

	// A real platform scores level × (combo + 1) in story mode, combo + 1 in endless.
	[Theory]
	[InlineData(4, "wait 0", "scoreLabel = 12")]
	[InlineData(5, "click GameUI ClickChangeType", "scoreLabel = 1")]
	public void ScoreRule(int level, string mode, string score)
	{
		// "wait 0" gives the story case the same shape as the endless one. At level 4 the story
		// score is 4 × 1 + 4 × 2 = 12.
		string[] shown = Shows(Prefs("ABType=A", "CurrLevel=" + level), mode, "drag 80", "fall 16", "fall 16", "show");
		Assert.Contains(score, shown[0]);
	}

	// A full screen replaces the other; a queued screen on top freezes it (only the top keeps its mask).
	[Fact]
	public void FullScreenLayers()
	{
		// Escape over the dead screen opens the quit dialog on top of it. After the dialog is
		// closed, the wait of 1 lets it leave before the second show.
		string[] shown = Shows(Prefs("IsFirstDead=0"), "drag 80", "fall 16", "hit Fail", "wait 2", "key Escape", "show",
			"click QuitUI ClickCloseBtn", "wait 1", "show");
		Assert.DoesNotContain("screen GameUI", shown[0]);
		Assert.Contains("screen DeadUI", shown[0]);
		Assert.Contains("QuitUI/BgMask", shown[0]);
		Assert.DoesNotContain("DeadUI/BgMask", shown[0]);
		Assert.DoesNotContain("screen QuitUI", shown[1]);
		Assert.Contains("DeadUI/BgMask", shown[1]);
	}
}

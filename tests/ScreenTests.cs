// Screens and services: each job through the example in its own process; the screens
// that only a message opens, which nothing in the game sends, in-process (class InProcess below).
using System;
using System.IO;
using System.Text.RegularExpressions;
using UIFrame;
using UnityEngine;
using Xunit;

public class ScreenTests
{
	/// <summary>
	/// Counts literal, non-overlapping matches. Regex.Escape stops characters such as [ ] | . in a
	/// part from acting as pattern syntax.
	/// </summary>
	static int Count(string text, string part)
	{
		return Regex.Matches(text, Regex.Escape(part)).Count;
	}

	const string Item = "UI Root/BallUI/ScrollView/Grid/BallSkinsItem";

	[Fact]
	public void BallButtonOpensTheSkinWindowWhereAnUnlockedSkinIsChosen()
	{
		// CurrLevel 4 means three levels are passed, which meets the "Pass 3 levels" condition.
		string prefs = Play.Prefs("i\tPlayerPrefs_CurrLevel\t4");
		string shown = Play.RunWith(prefs, "click GameUI ClickBallBtn", "show", "wait 1", "show",
			"click Grid/BallSkinsItem#2", "show Grid/BallSkinsItem#1", "show Grid/BallSkinsItem#2",
			"click BallUI ClickHideBtn", "wait 1", "show", "click GameUI ClickBallBtn", "wait 1", "show", "click Grid/BallSkinsItem#1");
		// Every plain show ends with a tower y line. The first piece is the show taken straight
		// after the click, before the wait. Dropping it makes runs[0] the show after the wait,
		// runs[1] the item clicks and the closing, runs[2] the reopened window and runs[3] the
		// final click.
		string[] runs = shown.Split("tower y");
		Assert.DoesNotContain("screen BallUI", runs[0]);	// first the fade to black
		runs = runs[1..];
		Assert.Contains("screen BallUI", runs[0]);
		Assert.Contains("screen GameUI", runs[0]);
		// There are five skin items and 2 of 5 are got: the first ball and the one unlocked by
		// passing three levels.
		Assert.Equal(5, Count(runs[0], "/introLabel_Type = "));
		Assert.Contains(Item + "/introLabel_Condition = Pass 3 levels", runs[0]);
		Assert.Contains("label UI Root/BallUI/process = [fff3c3]2[-]/5", runs[0]);
		Assert.Contains("Analytics: UI Button_SelectBall=2", runs[1]);
		// Once ball 2 is chosen, item 1 lists its background, ball sprite and tp parts in a row,
		// while item 2 lists its ball sprite and then equipIcon.
		Assert.Contains("part " + Item + "/mBg sprite=xuanQiu_bg_01\npart " + Item + "/itemSprite sprite=ball_01\npart " + Item + "/tp", runs[1]);
		Assert.Contains("part " + Item + "/itemSprite sprite=ball_02\npart " + Item + "/equipIcon", runs[1]);
		Assert.DoesNotContain("screen BallUI", runs[1]);
		Assert.Equal(5, Count(runs[2], "/introLabel_Type = "));	// the pooled items came back
		Assert.Equal(1, Count(runs[3], "Analytics: UI Button_SelectBall=1"));	// ball 2 was kept, so 1 can be chosen again
		Assert.Contains("PlayerPrefs_BallID\t1", File.ReadAllText(prefs));
	}

	// Skins 2-5: levels passed (3 of 3), best story score (50 of 100), login days (1 kept + today, of 3),
	// best endless score (60 of 50): the locked ones show their progress, the rest count as got.
	[Fact]
	public void SkinProgressFollowsEachSkinsCondition()
	{
		// Story best 50 of 100 gives 0.50, and one kept login day plus today gives 2 of 3, shown
		// as 0.67. The levels skin and the endless skin are met, so they draw no slider.
		string shown = Play.RunWith(Play.Prefs("i\tPlayerPrefs_CurrLevel\t4", "i\tPlayerPrefs_BestScore_Story\t50",
			"i\tPlayerPrefs_LoginDays\t1", "i\tPlayerPrefs_BestScore_Endless\t60"), "click GameUI ClickBallBtn", "wait 1", "show");
		// The two sliders must come in this order and be the last lines before the tower line.
		Assert.Contains("slider " + Item + "/processSlider = 0.50\nslider " + Item + "/processSlider = 0.67\ntower", shown);
		Assert.Equal(2, Count(shown, "slider " + Item));
		Assert.Contains("label UI Root/BallUI/process = [fff3c3]3[-]/5", shown);
	}

	[Fact]
	public void EscapeOpensAPausingQuitDialogThatClosesOrQuits()
	{
		// Pieces split on tower y begin with the previous show's tower value, so runs[1] opens
		// with the first show's value.
		string shown = Play.Run("key Escape", "drag 80", "show", "click QuitUI ClickCloseBtn", "show",
			"wait 0.5", "drag 80", "show", "key Escape", "click QuitUI ClickQuitBtn", "show");
		string[] runs = shown.Split("tower y");
		Assert.Contains("screen GameUI\n", runs[0]);
		Assert.Contains("screen QuitUI\n", runs[0]);
		Assert.StartsWith(" = 0\n", runs[1]);	// paused: the drag did not turn the tower
		Assert.Contains("screen QuitUI\n", runs[1]);	// still playing its hide tween
		Assert.DoesNotContain("screen QuitUI\n", runs[2]);
		// Once the dialog is gone, the drag of 80 turns the tower to 40.
		Assert.StartsWith(" = 40\n", runs[3]);
		// The quit ends the process before the final show prints, so the output ends with the
		// quit's own lines.
		Assert.EndsWith("Analytics: UI Button_Clicks=Quit_Quit\nNotification alarm set\n", runs[3]);
	}

	[Fact]
	public void EscapeDoesNothingWhileTheTipMaskIsOpen()
	{
		string shown = Play.Run("fall 16", "hit Fail", "key Escape", "show");
		Assert.Contains("screen TipMask", shown);
		Assert.DoesNotContain("QuitUI", shown);
	}

	[Fact]
	public void SoundButtonTogglesBothVolumesAndIsKeptAcrossRuns()
	{
		string prefs = Play.NewPrefs();
		// The same prefs file goes to two processes, so the second run starts from the volumes the
		// first stored as float lines.
		string first = Play.RunWith(prefs, "click GameUI ClickSoundOnOffBtn", "show");
		Assert.Contains("part UI Root/GameUI/soundBtn sprite=shengYin_02", first);
		Assert.Contains("f\tPlayerPrefs_VolumeBg\t0\nf\tPlayerPrefs_VolumeEffect\t0", File.ReadAllText(prefs));
		string second = Play.RunWith(prefs, "show", "click GameUI ClickSoundOnOffBtn", "show");
		string[] runs = second.Split("tower y");
		Assert.Contains("part UI Root/GameUI/soundBtn sprite=shengYin_02", runs[0]);
		Assert.Contains("part UI Root/GameUI/soundBtn sprite=shengYin_01", runs[1]);
		Assert.Contains("Analytics: UI Button_Clicks=Sound_On", runs[1]);
		Assert.Contains("f\tPlayerPrefs_VolumeBg\t1\nf\tPlayerPrefs_VolumeEffect\t1", File.ReadAllText(prefs));
	}

	[Fact]
	public void NoAdsButtonAsksBillingWhichStaysUnpaid()
	{
		string prefs = Play.NewPrefs();
		// Two clicks give two billing requests and two click events. The ball window is opened but
		// no skin is chosen, so no BallID is stored.
		string shown = Play.RunWith(prefs, "click GameUI NoAdsBtn", "click GameUI NoAdsBtn", "click GameUI ClickBallBtn", "wait 1");
		Assert.Equal(2, Count(shown, "Billing: purchase of no_ads requested; nothing bought"));	// still not ads-free
		Assert.Equal(2, Count(shown, "Analytics: UI Button_Clicks=NoAds"));
		Assert.Contains("Ads: show banner", shown);
		Assert.DoesNotContain("PlayerPrefs_BallID", File.ReadAllText(prefs));
	}

	// Level events go by level band; endless events carry the A/B group.
	[Theory]
	[InlineData(50, "A", "Level(1-50) Level_Start=50")]
	[InlineData(51, "B", "Level(51-100) Level_Start=51")]
	public void AnalyticsEventsCarryTheLevelBandAndTheABGroup(int level, string group, string levelStart)
	{
		// Levels 50 and 51 sit on either side of the band edge. IsFirstDead=0 lets the death reach
		// the dead screen and its restart button.
		string shown = Play.RunWith(Play.Prefs("i\tPlayerPrefs_CurrLevel\t" + level, "s\tPlayerPrefs_ABType\t" + group,
			"i\tPlayerPrefs_IsFirstDead\t0", "i\tPlayerPrefs_IsFirstEnterGame\t0"),
			"click GameUI ClickChangeType", "wait 1", "fall 16", "hit Fail", "wait 2", "click DeadUI ClickRestartBtn");
		Assert.Contains("Analytics: " + levelStart + "\nAnalytics: UI Button_Clicks=Normal\n", shown);
		Assert.Contains("Analytics: Endless_" + group + " Endless_Restart=times\nAnalytics: UI Button_Clicks=ReStart\n", shown);
	}

	// Screens that only a message opens, which nothing in the game sends: built and driven in this
	// process on the engine stand-in, from one honest reset (engine, Messenger listeners, PlayerPrefs).
	[Collection("Engine")]
	public class InProcess
	{
		/// <summary>
		/// Every in-process test starts here, from a prefs file made of the given lines. The root
		/// stays inactive while its sound controller, UIManager screens and placeholders are
		/// filled, then it is switched on and stepped once by 0.1 seconds.
		/// </summary>
		static UIManager NewScene(params string[] prefs)
		{
			Play.Reset(Play.Prefs(prefs));
			GameObject root = new GameObject("UI Root");
			root.SetActive(false);
			SoundController sound = root.AddComponent<SoundController>();
			// Together the two arrays hold one clip per SoundsType name, seven of them in the
			// piano array.
			sound.audioClipArray = Clips(Enum.GetNames(typeof(SoundsType)).Length - 7);
			sound.pianoAudiolClips = Clips(7);
			UIManager ui = root.AddComponent<UIManager>();
			// There are two full screens, one window and two queue screens, so the layer test
			// below covers each type.
			ui.gameUI = Screen<BaseUI>(root, UIForm.GameUI, UIType.FullScreen);
			ui.failUI = Screen<BaseUI>(root, UIForm.DeadUI, UIType.FullScreen);
			ui.ballUI = Screen<BaseUI>(root, UIForm.BallUI, UIType.Window);
			ui.ballStateUI = Screen<BallStateUI>(root, UIForm.BallStateUI, UIType.Queue);
			ui.rateUI = Screen<BaseUI>(root, UIForm.RateUI, UIType.Queue);
			Host.FillPlaceholders(root);
			root.SetActive(true);
			Host.Step(0.1f);
			return ui;
		}

		static AudioClip[] Clips(int count)
		{
			AudioClip[] clips = new AudioClip[count];
			for (int i = 0; i < count; i++)
				clips[i] = new AudioClip();
			return clips;
		}

		/// <summary>
		/// Builds a screen object named after its form, with its UIState and a BgMask child
		/// carrying a UISprite. The object starts inactive, and T lets BallStateUI be added as its
		/// own type.
		/// </summary>
		static GameObject Screen<T>(GameObject root, UIForm form, UIType type) where T : BaseUI
		{
			GameObject go = new GameObject(form.ToString());
			go.transform.SetParent(root.transform, false);
			T screen = go.AddComponent<T>();
			screen.state = new UIState { uiForm = form, uiType = type };
			screen.bgMask = new GameObject("BgMask");
			screen.bgMask.AddComponent<UISprite>();
			screen.bgMask.transform.SetParent(go.transform, false);
			go.SetActive(false);
			return go;
		}

		static bool Open(GameObject screen) { return screen.GetComponent<BaseUI>().IsOpen; }
		/// <summary>
		/// activeSelf reads the mask's own flag, whatever the state of the screen above it.
		/// </summary>
		static bool Masked(GameObject screen) { return screen.GetComponent<BaseUI>().bgMask.activeSelf; }

		[Fact]
		public void BallStateOpensOnItsMessageShowsOneSkinAndOkClosesIt()
		{
			// A story best of 150 against skin 3's goal of 100 shows as 100/100.
			UIManager ui = NewScene("i\tPlayerPrefs_BestScore_Story\t150");
			BallStateUI state = ui.ballStateUI.GetComponent<BallStateUI>();
			Messenger.Broadcast("Messenger_OpenBallState");
			Messenger.Broadcast("Messenger_InitBallState", 3);
			Assert.True(state.IsOpen);
			Assert.Equal("ball_03", state.ballUISprite.spriteName);
			Assert.Equal("Score|Score 100 in story", state.desc.text);
			Assert.Equal("100/100", state.process.text);
			state.ClickOKBtn();
			Assert.False(state.IsOpen);
		}

		[Fact]
		public void RateScreenOpensOnItsMessageOverTheGameScreen()
		{
			UIManager ui = NewScene();
			// StartGame opens the game screen first, so the rate screen opens above it and takes
			// the mask.
			Messenger.Broadcast("Messenger_StartGame");
			Messenger.Broadcast("Messenger_OpenRateUI");
			Assert.True(Open(ui.rateUI) && Masked(ui.rateUI));
			Assert.True(Open(ui.gameUI) && !Masked(ui.gameUI));
		}

		// Only the top screen keeps its mask; closing a queue screen gives it back to the one below;
		// a full screen closes the window and the queue.
		[Fact]
		public void WindowAndQueueLayersFreezeWhatIsBelowThem()
		{
			UIManager ui = NewScene("i\tPlayerPrefs_IsFirstDead\t0");
			Messenger.Broadcast("Messenger_StartGame");
			Messenger.Broadcast("Messenger_OpenBallSkins");
			Assert.True(!Masked(ui.gameUI) && Open(ui.ballUI) && Masked(ui.ballUI));
			Messenger.Broadcast("Messenger_OpenBallState");
			Messenger.Broadcast("Messenger_OpenRateUI");
			Assert.True(!Masked(ui.ballUI) && !Masked(ui.ballStateUI) && Masked(ui.rateUI));
			// Each HideQueue closes only the top queue screen: first the rate screen, then the
			// ball state one.
			Messenger.Broadcast("Messenger_HideQueue");
			Assert.True(!Open(ui.rateUI) && Masked(ui.ballStateUI) && !Masked(ui.ballUI));
			Messenger.Broadcast("Messenger_HideQueue");
			Assert.True(!Open(ui.ballStateUI) && Masked(ui.ballUI));
			Messenger.Broadcast("Messenger_OpenRateUI");
			// GameFail opens the dead screen, a full screen, which closes the game screen, the
			// window and the queue.
			Messenger.Broadcast("Messenger_GameFail");
			Assert.True(!Open(ui.gameUI) && !Open(ui.ballUI) && !Open(ui.rateUI));
			Assert.True(Open(ui.failUI) && Masked(ui.failUI));
		}

		// Effect sources already playing and those made later both follow the toggle.
		[Fact]
		public void SoundToggleSetsTheVolumeOfEveryEffectSource()
		{
			NewScene();
			SoundController sound = SoundController.Instance;
			sound.PlayEffect(SoundsType.Button);
			// The first effect plays on the one source at full volume. After the toggle, the
			// second effect adds a second source.
			Assert.Equal(1f, sound.GetComponent<AudioSource>().volume);
			sound.ClickSoundOnOffBtn();
			sound.PlayEffect(SoundsType.Button);
			AudioSource[] sources = sound.GetComponents<AudioSource>();
			Assert.Equal(2, sources.Length);
			Assert.All(sources, s => Assert.Equal(0f, s.volume));
			Assert.False(sound.IsSoundOn());
			sound.StopBg();	// no background source: nothing to stop
		}
	}
}

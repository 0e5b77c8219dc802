// The Doodle window library through its own example (example-doodle): the scripted tour in its own
// process, then its rules in-process on the engine stand-in. Host.Reset destroys the scene but leaves
// Doodle's statics (Singleton._instance, UIWindowBase._dicTempWindow) holding destroyed objects; they
// compare equal to null, as in Unity, so a new manager takes over and cached temp windows are reloaded.
using System;
using Doodle;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class DoodleTests
{
	static DemoUIManager Scene()
	{
		Play.Reset(Play.NewPrefs());
		return DoodleTour.BuildScene();
	}

	static void Escape()
	{
		DoodleTour.Key(KeyCode.Escape);
	}

	static bool Open(UIWindowBase w)
	{
		return w.gameObject.activeInHierarchy;
	}

	[Fact]
	public void TourShowsNavigationDialogFixedWindowAndMissingId()
	{
		string output = Play.Program("DoodleExample.dll", Play.NewPrefs());
		Assert.Contains("open TopBarWindow in UIFixedWidowRoot depth=100\nopen ShopWindow in UINormalWindowRoot depth=3 bg=UIWidget depth=-5 alpha=0.6 collider back=1", output);
		Assert.Contains("open ConfirmDialog in UIPopUpWindowRoot depth=150 bg=UISprite depth=-5 alpha=0.6 collider", output);
		Assert.Contains("== key Escape\n> hide Confirm\n", output);
		Assert.Contains("== key Escape\n> hide Shop\n> state ShopWindow -> HomeWindow\n> show Home\nopen TopBarWindow", output);
		Assert.Contains("== show window 9 (not listed)\nWarning: you should add prefab path with id in UICustomDefines.cs, id=9\nmake window ready failed", output);
	}

	[Fact]
	public void ShowingByIdHidesTheOthersKeepsTheFixedOneAndEscapeGoesBack()
	{
		DemoUIManager ui = Scene();
		UIWindowBase told = null;
		ui.RegisterStateChangeListener(w => told = w);
		UIWindowBase bar = UIManagerBase.StaticShow("UI/DoodleTopBar", 3);
		UIWindowBase home = ui.ShowWindow(1);
		UIWindowBase shop = ui.ShowWindow(2);
		Assert.Same(shop, told);
		Assert.Equal("UIFixedWidowRoot", bar.transform.parent.name);
		Assert.Equal(100, bar.GetComponent<UIPanel>().depth);
		Assert.True(Open(bar) && Open(shop) && !Open(home));
		Assert.Equal(1, shop.NavigationData.id);
		Assert.Equal(new[] { 1 }, shop.NavigationData.oldShowTargets);
		Assert.Equal(new[] { 3, 4 }, Array.ConvertAll(shop.GetComponentsInChildren<UIPanel>(), p => p.depth));
		UIWidget bg = UIManagerBase.FindDeepChild<UIWidget>(shop.gameObject, "WindowColliderBg");
		Assert.True(bg.GetType() == typeof(UIWidget) && bg.depth == -5 && bg.alpha == 0.6f && bg.GetComponent<BoxCollider>() != null);

		Escape();
		Assert.True(Open(bar) && Open(home) && !Open(shop));
		Assert.Same(home, told);
		Assert.Same(home, ui.GetGameWindow(1));
		Escape();
		Assert.True(Open(home));

		// Hidden with the rest, the current window shows again when asked for.
		ui.HideAllShowingWindow();
		Assert.False(Open(home));
		Assert.Same(home, ui.ShowWindow(1));
		Assert.True(Open(home));
		Assert.Null(home.NavigationData);	// not a way back to itself
	}

	// Shown by path alone (no id), each prefab gives its own window.
	[Fact]
	public void ShowingByPathAloneLoadsEachPrefab()
	{
		DemoUIManager ui = Scene();
		UIWindowBase home = UIManagerBase.StaticShow("UI/DoodleHome");
		UIWindowBase shop = UIManagerBase.StaticShow("UI/DoodleShop");
		Assert.IsType<ShopWindow>(shop);
		Assert.True(Open(shop) && !Open(home));
		Assert.Same(shop, ui.GetGameWindow(2));
	}

	[Fact]
	public void DialogsQueueOverTheWindowAndEscapeDismissesTheTopOneFirst()
	{
		DemoUIManager ui = Scene();
		UIWindowBase home = ui.ShowWindow(1);
		UIWindowBase shop = ui.ShowWindow(2);
		UIWindowBase first = ui.ShowWindow(4);
		UIWindowBase second = ui.ShowWindow(5, null, "UI/DoodleConfirm");
		Assert.True(Open(shop) && Open(first) && Open(second));
		Assert.Equal("UIPopUpWindowRoot", second.transform.parent.name);
		Assert.Equal(150, first.GetComponent<UIPanel>().depth);
		Assert.Equal(151, second.GetComponent<UIPanel>().depth);
		Assert.Equal("Mask02", UIManagerBase.FindDeepChild<UISprite>(first.gameObject, "WindowColliderBg").spriteName);

		Escape();
		Assert.True(Open(first) && !Open(second) && Open(shop));
		Escape();
		Assert.True(!Open(first) && Open(shop));
		Escape();
		Assert.True(Open(home) && !Open(shop));
	}

	[Fact]
	public void StaticShowWithoutManagerPutsTheWindowUnderTheUIRootOnce()
	{
		Scene();
		Host.Reset();
		Assert.True(UIManagerBase.Instance == null); // the destroyed manager is still held, and compares equal to null
		Assert.Null(UIWindowBase.ShowStatic("UI/DoodleTopBar"));

		GameObject root = new GameObject("UIRoot");
		root.AddComponent<UIRoot>();
		UIWindowBase bar = UIWindowBase.ShowStatic("UI/DoodleTopBar");
		Assert.Same(root.transform, bar.transform.parent);
		Assert.True(Open(bar));
		Assert.Equal(1, bar.GetComponent<UIPanel>().depth);
		Assert.NotNull(UIManagerBase.FindDeepChild<UISprite>(bar.gameObject, "WindowColliderBg").GetComponent<BoxCollider>());
		Assert.Same(bar, UIWindowBase.ShowStatic("UI/DoodleTopBar"));
		Assert.Null(UIWindowBase.ShowStatic("UI/Nope"));
	}

	[Fact]
	public void MissingIdOrPathShowsNothing()
	{
		DemoUIManager ui = Scene();
		UIWindowBase home = ui.ShowWindow(1);
		Assert.Null(ui.ShowWindow(9));
		Assert.Null(UIManagerBase.StaticShow("UI/Nope", 5));
		Assert.Null(ui.GetGameWindow(5));
		Assert.True(Open(home));
		Assert.Single(ui.UIRoot.GetComponentsInChildren<UIWindowBase>());
	}
}

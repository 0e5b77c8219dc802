// The Doodle window library's own example: the caller's manager (a UIManagerBase) and windows, whose
// prefabs are Resources/UI/Doodle*.prefab listed by id in UICustomDefines, then a scripted tour that
// prints each step and the windows open after it.
using System;
using System.Text;
using Doodle;
using UnityEngine;

public class DemoUIManager : UIManagerBase
{
	public override void OnStateChange(UIWindowBase preWindow, UIWindowBase currentState)
	{
		DoodleTour.Say("state " + (preWindow ? preWindow.GetType().Name : "none") + " -> " + currentState.GetType().Name);
	}

	public override void DispatchEvent(string eventName, int id)
	{
		DoodleTour.Say("event " + eventName + " for window " + id);
	}
}

public class HomeWindow : UINormalWindow
{
	public override int Key() { return 1; }
	public override void OnAwakeInit() { windowData.colliderMode = UIWindowColliderMode.Normal; }
	public override void OnShowWindow(WindowCoreData data = null) { DoodleTour.Say("show Home"); }
	public override void OnHideWindow() { DoodleTour.Say("hide Home"); base.OnHideWindow(); }
}

public class ShopWindow : UINormalWindow
{
	public override int Key() { return 2; }
	public override void OnAwakeInit() { windowData.colliderMode = UIWindowColliderMode.Normal; }
	public override void OnShowWindow(WindowCoreData data = null) { DoodleTour.Say("show Shop"); }
	public override void OnHideWindow() { DoodleTour.Say("hide Shop"); base.OnHideWindow(); }
}

// Shown beside the others and kept when they change.
public class TopBarWindow : UINormalWindow
{
	public override int Key() { return 3; }
	public override void OnAwakeInit()
	{
		windowData.windowType = UIWindowType.Fixed;
		windowData.showMode = UIWindowShowMode.VisibleWithNothing;
	}
	public override void OnShowWindow(WindowCoreData data = null) { DoodleTour.Say("show TopBar"); }
}

public class ConfirmDialog : Dialog
{
	public override int Key() { return 4; }
	public override void OnAwakeInit()
	{
		windowData.windowType = UIWindowType.Dialog;
		windowData.colliderMode = UIWindowColliderMode.WithBg;
	}
	public override void OnShowWindow(WindowCoreData data = null) { DoodleTour.Say("show Confirm"); }
	public override void OnHideWindow() { DoodleTour.Say("hide Confirm"); base.OnHideWindow(); }
	public override void InternalHide(Action onFinsih = null)
	{
		HideDirectly();
		if (onFinsih != null)
			onFinsih();
	}
}

public static class DoodleTour
{
	const float Frame = 1f / 30f;

	public static void Say(string text)
	{
		Console.WriteLine("> " + text);
	}

	// The scene: one UI root carrying the manager (its UIRoot field left empty: the manager takes its own transform).
	public static DemoUIManager BuildScene()
	{
		GameObject root = new GameObject("UIRoot");
		root.AddComponent<UIRoot>();
		return root.AddComponent<DemoUIManager>();
	}

	static void Main()
	{
		DemoUIManager ui = BuildScene();
		Step("show window 1 (Home)", () => ui.ShowWindow(1));
		Step("StaticShow UI/DoodleTopBar as window 3", () => UIManagerBase.StaticShow("UI/DoodleTopBar", 3));
		Step("show window 2 (Shop)", () => ui.ShowWindow(2));
		Step("show window 4 (Confirm dialog)", () => ui.ShowWindow(4));
		Step("key Escape", () => Key(KeyCode.Escape));
		Step("key Escape", () => Key(KeyCode.Escape));
		Step("key Escape", () => Key(KeyCode.Escape));
		Step("show window 9 (not listed)", () => ui.ShowWindow(9));
	}

	static void Step(string what, Action action)
	{
		Console.WriteLine("== " + what);
		action();
		Host.Step(Frame);
		Console.Write(Open());
	}

	public static void Key(KeyCode key)
	{
		Host.SetKey(key, true);
		Host.Step(Frame);
		Host.SetKey(key, false);
		Host.Step(Frame);
	}

	// Each open window: its root, first panel depth, collider background, and the window Escape goes back to.
	public static string Open()
	{
		StringBuilder s = new StringBuilder();
		foreach (UIWindowBase w in UIManagerBase.Instance.UIRoot.GetComponentsInChildren<UIWindowBase>())
		{
			Transform bg = UIManagerBase.FindDeepChild(w.gameObject, "WindowColliderBg");
			s.Append("open " + w.GetType().Name + " in " + w.transform.parent.name + " depth=" + w.GetComponent<UIPanel>().depth);
			if (bg)
				s.Append(" bg=" + bg.GetComponent<UIWidget>().GetType().Name + " depth=" + bg.GetComponent<UIWidget>().depth
					+ " alpha=" + bg.GetComponent<UIWidget>().alpha + (bg.GetComponent<BoxCollider>() ? " collider" : ""));
			if (w.NavigationData != null)
				s.Append(" back=" + w.NavigationData.id);
			s.AppendLine();
		}
		return s.ToString();
	}
}

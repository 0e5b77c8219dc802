// The host's part: builds the scene, then runs frames and reads commands from standard input
// (wait S, click OBJECT [METHOD], key KEY, drag DX, fall DY, hit TAG, show [OBJECT], quit) until the game quits;
// OBJECT is a name or path, NAME#N the N-th object so named.
using System;
using System.Globalization;
using UnityEngine;
using UIFrame;

static class Program
{
	const float Frame = 1f / 30f;

	static void Main()
	{
		Scene.Build();
		Run(0.1f);
		string line;
		while (!Host.QuitRequested && (line = Console.ReadLine()) != null)
		{
			string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0 || words[0].StartsWith("#"))
				continue;
			string arg = words.Length > 1 ? words[1] : null;
			switch (words[0])
			{
				case "wait": Run(Number(arg)); break;
				case "click": Click(arg, words.Length > 2 ? words[2] : "OnClick"); break;
				case "key": Key((KeyCode)Enum.Parse(typeof(KeyCode), arg, true)); break;
				case "drag": Drag(Number(arg)); break;
				case "fall": Fall(Number(arg)); break;
				case "hit": Hit(arg); break;
				case "show": if (arg == null) Show(); else Parts(arg); break;
				case "quit": return;
				default: Console.WriteLine("unknown command: " + words[0]); break;
			}
		}
	}

	static float Number(string text)
	{
		return float.Parse(text, CultureInfo.InvariantCulture);
	}

	static void Run(float seconds)
	{
		for (float t = 0; t < seconds - 0.0001f && !Host.QuitRequested; t += Frame)
			Host.Step(Frame);
	}

	// What an NGUI button sends: OnClick, or the method its event delegate names.
	static void Click(string name, string method)
	{
		GameObject target = Find(name);
		if (target == null)
			return;
		target.SendMessage(method);
		Run(Frame);
	}

	// The named object, or null after saying that there is none.
	static GameObject Find(string name)
	{
		GameObject found = Scene.Find(name);
		if (found == null)
			Console.WriteLine("no object: " + name);
		return found;
	}

	static void Parts(string name)
	{
		GameObject parent = Find(name);
		if (parent != null)
			Parts(parent.transform);
	}

	static void Key(KeyCode key)
	{
		Host.SetKey(key, true);
		Run(Frame);
		Host.SetKey(key, false);
		Run(Frame);
	}

	static void Drag(float dx)
	{
		Vector3 pointer = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
		Host.SetPointer(pointer, true);
		Run(Frame);
		for (int i = 1; i <= 5; i++)
		{
			Host.SetPointer(pointer + Vector3.right * dx * i / 5f, true);
			Run(Frame);
		}
		Host.SetPointer(pointer + Vector3.right * dx, false);
		Run(Frame);
	}

	// The ball falls: its transform goes down a unit a frame.
	static void Fall(float dy)
	{
		Transform ball = MSingleton<Ball>.Instance.transform;
		for (float done = 0; done < dy && !Host.QuitRequested; done += 1)
		{
			ball.position += Vector3.down * Mathf.Min(1, dy - done);
			Run(Frame);
		}
	}

	// The ball meets a part of the current platform with that tag.
	static void Hit(string tag)
	{
		Transform platform = PlatformManager.GetCurrPlatform();
		Collider part = null;
		if (platform != null)
		{
			foreach (Collider collider in platform.GetComponentsInChildren<Collider>(true))
				if (collider.tag == tag)
				{
					part = collider;
					break;
				}
		}
		if (part == null)
		{
			Console.WriteLine("no " + tag + " part on the current platform");
			return;
		}
		MSingleton<Ball>.Instance.gameObject.SendMessage("OnTriggerEnter", part);
		Run(Frame);
	}

	// The object's active parts other than labels, with the sprite a part shows.
	static void Parts(Transform parent)
	{
		foreach (Transform part in parent)
			if (part.gameObject.activeSelf && part.GetComponent<UILabel>() == null)
			{
				UISprite sprite = part.GetComponent<UISprite>();
				bool named = sprite != null && !string.IsNullOrEmpty(sprite.spriteName);
				Console.WriteLine("part " + Scene.PathOf(part) + (named ? " sprite=" + sprite.spriteName : ""));
			}
	}

	// Each open screen, then each active label's path and text; "show OBJECT" lists that object's parts.
	static void Show()
	{
		foreach (BaseUI screen in Scene.Screens)
			if (screen.IsOpen)
			{
				Console.WriteLine("screen " + screen.name);
				Parts(screen.transform);
			}
		if (MSingleton<TipMask>.Instance.GetIsOpen)
			Console.WriteLine("screen TipMask");
		foreach (GameObject root in Scene.Roots)
			foreach (UILabel label in root.GetComponentsInChildren<UILabel>())
				if (label.gameObject.activeInHierarchy && !string.IsNullOrEmpty(label.text))
					Console.WriteLine("label " + Scene.PathOf(label.transform) + " = " + label.text);
		foreach (GameObject root in Scene.Roots)
			foreach (UISlider slider in root.GetComponentsInChildren<UISlider>())
				if (slider.gameObject.activeInHierarchy)
					Console.WriteLine("slider " + Scene.PathOf(slider.transform) + " = " + slider.value.ToString("0.00", CultureInfo.InvariantCulture));
		Console.WriteLine("tower y = " + Mathf.Round(MSingleton<PlatformManager>.Instance.transform.eulerAngles.y));
	}
}

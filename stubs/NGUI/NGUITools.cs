// Stands in for NGUI: NGUITools, activating objects NGUI's way and adding widgets and widget colliders.
using UnityEngine;

public static class NGUITools
{
	/// <summary>
	/// As NGUI 3: deactivating turns off the object only; activating turns it on and, when none of its
	/// children is active, turns them on too (down the tree by the same rule).
	/// </summary>
	public static void SetActive(GameObject go, bool state)
	{
		if (!go) return;
		if (state) Activate(go.transform);
		else go.SetActive(false);
	}

	static void Activate(Transform t)
	{
		t.gameObject.SetActive(true);
		for (int i = 0; i < t.childCount; ++i)
			if (t.GetChild(i).gameObject.activeSelf) return;
		for (int i = 0; i < t.childCount; ++i)
			Activate(t.GetChild(i));
	}

	/// <summary>Adds a child object carrying a new 100x100 widget; depth int.MaxValue means above the widgets there.</summary>
	public static T AddWidget<T>(GameObject go, int depth) where T : UIWidget
	{
		if (depth == int.MaxValue) depth = CalculateNextDepth(go);
		string name = typeof(T).Name;
		GameObject child = new GameObject(name.StartsWith("UI") ? name.Substring(2) : name);
		child.layer = go.layer;
		child.transform.SetParent(go.transform, false);
		T w = child.AddComponent(typeof(T)) as T;
		w.width = 100;
		w.height = 100;
		w.depth = depth;
		return w;
	}

	/// <summary>Adds a child sprite showing spriteName (the atlas holds no art here).</summary>
	public static UISprite AddSprite(GameObject go, UIAtlas atlas, string spriteName, int depth)
	{
		UISprite sprite = AddWidget<UISprite>(go, depth);
		sprite.spriteName = spriteName;
		return sprite;
	}

	/// <summary>Gives the object a trigger BoxCollider the size of its widget.</summary>
	public static void AddWidgetCollider(GameObject go)
	{
		BoxCollider box = go.GetComponent<BoxCollider>();
		if (box == null)
		{
			box = go.AddComponent<BoxCollider>();
			box.isTrigger = true;
		}
		UIWidget w = go.GetComponent<UIWidget>();
		if (w != null)
		{
			box.center = Vector3.zero;
			box.size = new Vector3(w.width, w.height, 0f);
		}
	}

	static int CalculateNextDepth(GameObject go)
	{
		int depth = -1;
		UIWidget[] widgets = go.transform.GetComponentsInChildren<UIWidget>();
		for (int i = 0; i < widgets.Length; ++i) depth = Mathf.Max(depth, widgets[i].depth);
		return depth + 1;
	}
}

// Stands in for NGUI: UIStretch, UISlider, UIGrid, UIScrollView, UIButton and UIPopupList (clicks and drags come from the host, not a UICamera).
using System.Collections.Generic;
using UnityEngine;

public class UIStretch : MonoBehaviour
{
	public enum Style { None, Horizontal, Vertical, Both }

	public Style style = Style.None;
	public Vector2 relativeSize = Vector2.one;

	// Sizes the widget on this object to the screen once, then switches off (NGUI's runOnlyOnce).
	void Update()
	{
		UIWidget w = GetComponent<UIWidget>();
		if (w != null)
		{
			if (style == Style.Horizontal || style == Style.Both) w.width = Mathf.RoundToInt(Screen.width * relativeSize.x);
			if (style == Style.Vertical || style == Style.Both) w.height = Mathf.RoundToInt(Screen.height * relativeSize.y);
		}
		enabled = false;
	}
}

public class UISlider : MonoBehaviour
{
	float mValue = 1f;

	public float value { get { return mValue; } set { mValue = Mathf.Clamp01(value); } }
}

public class UIGrid : MonoBehaviour
{
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public int maxPerLine = 0;
	public bool sorted = false;

	/// <summary>Lays the active children out in rows of maxPerLine (0: one row), left to right, top to bottom.</summary>
	public void Reposition()
	{
		List<Transform> list = new List<Transform>();
		for (int i = 0; i < transform.childCount; ++i)
		{
			Transform t = transform.GetChild(i);
			if (t.gameObject.activeSelf) list.Add(t);
		}
		if (sorted) list.Sort(delegate (Transform a, Transform b) { return string.CompareOrdinal(a.name, b.name); });

		int x = 0, y = 0;
		for (int i = 0; i < list.Count; ++i)
		{
			Transform t = list[i];
			t.localPosition = new Vector3(cellWidth * x, -cellHeight * y, t.localPosition.z);
			if (++x >= maxPerLine && maxPerLine > 0)
			{
				x = 0;
				++y;
			}
		}
	}
}

public class UIScrollView : MonoBehaviour
{
	Vector3 mStartPos;
	bool mHasStart;

	void Awake()
	{
		mStartPos = transform.localPosition;
		mHasStart = true;
	}

	/// <summary>Moves the scrolled content back to where it started.</summary>
	public void ResetPosition()
	{
		if (mHasStart) transform.localPosition = mStartPos;
	}
}

public class UIButton : MonoBehaviour
{
	string mNormalSprite;

	/// <summary>The sprite shown in the normal state; setting it shows it on this object's sprite.</summary>
	public string normalSprite
	{
		get { return mNormalSprite; }
		set
		{
			mNormalSprite = value;
			UISprite sprite = GetComponent<UISprite>();
			if (sprite != null) sprite.spriteName = value;
		}
	}
}

public class UIPopupList : MonoBehaviour
{
	/// <summary>The list whose onChange is running.</summary>
	public static UIPopupList current;

	public List<string> items = new List<string>();
	public List<EventDelegate> onChange = new List<EventDelegate>();

	string mSelectedItem;

	/// <summary>The selected item; setting it runs onChange with current set to this list.</summary>
	public string value
	{
		get { return mSelectedItem; }
		set
		{
			mSelectedItem = value;
			if (value == null || current == this) return;
			UIPopupList old = current;
			current = this;
			EventDelegate.Execute(onChange);
			current = old;
		}
	}

	public void Clear()
	{
		items.Clear();
	}
}

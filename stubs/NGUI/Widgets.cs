// Stands in for NGUI: the widgets (UIWidget, UILabel, UISprite, UITexture), UIPanel, UIRoot and UIAtlas, kept as plain state (nothing is drawn).
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	protected Color mColor = Color.white;
	protected int mWidth = 100;
	protected int mHeight = 100;
	protected int mDepth = 0;

	public Color color { get { return mColor; } set { mColor = value; } }

	/// <summary>The alpha of the widget's colour.</summary>
	public float alpha { get { return mColor.a; } set { mColor.a = value; } }

	public int width { get { return mWidth; } set { mWidth = value; } }
	public int height { get { return mHeight; } set { mHeight = value; } }
	public int depth { get { return mDepth; } set { mDepth = value; } }

	/// <summary>Snaps the local position to whole pixels and the scale to unit size, as NGUI does.</summary>
	public virtual void MakePixelPerfect()
	{
		Vector3 pos = transform.localPosition;
		transform.localPosition = new Vector3(Mathf.Round(pos.x), Mathf.Round(pos.y), Mathf.Round(pos.z));
		Vector3 ls = transform.localScale;
		transform.localScale = new Vector3(Mathf.Sign(ls.x), Mathf.Sign(ls.y), 1f);
	}
}

public class UILabel : UIWidget
{
	string mText = "";
	Color mEffectColor = Color.black;

	public string text { get { return mText; } set { mText = value ?? ""; } }
	public Color effectColor { get { return mEffectColor; } set { mEffectColor = value; } }
}

public class UISprite : UIWidget
{
	string mSpriteName;
	float mFillAmount = 1f;

	public string spriteName { get { return mSpriteName; } set { mSpriteName = value; } }
	public float fillAmount { get { return mFillAmount; } set { mFillAmount = Mathf.Clamp01(value); } }
}

public class UITexture : UIWidget
{
}

public class UIPanel : MonoBehaviour
{
	float mAlpha = 1f;
	int mDepth = 0;

	public float alpha { get { return mAlpha; } set { mAlpha = Mathf.Clamp01(value); } }
	public int depth { get { return mDepth; } set { mDepth = value; } }
}

public class UIRoot : MonoBehaviour
{
}

public class UIAtlas : MonoBehaviour
{
}

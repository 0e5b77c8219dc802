/*
 * Shows a toast banner as a singleton. Normal and Endless recolour, retext and reposition the
 * banner, replay the alpha and scale tweens gathered in Awake, and hide again after 3 s. NewBest
 * instead replays the position, scale and alpha tweens of a separate widget and sets no timer.
 * OnDisable hides both.
 */
using UnityEngine;
using System.Collections.Generic;

public class ToastLabel : MSingleton<ToastLabel>
{
	/// <summary>
	/// Parallel arrays indexed by the ToastType value.
	/// </summary>
	private Vector3[] toastLocalPos = new Vector3[] {
		Vector3.up * -14,	//Normal
		Vector3.up * -14,	//Endless
		Vector3.up * 220	//NewBest
	};
	private Color[] toastLabelColor = new Color[] {
		new Color(0, 234f / 255f, 1, 1),
		new Color(7f / 255f, 1, 0, 1),
		new Color(1, 233f / 255f, 108f / 255f, 1)
	};
	private Color[] toastShadowColor = new Color[] {
		new Color(0, 50f / 255f, 66f / 255f, 1),
		new Color(43f / 255f, 73f / 255f, 1f / 255f, 1),
		new Color(88f / 255f, 35f / 255f, 0, 1)
	};
	private string[] toastText = new string[] {
		"Normal",
		"Endless",
		"New Best"
	};
	/// <summary>
	/// Enum values double as indices into the arrays above.
	/// </summary>
	public enum ToastType
	{
		Normal = 0,
		Endless = 1,
		NewBest = 2
	}

	public TweenAlpha[] taArr;
	public TweenScale[] tsArr;
	public UILabel[] uiLabelArr;
	public UIWidget mUIWidget;

	public UIWidget newBestUIWidget;
	public TweenPosition newBestTP;
	public TweenScale newBestTS;
	public TweenAlpha newBestTA;

	/// <summary>
	/// Holds the alpha and scale tweens together so one loop can restart or stop them all.
	/// </summary>
	private List<UITweener> labelTweenList = new List<UITweener> ();

	void Awake ()
	{
		base.Awake ();
		for ( int i = 0; i < taArr.Length; i++ ) {
			labelTweenList.Add (taArr [i]);
		}
		for ( int i = 0; i < tsArr.Length; i++ ) {
			labelTweenList.Add (tsArr [i]);
		}
	}

	public void ShowLabel (ToastType type)
	{
		if ( type == ToastType.NewBest ) {
			newBestTP.ResetToBeginning ();
			newBestTP.Play ();

			newBestTS.ResetToBeginning ();
			newBestTS.Play ();

			newBestTA.ResetToBeginning ();
			newBestTA.Play ();
		} else {
			mUIWidget.alpha = 1;
			int index = (int)type;
			transform.localPosition = toastLocalPos [index];
			for ( int i = 0; i < uiLabelArr.Length; i++ ) {
				uiLabelArr [i].color = toastLabelColor [index];
				uiLabelArr [i].effectColor = toastShadowColor [index];
				uiLabelArr [i].text = toastText [index];
			}
			transform.localScale = Vector3.one;
			for ( int i = 0; i < labelTweenList.Count; i++ ) {
				labelTweenList [i].ResetToBeginning ();
				labelTweenList [i].enabled = false;
				// Disabling, rewinding and re-enabling forces each tween to restart even if it is
				// still running.
				labelTweenList [i].enabled = true;
				labelTweenList [i].Play ();
			}

			// Cancelling first gives a repeated toast a full 3 s before it hides.
			CancelInvoke ("Despawn");
			Invoke ("Despawn", 3);
		}

	}

	/// <summary>
	/// Hides the banner by rewinding and disabling the tweens and setting widget alpha to 0;
	/// nothing goes back to a pool.
	/// </summary>
	void Despawn ()
	{
		for ( int i = 0; i < labelTweenList.Count; i++ ) {
			labelTweenList [i].ResetToBeginning ();
			labelTweenList [i].enabled = false;
		}

		mUIWidget.alpha = 0;
	}

	void OnDisable ()
	{
		Despawn ();

		newBestUIWidget.alpha = 0;
		newBestTA.enabled = false;
		newBestTP.enabled = false;
		newBestTS.enabled = false;
	}
}

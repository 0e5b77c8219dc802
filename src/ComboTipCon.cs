/*
 * Shows the combo counter popup. Each ShowComTip sets the number and pops the scale from 1 to 1.4
 * over 0.1 s, then starts the fade 0.1 s later. A call during a fade cancels the pending fade and
 * restarts the pop. During the fade, an alpha tween runs toward 0 with the fade-away curve. A
 * coroutine waits 0.5 s, then over 0.5 s shifts the label colour and shrinks each background width
 * to 0.
 */
using UnityEngine;
using System.Collections;

public class ComboTipCon : MonoBehaviour
{
	public UILabel numLabel;
	public UIWidget mUIWidget;
	public AnimationCurve fadeOutAnimaCurve;
	public AnimationCurve fadeAwayAnimaCurve;

	public UISprite[] bgSprite;
	public int[] bgSpriteWidth;
	public Color numLabelOriColor;
	public Color numLabelBeColor;

	private TweenScale ts;

	private TweenAlpha ta;

	public void ShowComTip (int num)
	{
		// When the AB test disables combo UI, nothing changes and no fade is scheduled.
		if ( !ABTest.IsShowComboUI () ) {
			return;
		}
		numLabel.text = "[i]" + num + "[/i]";
		// Drops any fade still pending from an earlier call, so fast combos keep the popup
		// visible.
		CancelInvoke ("FadeAway");
		FadeOut ();
		Invoke ("FadeAway", 0.1f);
	}

	void FadeAway ()
	{
		// Unity cannot start a coroutine on an inactive object, so the fade is skipped when
		// hidden.
		if ( !gameObject.activeInHierarchy )
			return;
		StartCoroutine ("FadeAwayCor");
		mUIWidget.alpha = 1;
		ta = TweenAlpha.Begin (gameObject, 0.5f, 0, 0.5f);
		ta.from = 1;
		ta.to = 0;
		ta.animationCurve = fadeAwayAnimaCurve;
	}

	void FadeOut ()
	{
		// Stops a running FadeAwayCor so it does not keep shrinking the backgrounds after they are
		// restored below.
		StopAllCoroutines ();
		transform.localScale = Vector3.one;
		ts = TweenScale.Begin (gameObject, 0.1f, Vector3.one * 1.4f);
		ts.from = Vector3.one;
		ts.to = Vector3.one * 1.4f;
		ts.animationCurve = fadeOutAnimaCurve;
		mUIWidget.alpha = 1;
		numLabel.color = numLabelOriColor;
		// bgSpriteWidth needs at least as many entries as bgSprite.
		for ( int i = 0; i < bgSprite.Length; i++ ) {
			bgSprite [i].width = bgSpriteWidth [i];
		}
	}

	IEnumerator FadeAwayCor ()
	{
		yield return new WaitForSeconds (0.5f);
		float timer = 0;
		while ( timer < 0.5f ) {
			timer += Time.deltaTime;
			numLabel.color = Color.Lerp (numLabelOriColor, numLabelBeColor, timer / 0.5f);
			for ( int i = 0; i < bgSprite.Length; i++ ) {
				bgSprite [i].width = (int)Mathf.Lerp (bgSpriteWidth [i], 0, timer / 0.5f);
			}
			yield return null;
		}
	}

	/// <summary>
	/// Leaves the popup invisible at normal scale with its tweens stopped, ready for the next show.
	/// </summary>
	void OnDisable ()
	{
		if ( ts != null )
			ts.enabled = false;
		if ( ta != null )
			ta.enabled = false;
		mUIWidget.alpha = 0;
		transform.localScale = Vector3.one;
	}
}

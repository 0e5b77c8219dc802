/*
 * A pooled popup for consecutive hits. Init chooses the label text from the hit count, replays the
 * tweens and schedules PlayEnd after 3 s, replacing any pending one. PlayEnd, which also runs on
 * disable, returns the object to "Pool_UI".
 */
using UnityEngine;

public class ShockEffect : MonoBehaviour
{
	public string[] uiSpriteNameArr;
	public UISprite mUISprite;

	public string[] uiLabelTextArr;
	public UILabel mUILabel;

	public TweenAlpha ta;
	public TweenPosition tp;
	public TweenScale ts;

	public void Init (int conCount)
	{
		ResetTween ();
		CancelInvoke ("PlayEnd");
		Invoke ("PlayEnd", 3f);

		// Counts start at 2 for the first entry: 2 gives index 0, 0 or 1 also give 0, and with
		// three texts 5 clamps to index 2.
		int index = Mathf.Clamp (conCount - 2, 0, uiLabelTextArr.Length - 1);

		mUILabel.text = uiLabelTextArr [index];
	}

	public void ResetTween ()
	{
		ts.enabled = true;
		ta.enabled = true;
		tp.enabled = true;
		ts.ResetToBeginning ();
		ta.ResetToBeginning ();
		tp.ResetToBeginning ();
		ts.PlayForward ();
		ta.PlayForward ();
		tp.PlayForward ();
	}

	public void PlayEnd ()
	{
		if ( PoolManager.Pools.ContainsKey ("Pool_UI") ) {
			PoolManager.Pools ["Pool_UI"].Despawn (transform);
		} else {
		}
	}

	void OnDisable ()
	{
		PlayEnd ();
	}
}

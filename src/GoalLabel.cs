/*
 * A pooled "+score" popup. Init replays its tweens, writes the text and schedules PlayEnd after 3
 * s. Any earlier pending PlayEnd is cancelled, so a reused label gets the full time. PlayEnd,
 * which also runs on disable, returns it to "Pool_UI".
 */
using UnityEngine;

public class GoalLabel : MonoBehaviour
{
	public TweenAlpha ta;
	public TweenPosition tp;
	public TweenScale ts;
	public UILabel scoreUILabel;

	public void Init (int score)
	{
		ResetTween ();
		scoreUILabel.text = "+" + score;
		CancelInvoke ("PlayEnd");
		Invoke ("PlayEnd", 3f);
	}

	public void ResetTween ()
	{
		// Enabling before rewinding lets tweens that finished earlier play again.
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

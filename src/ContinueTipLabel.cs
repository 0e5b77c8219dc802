/*
 * A pooled tip label. ResetTween replays its scale, alpha and position tweens from the start.
 * PlayEnd, which also runs on disable, returns it to "Pool_UI" and does nothing when that pool is
 * absent.
 */
using UnityEngine;

public class ContinueTipLabel : MonoBehaviour
{
	public TweenAlpha ta;
	public TweenPosition tp;
	public TweenScale ts;

	public string numSpriteName;

	public void ResetTween ()
	{
		// Each tween is enabled before rewinding, so one that has finished and disabled itself
		// plays again.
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

	public void Init (int showNum)
	{
	}
}

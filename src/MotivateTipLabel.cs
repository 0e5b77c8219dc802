/*
 * A pooled popup sprite. Init picks the sprite name by index and resizes the sprite with
 * MakePixelPerfect, and ResetTween replays its three tweens. PlayEnd, which also runs on disable,
 * returns it to "Pool_UI".
 */
using UnityEngine;

public class MotivateTipLabel : MonoBehaviour
{
	public TweenAlpha ta;
	public TweenPosition tp;
	public TweenScale ts;

	public string[] motivateTipUISpriteName;
	public UISprite mUISprite;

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

	public void Init (int index)
	{
		// The index must lie within motivateTipUISpriteName, or this throws
		// IndexOutOfRangeException.
		mUISprite.spriteName = motivateTipUISpriteName [index];
		mUISprite.MakePixelPerfect ();	
	}
}

/*
 * Runs a screen fade as a singleton. StartCor turns on the mask's collider to block input and
 * fades black in over 0.35 s. The callback runs at full black, then the mask fades out and input
 * is released.
 */
using UnityEngine;
using System.Collections;

public class BlackMaskTransit : MSingleton<BlackMaskTransit>
{
	public UISprite blackMask;

	void Awake ()
	{
		base.Awake ();
	}


	public void StartCor(Callback callback)
	{
		blackMask.collider.enabled = true;
		blackMask.alpha = 0.01f;
		StartCoroutine ("TransitCor", callback);	
	}

	IEnumerator TransitCor(Callback callback)
	{
		float timer = 0;
		float time = 0.35f;
		// The loop continues while timer <= time, so the last step passes a ratio of 1 or more,
		// which Lerp clamps to full.
		while ( timer <= time ) {
			timer += Time.deltaTime;
			blackMask.alpha = Mathf.Lerp (0, 1, timer / time);
			yield return null;
		}

		callback.Invoke();
		
		timer = 0;
		while( timer<=time )
		{
			timer+=Time.deltaTime;
			blackMask.alpha = Mathf.Lerp(1,0,timer/time);
			yield return null;
		}
		blackMask.collider.enabled = false;
		blackMask.alpha = 0;
	}
}

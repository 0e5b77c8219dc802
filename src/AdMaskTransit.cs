/*
 * Runs the fade around a full-screen ad: a white or black mask fades in and the ad is requested
 * once the screen is covered. The mask then fades out while Messenger_StartGame is broadcast. If
 * an interstitial is showing, the fade-out waits for Messenger_CloseInterstitialAd. currMask and
 * currMaskTween are chosen in StartCor_Without and shared by every later step.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 播放广告时的过渡动画
/// </summary>
public class AdMaskTransit : MSingleton<AdMaskTransit> {
	public UIPanel uiPanel;
	public UISprite whiteMask;
	public UISprite blackMask;
	private UISprite currMask;
	public TweenAlpha whiteMaskTween;
	public TweenAlpha blackMaskTween;
	private TweenAlpha currMaskTween;
	private bool isWhiteType;
	
	void Awake()
	{
		base.Awake ();
	}

	// 播放广告
	public void StartCor_Without(bool isWhite)
	{
		isWhiteType = isWhite;
		StopWatingAnima ();

		uiPanel.depth = isWhite ? -1 : 6;

		currMask = isWhite ? whiteMask : blackMask;
		// Both masks are reset to alpha 0 with their tweens disabled before the chosen one is
		// armed, so a new fade always starts from clear.
		whiteMaskTween.enabled = false;
		blackMaskTween.enabled = false;
		whiteMaskTween.GetComponent <UISprite>().alpha = 0;
		blackMaskTween.GetComponent <UISprite>().alpha = 0;
		currMaskTween = isWhite ? whiteMaskTween : blackMaskTween;

		// The mask's collider stays on through the whole fade and catches touches until
		// AfterBeTint disables it.
		currMask.collider.enabled = true;
		currMask.alpha = 0.01f;
		
		PlayBeDarkTween ();
	}

	IEnumerator TransitCorBeDark()
	{
		float timer = 0;
		float time = 0.35f;
		while (timer <= time) {
			timer += Time.deltaTime;
			currMask.alpha = Mathf.Lerp(0, 1, timer / time);

			yield return null;
		}

		AfterBeDark ();
	}

	void PlayBeDarkTween()
	{
		currMaskTween.PlayForward ();
		Invoke ("AfterBeDark", currMaskTween.duration);
	}
	
	/// <summary>
	/// 完全变黑后开启广告
	/// </summary>
	void AfterBeDark()
	{
		if (isWhiteType) {
			AdsController.Instance.ShowFullScreenAd ();
		}

		// Only a white fade requests an ad; if an interstitial is then showing, the fade-out waits
		// for its close message, otherwise it starts at once.
		if (AdsController.Instance.IsShowInterstitial && isWhiteType) {
			PlayWatingAnima ();
			Messenger.AddListener("Messenger_CloseInterstitialAd", AdBeClosed);
		} else {
			
			PlayBeTintTween ();
		}
	}

	// 开始游戏
	void StartGame()
	{
		Messenger.Broadcast ("Messenger_StartGame");
	}
	
	/// <summary>
	/// 广告播放完成后继续播放场景渐变
	/// </summary>
	void AdBeClosed()
	{
		// The listener is removed on the first close, so each ad resumes the fade only once.
		Messenger.RemoveListener ("Messenger_CloseInterstitialAd", AdBeClosed);
		
		Invoke ("PlayBeTintTween", 0.1f);

		StopWatingAnima ();
	}
	
	/// <summary>
	/// 播放等待动画
	/// </summary>
	void PlayWatingAnima()
	{
		
	}
	
	/// <summary>
	/// 停止等待动画
	/// </summary>
	void StopWatingAnima()
	{
	}
	
	IEnumerator TransitCorBeTint()
	{
		yield return new WaitForSeconds(0.1f);

		float timer = 0;
		float time = 0.35f;
		while (timer <= time) {
			timer += Time.deltaTime;
			currMask.alpha = Mathf.Lerp(1, 0, timer / time);
			
			yield return null;
		}
		
		AfterBeTint ();
	}
	
	void PlayBeTintTween()
	{
		StartGame ();

		currMaskTween.PlayReverse ();
		Invoke ("AfterBeTint", currMaskTween.duration);
	}
	
	/// <summary>
	/// 场景渐变完成后的操作
	/// </summary>
	void AfterBeTint()
	{
		currMask.collider.enabled = false;
		currMask.alpha = 0;
	}
	

}

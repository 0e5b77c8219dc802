/*
 * Shows the success glow on the success message and hides it after two seconds; switching it off
 * then on restarts it if it is already showing.
 */
using UnityEngine;

/// <summary>
/// 通关光圈特效
/// </summary>
public class SuccessEffect : MonoBehaviour {
	
	void Awake()
	{
		Messenger.AddListener ("Messenger_GameSuccess", PlaySuccessEffect);

		NGUITools.SetActive (gameObject, false);
	}

	void PlaySuccessEffect()
	{
		NGUITools.SetActive (gameObject, false);
		NGUITools.SetActive (gameObject, true);

		CancelInvoke ("HideSuccessEffect");
		Invoke ("HideSuccessEffect", 2f);
	}

	void HideSuccessEffect()
	{
		NGUITools.SetActive (gameObject, false);
	}
}

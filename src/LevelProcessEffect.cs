/*
 * Moves a particle effect along the level progress bar and shows it when a platform is passed, all
 * driven by messages. A progress update places it, a platform pass shows the particles for three
 * seconds, fail and success stop emission, and a change of game type switches the wind zone off
 * for Endless.
 */
using UnityEngine;

/// <summary>
/// 关卡PS的飞行轨迹
/// </summary>
public class LevelProcessEffect : MonoBehaviour {
	public Camera uiRoot2DCamera;
	public Camera uiRoot3DCamera;
	public ParticleSystem ps;
	public ParticleSystem ps2;
	public GameObject windZone;
	public float distance = 60;
	private Vector3 top;
	private Vector3 down;

	public Renderer[] render;
	private bool isShow;


	void Awake()
	{
		Messenger.AddListener <float, Vector3, Vector3>("Messenger_OnValueChanged", SliderValueChanged);
		Messenger.AddListener <GameType>("Messenger_ChangeGameType", ChangeType);
		Messenger.AddListener ("Messenger_GameFail", HidePS);
		Messenger.AddListener ("Messenger_GameSuccess", HidePS);
		Messenger.AddListener <int>("Messenger_PassPlatform", PassPlatform);
	}

	private void SliderValueChanged(float process, Vector3 leftPos, Vector3 rightPos)
	{
		// Each bar end goes from the 2D UI camera to screen pixels, is divided by screen size into
		// viewport 0–1, then is placed distance units in front of the 3D UI camera; the left end
		// is nudged down and the right end up, and process 0 puts the effect at the left end and 1
		// at the right.
		Vector3 trans = uiRoot2DCamera.WorldToScreenPoint (leftPos);
		Vector3 tPos = uiRoot3DCamera.ViewportToWorldPoint (new Vector3 (trans.x / Screen.width, trans.y / Screen.height, distance)) + Vector3.down * 3 + Vector3.right * 1;

		Vector3 trans2 = uiRoot2DCamera.WorldToScreenPoint (rightPos);
		Vector3 tPos2 = uiRoot3DCamera.ViewportToWorldPoint (new Vector3 (trans2.x / Screen.width, trans2.y / Screen.height, distance)) + Vector3.up * 3 + Vector3.right * 1;

		transform.position = Vector3.Lerp(tPos, tPos2, process);


		//windZone
		trans = uiRoot2DCamera.WorldToScreenPoint(leftPos);
		tPos =  Camera.main.ViewportToWorldPoint(new Vector3(trans.x / Screen.width, trans.y / Screen.height, distance)) + Vector3.down * 3;
		
		trans2 = uiRoot2DCamera.WorldToScreenPoint(rightPos);
		tPos2 =  Camera.main.ViewportToWorldPoint(new Vector3(trans2.x / Screen.width, trans2.y / Screen.height, distance)) + Vector3.up * 3;

		windZone.transform.position = Vector3.Lerp(tPos, tPos2, process);
	}

	/// <summary>
	/// 通过高台时开启ps
	/// </summary>
	/// <param name="count">Count.</param>
	private void PassPlatform(int count)
	{
		ShowPs ();

		// Cancelling first restarts the timer, so several passes in a row keep the particles on
		// until three seconds after the last one.
		CancelInvoke ("HidePS");
		Invoke ("HidePS", 3f);
	}

	private void HidePS()
	{
		ps.enableEmission = false;
		ps2.enableEmission = false;
		isShow = false;
	}

	/// <summary>
	/// 显示ps
	/// </summary>
	private void ShowPs()
	{
		if (!ThemeManager.Instance.IsShowProcessEffect) {
			return;
		}
		
		if (GameController.CurrGameType != GameType.Endless) {
			// isShow keeps Play from restarting particles that are already emitting.
			if (!isShow) {
				ps.enableEmission = true;
				ps2.enableEmission = true;
				ps.Play ();	
				ps2.Play ();	
				isShow = true;
			}
			windZone.SetActive (true);
		} else {
			ps.enableEmission = false;
			ps2.enableEmission = false;
			windZone.SetActive (false);
			isShow = false;
		}
	}

	private void ChangeType(GameType type)
	{
		ps.enableEmission = false;	
		ps2.enableEmission = false;	
		isShow = false;

		windZone.SetActive (type != GameType.Endless);
	}
}

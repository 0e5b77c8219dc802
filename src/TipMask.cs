/*
 * Runs the revive hint as a singleton. OpenTipMask fades the mask in after 0.5 s, then after 2 s
 * shows the continue prompt and starts accepting ClickMask. While the hint is open, SetMaskPos
 * turns on the main camera and moves the target to the "tip" layer. It then places the hint 170
 * units below the target's projected position. Update keeps pulsing the failAreaMat top colour
 * until ClickMask broadcasts "Messenger_Revive" and restores the layer, camera and colour.
 */
using UnityEngine;

public class TipMask : MSingleton<TipMask>
{
	public UISprite tipUI;
	public UISprite tipMask;

	public TweenAlpha ta;
	public Camera mainCamera;
	public Camera uiCamera;
	private bool isOpen;
	public Material failAreaMat;

	public float blindDelta = 0.5f;

	public Color oriColor;

	public Color toColor;

	private GameObject targetObj;
	private float showTime;
	private bool isGetTime = false;

	public GameObject continueTip;

	private float timer = 0;
	private Color currColor;

	public bool GetIsOpen {
		get{ return isOpen; }
	}

	void Awake ()
	{
		base.Awake ();
		tipMask.alpha = 0;
		tipUI.alpha = 0;
		failAreaMat.SetColor ("_TopColor", oriColor);
		mainCamera.gameObject.SetActive (false);
	}

	public void ClickMask ()
	{
		// Clicks during the first 2 s after opening are ignored.
		if ( !isGetTime )
			return;
		tipMask.alpha = 0;
		Messenger.Broadcast ("Messenger_Revive");
		isOpen = false;
		// targetObj is assigned only in SetMaskPos, so that call must come before a click.
		targetObj.layer = LayerMask.NameToLayer ("Default");
		mainCamera.gameObject.SetActive (false);
		failAreaMat.SetColor ("_TopColor", oriColor);
	}

	public void OpenTipMask ()
	{
		tipMask.alpha = 0.01f;
		tipUI.alpha = 0;
		Invoke ("InitMethod", 0.5f);
		isOpen = true;
		showTime = Time.time;
		isGetTime = false;
		Invoke ("ContinueTip", 2f);
		NGUITools.SetActive (continueTip, false);
	}

	public void ContinueTip ()
	{
		isGetTime = true;
		NGUITools.SetActive (continueTip, true);
	}

	void InitMethod ()
	{
		ta.enabled = true;
		ta.Play ();
		tipMask.alpha = 1;
	}

	public void SetMaskPos (GameObject target)
	{
		if ( !isOpen )
			return;
		mainCamera.gameObject.SetActive (true);
		Vector3 targetWorldPos = target.renderer.bounds.center;
		targetObj = target;
		targetObj.layer = LayerMask.NameToLayer ("tip");
		// Projects world to screen with the main camera, then screen to world with the UI camera,
		// to line the hint up with the object.
		Vector3 tempScreenPos = mainCamera.WorldToScreenPoint (targetWorldPos);
		Vector3 tempWorldPos = uiCamera.ScreenToWorldPoint (tempScreenPos);
		float y = tempWorldPos.y - 170;
		tipUI.transform.localPosition = Vector3.up * y;

	}

	void Update ()
	{
		if ( isOpen ) {
			
			timer += Time.deltaTime;
			// With blindDelta 0.5, timer 0.25 is halfway to toColor and 0.75 is halfway back, so
			// one pulse lasts 2 × blindDelta.
			if ( timer < blindDelta ) {
				currColor = Color.Lerp (oriColor, toColor, timer / blindDelta);
			} else if ( timer < blindDelta * 2 ) {
				currColor = Color.Lerp (toColor, oriColor, (timer - blindDelta) / blindDelta);
			} else if ( timer > blindDelta * 2 ) {
				timer = 0;
				currColor = Color.Lerp (oriColor, toColor, timer);
			}
			failAreaMat.SetColor ("_TopColor", currColor);
		}
	}
}

/*
 * Drives the background and cylinder material colors from game messages. Each passed platform sets
 * a target color that deepens with the current streak. While isChange is set, Update eases both
 * materials toward that target, and a collider hit clears isChange so the colors stay where they
 * reached. In story mode it also fades in two overlay effects at one third and two thirds of level
 * progress, and the start-game message resets those stages.
 */
using UnityEngine;
using System.Collections;

public class SceneColorController : MonoBehaviour {

	Material basketballBgMat;
	Material bgMat;

	Color basketballBgOriColor;
	Color basketballBgGrowColor;

	Material basketballCylinderMat;
	Color basketballCylinderOriColor;
	Color basketballCylinderGrowColor;

	public Material pianoBgMat;
	public Material pianoCylinderMat;
	
	public Color pianoBgOriColor;
	public Color pianoGrowColor;
	
	public Color pianoCylinderOriColor;
	public Color pianoCylinderGrowColor;

	public bool isUseManyColor;
	public int maxCount = 6;
	public Color[] pianoBgGrowColorArr;
	public Color[] pianoCylinderGrowColorArr;

	void Awake()
	{
		// basketballBgMat and pianoBgMat now refer to the same Material, and likewise for the
		// cylinder, so every later color write changes the inspector-assigned material itself.
		basketballBgMat = pianoBgMat;
		basketballBgMat.renderQueue = 2000;

		basketballBgOriColor = pianoBgOriColor;
		basketballBgGrowColor = pianoGrowColor;

		basketballCylinderMat = pianoCylinderMat;
		basketballCylinderOriColor = pianoCylinderOriColor;
		basketballCylinderGrowColor = pianoCylinderGrowColor;

		Messenger.AddListener<int> ("Messenger_PassPlatform", Pass);
		Messenger.AddListener ("Messenger_BallHitCollider", HitCollier);

		basketballBgMat.SetColor ("_MainColor", basketballBgOriColor);

        if(!isCylinderNormalMat)
		    basketballCylinderMat.SetColor ("_RimColor", basketballCylinderOriColor);

		Messenger.AddListener ("Messenger_StartGame", StartGame);

		if (isUseManyColor) {
			// With many colors, the streak index is capped by the background array's length. The
			// cylinder array must be at least as long, or the indexing in Pass goes out of range.
			maxCount = pianoBgGrowColorArr.Length;
		}
	}

	public void SetNewBgColor(Color oriColor)
	{
		basketballBgOriColor = oriColor;
		pianoBgOriColor = oriColor;
		bgOriColor = oriColor;
	}

	public void SetNewCylinderColor(Color oriColor)
	{
		basketballCylinderOriColor = oriColor;
	}
	
	void Start () {

        // On one specific phone model the cylinder shader is switched to Diffuse, and the flag
        // then skips every later _RimColor write.
        if (Platform.GetPhoneModel() == "SM-T210")
        {
            pianoCylinderMat.shader = Shader.Find("Diffuse");
            isCylinderNormalMat = true;
        }
	}
	bool isChange;
	Color targetBasketballBgMatColor;
	Color targetBasketballCylinderMatColor;

    bool isCylinderNormalMat;
	void Update () {
		if (isChange) {
			// The lerp factor is crossSpeed * deltaTime = 20 * dt, so at 60 fps about a third
			// (20/60) of the remaining distance is covered each frame. At 20 fps or less t reaches
			// 1 and the target is applied at once, because Color.Lerp clamps t.
			basketballBgMat.SetColor ("_MainColor", Color.Lerp(basketballBgMat.GetColor("_MainColor"), targetBasketballBgMatColor, crossSpeed * Time.deltaTime));
			if (bgMat)
				bgMat.SetColor ("_MainColor", Color.Lerp(bgMat.GetColor("_MainColor"), targetBasketballBgMatColor, crossSpeed * Time.deltaTime));
            if(!isCylinderNormalMat)
			   basketballCylinderMat.SetColor ("_RimColor", Color.Lerp(basketballCylinderMat.GetColor("_RimColor"), targetBasketballCylinderMatColor, crossSpeed * Time.deltaTime));
		}

		if (Input.GetKeyUp (KeyCode.Q)) {
			Debug.Log(basketballBgMat.renderQueue);
		}
	}


	//背景色加深逻辑
	void Pass(int continuousCount)
	{
		if (!ABTest.IsBgCylinderChangeColor ()) {
			return;
		}

		// Stages only move forward: stage 1 goes to 2 past one third of progress, and stage 2 goes
		// to 3 past two thirds. Stage 3 skips this block, and one pass advances at most one stage.
		if (GameController.CurrGameType.Equals (GameType.Story) && currProcess != 3) {
			if(currProcess == 1 && PlatformManager.Instance.GetProcess > 0.333f)
			{
				ChangeToSecondEffect();
			}
			else if(currProcess == 2 && PlatformManager.Instance.GetProcess > 0.666f)
			{
				ChangeToThirdEffect();
			}
		}

		// StopCoroutine with a name only stops a BeOri that was started by that name.
		StopCoroutine ("BeOri");

		isChange = true;

		// The streak is clamped to the last color slot: with maxCount 6, a streak of 9 uses index
		// 5.
		int targetIndex = Mathf.Min (continuousCount, maxCount - 1);

		if (isUseManyColor) {
			targetBasketballBgMatColor = pianoBgGrowColorArr[targetIndex];
			targetBasketballCylinderMatColor = pianoCylinderGrowColorArr[targetIndex];
		} else {
			// Without the arrays, the mix reaches the grow color after six steps. A streak of 0
			// gives 1/6, 2 gives 3/6 (halfway), and 5 or more gives the full grow color.
			targetBasketballBgMatColor = Color.Lerp (basketballBgOriColor, basketballBgGrowColor, Mathf.Min ((continuousCount + 1) / 6f, 1f));
			targetBasketballCylinderMatColor = Color.Lerp (basketballCylinderOriColor, basketballCylinderGrowColor, Mathf.Min ((continuousCount + 1) / 6f, 1f));
		}
	}

	void HitCollier()
	{
        if (!ABTest.IsBgCylinderChangeColor())
        {
			return;
		}

		// Clearing isChange stops Update's easing and leaves the colors wherever they had reached.
		if (isChange) {
			isChange = false;
		}
	}

	IEnumerator BeOri()
	{
		// Eases back toward the original colors for half a second with factor 3 * deltaTime. At 60
		// fps that is 0.05 per frame over about 30 frames, which covers roughly 79% of the gap,
		// not all of it.
		float timer = 0.5f;
		while (timer > 0f) {
			timer -= Time.deltaTime;
			basketballBgMat.SetColor ("_MainColor", Color.Lerp(basketballBgMat.GetColor("_MainColor"), basketballBgOriColor, 3 * Time.deltaTime));
            if (!isCylinderNormalMat)
			    basketballCylinderMat.SetColor ("_RimColor", Color.Lerp(basketballCylinderMat.GetColor("_RimColor"), basketballCylinderOriColor, 3 * Time.deltaTime));
			yield return null;
		}
	}

	/**蒙在背景上第二种过渡特效*/
	public GameObject effect02;
	public Renderer effect02BgRenderer;
	public Color bgOriColor;
	public Color bgRedColor;

	void StartGame()
	{
		StopCoroutine ("TransitSecond");
		StopCoroutine ("TransitThird");
		NGUITools.SetActive(effect02, false);
		NGUITools.SetActive(effect03, false);
		currProcess = 1;
		// Alpha 0 keeps the second overlay invisible until TransitSecond fades it in.
		bgOriColor.a = 0;
		basketballBgOriColor = pianoBgOriColor;
	}

	void ChangeToSecondEffect()
	{
		NGUITools.SetActive (effect02, true);
		StartCoroutine ("TransitSecond");
		currProcess = 2;
	}

	IEnumerator TransitSecond()
	{
		float timer = 0f;
		while (timer <= 1f) {
			timer += Time.deltaTime;

			// Alpha follows elapsed time, rising from near 0 to 1 over about one second.
			bgOriColor.a = timer / 1f;
			effect02BgRenderer.material.SetColor ("_MainColor", bgOriColor);

			yield return null;
		}
	}

	/**蒙在背景上第三种过渡特效*/
	public GameObject effect03;
	int currProcess;

	void ChangeToThirdEffect()
	{
		StopCoroutine("TransitSecond");
		NGUITools.SetActive (effect03, true);
		StartCoroutine ("TransitThird");
		currProcess = 3;

		// From stage 3 on, Pass lerps from red instead of the original color, until StartGame
		// restores pianoBgOriColor.
		basketballBgOriColor = bgRedColor;
	}

	IEnumerator TransitThird()
	{
		float timer = 0f;
		while (timer <= 1f) {
			timer += Time.deltaTime;

			// Over about a second, blends the overlay from the faded-in color to red on the same
			// renderer the second effect used.
			Color targetColor = Color.Lerp (bgOriColor, bgRedColor, timer / 1f);
			effect02BgRenderer.material.SetColor ("_MainColor", targetColor);

			yield return null;
		}
	}


	float crossSpeed = 20f;



}

/*
 * Drives the score display: ShowScore writes the current score and ShowBestScore(int) writes
 * "Best:" plus the best value. The parameterless ShowBestScore and ShowGameScore show or hide the
 * best-score badge and clear preStr. The remaining public methods have empty bodies.
 */
using UnityEngine;

public class ScoreCon : MonoBehaviour
{
	private Vector3[] firstPos = new Vector3[] {
		Vector3.right * 5f, //1
		Vector3.left * 7.5f, //2
		Vector3.left * 20f, //3
		Vector3.left * 32.5f, //4
		Vector3.left * 45f, //5
		Vector3.left * 57.5f, //6
		Vector3.left * 70f  //7
	};
	public string[] spriteNameArr;
	public UISprite[] numSprite;
	public UILabel scoreLabel;
	public TweenScale scoreTweenSca;
	public TweenPosition scoreTweenPos;
	public GameObject bestScoreEffect;
	public UISprite scoreBg;
	private ParticleSystem ps;
	public ParticleSystem ps1;
	public ParticleSystem ps2;
	public ParticleSystem ps3;

	public GameObject bestUISprite;
	public UILabel bestLabel;

	private string preStr = string.Empty;
	/// <summary>
	/// Sets only the label text; the overload without a parameter shows the badge.
	/// </summary>
	public void ShowBestScore (int bestScore)
	{
		bestLabel.text = "Best:" + bestScore;
	}

	public void ShowScore (int score)
	{
		// Adding string.Empty turns the int into its decimal text, for example 120 becomes "120".
		scoreLabel.text = score + string.Empty;
	}

	public void PlayAddScoreEffect ()
	{
	}

	public void StopPlay ()
	{

	}

	public void ShowBestScore ()
	{
		preStr = string.Empty;
		NGUITools.SetActive (bestUISprite, true);
	}

	public void ShowGameScore ()
	{
		preStr = string.Empty;
		NGUITools.SetActive (bestUISprite, false);
	}

	public void HideBestScoreTip ()
	{
	}

	public void TempHideBestScoreTip ()
	{
	}

	public void ShowBestScoreTip ()
	{
	}
}

using UnityEngine;

/// <summary>
/// Saved progress: the story level, best scores, the selected ball and each skin's unlock progress.
/// </summary>
public static class PlayerPrefsManger
{
	public const int DefaultBallID = 1;	// the free skin

	public static int CURRLEVEL
	{
		get { return PlayerPrefs.GetInt ("PlayerPrefs_CurrLevel", 1); }
		set { PlayerPrefs.SetInt ("PlayerPrefs_CurrLevel", value); }
	}

	public static int BESTSCORE_STORY
	{
		get { return PlayerPrefs.GetInt ("PlayerPrefs_BestScore_Story", 0); }
	}

	public static int BESTSCORE_Endless
	{
		get { return PlayerPrefs.GetInt ("PlayerPrefs_BestScore_Endless", 0); }
	}

	public static void SetBestScore_story (int score)
	{
		if (score > BESTSCORE_STORY)
			PlayerPrefs.SetInt ("PlayerPrefs_BestScore_Story", score);
	}

	public static void SetBestScore_Endless (int score)
	{
		if (score > BESTSCORE_Endless)
			PlayerPrefs.SetInt ("PlayerPrefs_BestScore_Endless", score);
	}

	public static int GetBallID
	{
		get { return PlayerPrefs.GetInt ("PlayerPrefs_BallID", DefaultBallID); }
	}

	public static void SetBallID (int id)
	{
		PlayerPrefs.SetInt ("PlayerPrefs_BallID", id);
	}

	/// <summary>
	/// Progress towards the skin's first condition (levels passed, best scores, login days) out of its value.
	/// </summary>
	public static BallData GetBallData (int id)
	{
		BallSkin ballSkin = DataManager.GetBallSkinByID (id);
		int current = 0;
		switch (ballSkin.GetConditions () [0]) {
		case BallSkin.Enum_Condition.PassLevel:
			current = CURRLEVEL - 1;
			break;
		case BallSkin.Enum_Condition.BestScore_Story:
			current = BESTSCORE_STORY;
			break;
		case BallSkin.Enum_Condition.LoginDay:
			current = PlayerPrefs.GetInt ("PlayerPrefs_LoginDays", 0);
			break;
		case BallSkin.Enum_Condition.BestScore_Endless:
			current = BESTSCORE_Endless;
			break;
		}
		BallData data = new BallData ();
		data.isCompleted = id == DefaultBallID || current >= ballSkin.value;
		data.process = Mathf.Min (current, ballSkin.value);
		return data;
	}
}

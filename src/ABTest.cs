using UnityEngine;

/// <summary>
/// A/B group and feature switches. The group is drawn once and kept; each switch reads its own
/// PlayerPrefs key "PlayerPrefs_AB_<Name>" (1 on, 0 off), defaulting to the main game.
/// </summary>
public static class ABTest
{
	public static string GetCurrABTypeStr ()
	{
		string type = PlayerPrefs.GetString ("PlayerPrefs_ABType", "");
		if (type == "") {
			type = Random.Range (0, 2) == 0 ? "A" : "B";
			PlayerPrefs.SetString ("PlayerPrefs_ABType", type);
		}
		return type;
	}

	// Group B plays the second story table (StageStory_fbg).
	public static bool IsReadNewStoryData () { return GetCurrABTypeStr () != "A"; }

	public static bool IsArtTestScene () { return Get ("ArtTestScene", false); }
	public static bool IsBgCylinderChangeColor () { return Get ("BgCylinderChangeColor", true); }
	public static bool IsBornSpeedUpProp () { return Get ("BornSpeedUpProp", false); }
	public static bool IsEndlessEnable () { return Get ("EndlessEnable", true); }
	public static bool IsFixedLevel () { return Get ("FixedLevel", false); }
	public static bool IsNewDeadEffect () { return Get ("NewDeadEffect", false); }
	public static bool IsNewPathPlatform () { return Get ("NewPathPlatform", false); }
	public static bool IsPlatformChangeColor () { return Get ("PlatformChangeColor", true); }
	public static bool IsShowComboUI () { return Get ("ShowComboUI", true); }
	public static bool IsTapToRestart () { return Get ("TapToRestart", true); }
	public static bool IsUseNewStoryLogic () { return Get ("UseNewStoryLogic", false); }

	static bool Get (string name, bool defaultOn)
	{
		return PlayerPrefs.GetInt ("PlayerPrefs_AB_" + name, defaultOn ? 1 : 0) != 0;
	}
}

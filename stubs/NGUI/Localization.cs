// Stands in for NGUI: Localization, the languages named by the header row (KEY,English,...) of the `Localization` CSV in Resources; the choice is kept in PlayerPrefs "Language".
using System;
using UnityEngine;

public static class Localization
{
	static string[] mLanguages;
	static string mLanguage;

	/// <summary>The languages of the Localization table, or null when there is none.</summary>
	public static string[] knownLanguages
	{
		get
		{
			if (mLanguages == null)
			{
				TextAsset asset = Resources.Load("Localization") as TextAsset;
				if (asset != null)
				{
					string[] header = asset.text.Split('\n')[0].TrimEnd('\r').Split(',');
					mLanguages = new string[header.Length - 1];
					for (int i = 1; i < header.Length; ++i) mLanguages[i - 1] = header[i].Trim();
				}
			}
			return mLanguages;
		}
	}

	public static string language
	{
		get
		{
			if (string.IsNullOrEmpty(mLanguage))
			{
				mLanguage = PlayerPrefs.GetString("Language", "English");
				string[] langs = knownLanguages;
				if (langs != null && langs.Length > 0 && Array.IndexOf(langs, mLanguage) < 0) mLanguage = langs[0];
			}
			return mLanguage;
		}
		set
		{
			mLanguage = value;
			string[] langs = knownLanguages;
			if (langs != null && Array.IndexOf(langs, value) >= 0) PlayerPrefs.SetString("Language", value);
		}
	}
}

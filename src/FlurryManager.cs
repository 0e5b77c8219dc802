/*
 * Turns game events into analytics calls. Each RecordFlurry overload picks an event-group name for
 * its enum and passes that group, the enum member's name and a value to
 * Platform.FlurryLogEventMap. When the static isNew flag is set, the Level, Endless, UI and Num
 * overloads first send a second event through the matching RecordNewFlurry. That event goes under
 * a group or name that carries the current A/B test type, or a "New" suffix, or both.
 */
using UnityEngine;

public class FlurryManager : MonoBehaviour {
	public enum Event_Level {
		Level_Start,
		Level_FirstWin,
		Level_FirstPlay,
		Level_Win,
		Level_Fail,
		Level_FirstRestart,
		Level_Restart,
		Level_FirstContinue,
		Level_Continue,
	}

	public enum Event_Ads {
		Ads_Interstitial,
		Ads_Reward,
		Ads_Banner,
	}
	
	public enum Event_Endless {
		Endless_FirstRestart,
		Endless_Restart,
		Endless_FirstContinue,
		Endless_Continue,
	}
	
	public enum Event_UI {
		Button_Clicks,
		Button_SelectBall,
	}

	public enum Event_Num {
		login_successful_A,
		login_successful_B,
		login_successful,
	}

	 public enum Event_VideoAds {
		finish,
		skip,
		
	}
	public enum Event_Continue
    {
        AGameContinueTimes,
        Times_AfterShow,
		
	}

	public enum Event_Measure_ADS
	{
		Reward,
		Interstial,
		Banner,
	}

	public enum Event_PhoneQuality
	{
		GoodPhone,
		MiddlePhone,
		BadPhone,
	}

	static bool isCheck;
	static bool isNew = false;//判断老用户还是新用户

	public static void RecordFlurry (Event_Level event_Level, string value)
	{
		if (isNew) {
			RecordNewFlurry(event_Level, value);
		}

		string bigLevel = "Level";
		// The value must parse as an integer, since int.Parse throws otherwise. For example "73"
		// gives group "Level(51-100)", while "12", "0" or a negative number all go to
		// "Level(1-50)".
		bigLevel += int.Parse(value) <= 50 ? "(1-50)" : "(51-100)";
		Platform.FlurryLogEventMap (bigLevel, event_Level.ToString(), value);
	}

    public static void RecordFlurry(Event_Ads event_Ads, string value)
    {
    }

	public static void RecordFlurry (Event_Endless event_Endless, string value)
	{
		if (isNew) {
			RecordNewFlurry(event_Endless, value);
		}

		string bigEndless = "Endless_";
		// The group name ends with whatever A/B type string ABTest returns, so each test group
		// gets its own Endless group.
		bigEndless += ABTest.GetCurrABTypeStr ();
		Platform.FlurryLogEventMap (bigEndless, event_Endless.ToString (), value);
	}

	public static void RecordFlurry (Event_UI event_UI, string value)
	{
		if (isNew) {
			RecordNewFlurry(event_UI, value);
		}

		string bigUI = "UI";
		Platform.FlurryLogEventMap (bigUI, event_UI.ToString(), value);
	}

	public static void RecordFlurry (Event_Num event_Num, string value)
	{
		if (isNew) {
			RecordNewFlurry(event_Num, value);
		}

		Platform.FlurryLogEventMap ("Num", Event_Num.login_successful.ToString (), value);
	}
	
	public static void RecordFlurry (Event_VideoAds event_VideoAds, string value)
	{
    }

    public static void RecordFlurry(Event_Continue event_Continue, string value)
    {
    }
	/// <summary>
	/// Measure and phone-quality events take no value and always send the fixed value "times", so
	/// each call counts one occurrence.
	/// </summary>
	public static void RecordFlurry (Event_Measure_ADS event_Measure_ADS)
	{
		Platform.FlurryLogEventMap ("Ads", event_Measure_ADS.ToString (), "times");
	}

	public static void RecordFlurry (Event_PhoneQuality event_PhoneQuality)
	{
		Platform.FlurryLogEventMap ("PhoneQuality", event_PhoneQuality.ToString (), "times");
	}

	public static void CheckOldOrNew (string key)
	{
	}

	static void RecordNewFlurry (Event_Level event_Level, string value)
	{
		string bigLevel = "Level_";
		// New-user level events are grouped by A/B type instead of by level range, giving "Level_"
		// + type + "New".
		bigLevel = bigLevel + ABTest.GetCurrABTypeStr() + "New";
		Platform.FlurryLogEventMap (bigLevel, event_Level.ToString(), value);
	}

	static void RecordNewFlurry (Event_Ads event_Ads, string value)
	{
		string bigAds = "Ads_";
		bigAds = bigAds + ABTest.GetCurrABTypeStr () + "New";
		Platform.FlurryLogEventMap (bigAds, event_Ads.ToString (), value);
	}

	static void RecordNewFlurry (Event_Endless event_Endless, string value)
	{
		string bigEndless = "Endless_";
		bigEndless = bigEndless + ABTest.GetCurrABTypeStr() + "New";
		Platform.FlurryLogEventMap (bigEndless, event_Endless.ToString(), value);
	}
	
	static void RecordNewFlurry (Event_UI event_UI, string value)
	{
		string bigUI = "UI_";
		bigUI = bigUI + ABTest.GetCurrABTypeStr() + "New";
		Platform.FlurryLogEventMap (bigUI, event_UI.ToString(), value);
	}

	static void RecordNewFlurry (Event_Num event_Num, string value)
	{
		// Num keeps its group for new users and marks them on the event name instead, e.g.
		// "login_successful_A" becomes "login_successful_ANew".
		Platform.FlurryLogEventMap ("Num", event_Num.ToString() + "New", value);
	}	
	
	static void RecordNewFlurry (Event_VideoAds event_VideoAds, string value)
	{
		Platform.FlurryLogEventMap ("VideoAds", event_VideoAds.ToString() + "New", value);
	}
}

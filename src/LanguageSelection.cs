/*
 * Fills an NGUI popup list with the known localization languages and sets the active language
 * whenever the player picks an entry.
 */
using UnityEngine;

/// <summary>
/// Very simple script that allows you to select a language. Please use Localization.language instead.
/// </summary>

[AddComponentMenu("NGUI/Interaction/Language Selection")]
[RequireComponent(typeof(UIPopupList))]
public class LanguageSelection : MonoBehaviour
{
	UIPopupList mList;

	void Awake()
	{
		mList = GetComponent<UIPopupList>();
		Refresh();
	}

	void Start()
	{
		EventDelegate.Add(mList.onChange, delegate ()
		{
			// UIPopupList.current is the list raising onChange, so its value is the picked
			// language.
			Localization.language = UIPopupList.current.value;
		});
	}

	public void Refresh()
	{
		if (mList != null && Localization.knownLanguages != null)
		{
			mList.Clear();
			for (int i = 0, imax = Localization.knownLanguages.Length; i < imax; ++i)
				mList.items.Add(Localization.knownLanguages[i]);

			mList.value = Localization.language;
		}
	}
}

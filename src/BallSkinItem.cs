/*
 * Drives one row of the ball-skin picker. Init reads the skin definition and saved progress for
 * one id, then sets the row to one of three looks: equipped, owned, or not yet owned. That look
 * covers the background, icon fade, progress slider, labels, collider and equip icon. Clicking an
 * owned, unequipped row broadcasts "Messenger_ChangeSelectBall" and saves the id; BallUI answers
 * by calling UnSelectItem on the old row and SelectItem on the new one. ValueChange switches the
 * row to owned once its progress completes.
 */
using UnityEngine;

public class BallSkinItem : MonoBehaviour
{
	private Color introLabelTypeUnSelectColor = new Color (101.0f / 255.0f, 132.0f / 255.0f, 184.0f / 255.0f, 1);
	private Color introLabelTypeSelectColor = new Color (134.0f / 255.0f, 234.0f / 255.0f, 1, 1);

	public UISprite mBg;
	public UISprite itemSprite;
	public UISlider processSlider;
	public UILabel introLabel_Type;
	public UILabel introLabel_Condition;
	public GameObject equipIcon;
	public TweenPosition tp;
	public UISprite itemBg;
	public UISprite introBg;

	private string itemBgUnSelectName = "diZuoi02";
	private string itemBgSelectName = "diZuoi01";

	private string mBgSelectName = "xuanQiu_bg_02";
	private string mBgUnselectName = "xuanQiu_bg_01";
	private string mBgUnGetName = "xuanQiu_bg_03";

	private Color itemSpriteGetColor = new Color (24.0f / 255.0f, 25.0f / 255.0f, 46.0f / 255.0f);

	/// <summary>
	/// Indexed by the skin's first condition value minus one, so condition values 1 to 4 map to
	/// entries 0 to 3.
	/// </summary>
	private Color[] conditionColor = new Color[] {
		new Color(254.0f / 255.0f, 236.0f / 255.0f, 116.0f / 255.0f, 1),
		new Color(1, 1, 1, 1),
		new Color(116.0f / 255.0f, 230.0f / 255.0f, 254.0f / 255.0f, 1),
		new Color(0, 165.0f / 255.0f, 237.0f / 255.0f, 1)
	};

	/// <summary>
	/// Separator for the skin description, which holds the type text and condition text joined by
	/// '|'.
	/// </summary>
	private char[] sep = new char[] {
		'|'
	};

	private bool isGet = false;
	private int id;
	private bool isSelect;

	public bool IsGet {
		get {
			return isGet;
		}
	}

	private string introBgSelectName = "xuanQiu_btn_02";
	private string introBgUnSelectName = "xuanQiu_btn_01";

	public void Init (int ballID)
	{
		BallSkin ballSkin = DataManager.GetBallSkinByID (ballID);
		BallData data = PlayerPrefsManger.GetBallData (ballID);
		int ballSkinID = PlayerPrefsManger.GetBallID;
		id = ballID;
		isGet = data.isCompleted;
		// Being equipped takes priority over ownership; an unequipped row shows the owned or the
		// not-owned background.
		mBg.spriteName = (id == ballSkinID) ? mBgSelectName : (isGet ? mBgUnselectName : mBgUnGetName);
		// The equipped row starts with its tween already at the end position, so no animation
		// plays on opening.
		if ( id == ballSkinID ) {
			tp.transform.localPosition = tp.to;
		}
		itemSprite.spriteName = ballSkin.icon;
		MathUtilt.MakeSpritePrefect (itemSprite, 70);
		itemSprite.alpha = isGet ? 1f : 0.85f;
		NGUITools.SetActive (processSlider.gameObject, !isGet);
		if ( !isGet )
			processSlider.value = (float)data.process / (float)ballSkin.value;
		// The description needs at least one '|', or split[1] throws IndexOutOfRangeException.
		string[] split = ballSkin.desc.Split (sep);
		introLabel_Type.text = split [0];
		introLabel_Type.color = conditionColor [(int)ballSkin.GetConditions () [0] - 1];
		introLabel_Condition.text = split [1];
		introLabel_Condition.color = conditionColor [(int)ballSkin.GetConditions () [0] - 1];
		// Rows that are not owned get no collider, so they receive no clicks.
		GetComponent<Collider> ().enabled = isGet;
		isSelect = (ballSkinID == id);
		NGUITools.SetActive (equipIcon, isSelect);
		introBg.spriteName = isSelect ? introBgSelectName : introBgUnSelectName;

		itemSprite.transform.localPosition = tp.from;
	}

	public void OnClick ()
	{
		if ( isGet ) {
			// The broadcast comes before SetBallID, so BallUI.SelectBall still reads the previous
			// id from GetBallID and can unselect that row.
			if ( !isSelect ) {
				SoundController.Instance.PlayEffect (SoundsType.Button);
				Messenger.Broadcast<int> ("Messenger_ChangeSelectBall", id);
				PlayerPrefsManger.SetBallID (id);
			}
		} else {
		}
	}

	public void ValueChange (int ballID, BallData ballData)
	{
		// Ignores events for other ids and events whose data is not yet complete.
		if ( id == ballID && ballData.isCompleted ) {
			GetItem ();
		}
	}

	public void Hide ()
	{
	}

	/// <summary>
	/// Gives the row the owned but unselected look; selection and the equip icon stay as they were.
	/// </summary>
	void GetItem ()
	{
		isGet = true;
		mBg.spriteName = mBgUnselectName;
		introBg.spriteName = introBgUnSelectName;
		NGUITools.SetActive (processSlider.gameObject, false);
		itemSprite.alpha = 1f;
		GetComponent<Collider> ().enabled = true;
	}

	public void SelectItem ()
	{
		isSelect = true;
		mBg.spriteName = mBgSelectName;
		introBg.spriteName = introBgSelectName;
		NGUITools.SetActive (equipIcon, true);
		// Disabling, rewinding and re-enabling the tween makes it replay from the start even if it
		// is still running.
		tp.enabled = false;
		tp.ResetToBeginning ();
		tp.enabled = true;
		tp.Play ();
		FlurryManager.RecordFlurry (FlurryManager.Event_UI.Button_SelectBall, id.ToString ());
	}

	public void UnSelectItem ()
	{
		isSelect = false;
		mBg.spriteName = mBgUnselectName;
		introBg.spriteName = introBgUnSelectName;
		NGUITools.SetActive (equipIcon, false);
		// Rewinds the tween and leaves it disabled, so the row rests at the tween's start.
		tp.enabled = false;
		tp.ResetToBeginning ();
	}
}

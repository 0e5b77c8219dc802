/*
 * Shows one skin's icon, description and "progress/target" text for the id sent with
 * "Messenger_InitBallState". After InitUI it also follows "Messenger_BallSkinDataChange" to keep
 * the progress text current. ClickOKBtn drops that listener and broadcasts "Messenger_HideQueue".
 */
using UnityEngine;
using UIFrame;

public class BallStateUI : BaseUI
{
	private int currID;
	public UISprite ballUISprite;
	public UILabel desc;
	public UILabel process;

	public override void Init ()
	{
		base.Init ();
		// The init listener lives from Init until Hide.
		Messenger.AddListener<int> ("Messenger_InitBallState", new Callback<int> (InitUI));
	}

	public override void Hide ()
	{
		base.Hide ();
		Messenger.RemoveListener<int> ("Messenger_InitBallState", new Callback<int> (InitUI));
	}

	public void InitUI (int id)
	{
		currID = id;
		BallSkin ballSkin = DataManager.GetBallSkinByID (id);
		BallData data = PlayerPrefsManger.GetBallData (id);
		ballUISprite.spriteName = ballSkin.icon;
		desc.text = ballSkin.desc;
		process.text = data.process + "/" + ballSkin.value;
		Messenger.AddListener<int, BallData> ("Messenger_BallSkinDataChange", new Callback<int, BallData> (ValueChange));
	}

	void ValueChange (int id, BallData ballData)
	{
		// Updates only for the skin currently on screen; for example, a change to id 4 is ignored
		// while id 2 is shown.
		if ( currID != id )
			return;
		process.text = ballData.process + "/" + DataManager.GetBallSkinByID (id).value;
	}

	public void ClickOKBtn ()
	{
		SoundController.Instance.PlayEffect (SoundsType.Button);
		Messenger.RemoveListener<int, BallData> ("Messenger_BallSkinDataChange", new Callback<int, BallData> (ValueChange));
		Messenger.Broadcast ("Messenger_HideQueue");
	}
}

/*
 * Runs the skin-selection window. Init spawns one pooled BallSkinItem under the grid for each
 * entry in DataManager's skin table, keyed by skin id, counts owned skins and shows "owned/total".
 * While open it listens for selection changes to move the highlight and for progress changes to
 * unlock rows. Hide removes both listeners, returns every row to "Pool_UI" and clears the
 * dictionary, so the next Init rebuilds all rows.
 */
using UnityEngine;
using UIFrame;
using System.Collections.Generic;

public class BallUI : BaseUI
{
	public UIGrid uiGrid;
	public UIScrollView uiScrollView;
	/// <summary>
	/// Number of owned rows; reset in Init before spawning.
	/// </summary>
	private int currBallCount = 0;

	public UILabel process;

	private Dictionary<int, BallSkinItem> ballSkinItemsDic = new Dictionary<int, BallSkinItem> ();

	public override void Init ()
	{
		base.Init ();
		currBallCount = 0;
		SpawnItems ();
		Messenger.AddListener<int> ("Messenger_ChangeSelectBall", new Callback<int> (SelectBall));
		Messenger.AddListener<int, BallData> ("Messenger_BallSkinDataChange", new Callback<int, BallData> (ValueChange));
		uiScrollView.ResetPosition ();
		AdsController.Instance.ShowBanner ();
	}

	public override void Hide ()
	{
		base.Hide ();
		Messenger.RemoveListener<int> ("Messenger_ChangeSelectBall", new Callback<int> (SelectBall));
		Messenger.RemoveListener<int, BallData> ("Messenger_BallSkinDataChange", new Callback<int, BallData> (ValueChange));
		DespawnItems ();
		ballSkinItemsDic.Clear ();
		AdsController.Instance.HideBanner ();
	}

	public override void Freeze ()
	{
	}

	void SpawnItems ()
	{
		Dictionary<int, BallSkin>.Enumerator enumerator = DataManager.GetBallSkinDataDict ().GetEnumerator ();
		while ( enumerator.MoveNext () ) {
			int key = enumerator.Current.Key;
			// Skips ids that already have a row.
			if ( !ballSkinItemsDic.ContainsKey (key) ) {
				Transform ballSkinItem = PoolController.Instance.SpawnItem ("PoolManager/UI/BallSkinsItem", "Pool_UI");
				ballSkinItem.SetParent (uiGrid.transform);
				// Pooled instances can come back with an old transform, so the local position,
				// rotation and scale are reset after parenting.
				ballSkinItem.localPosition = Vector3.zero;
				ballSkinItem.localRotation = Quaternion.identity;
				ballSkinItem.localScale = Vector3.one;
				BallSkinItem ballSkinItemComponent = ballSkinItem.GetComponent<BallSkinItem> ();
				ballSkinItemComponent.Init (key);
				ballSkinItemsDic.Add (key, ballSkinItemComponent);
				if ( ballSkinItemComponent.IsGet ) {
					currBallCount++;
				}
			}
		}
		enumerator.Dispose ();
		uiGrid.Reposition ();
		// Turning the scroll view's object off and on runs its disable and enable handlers before
		// the position reset.
		uiScrollView.gameObject.SetActive (false);
		uiScrollView.gameObject.SetActive (true);
		uiScrollView.ResetPosition ();
		UpdateProcessLabel ();
	}

	void DespawnItems ()
	{
		Dictionary<int, BallSkinItem>.Enumerator enumerator = ballSkinItemsDic.GetEnumerator ();
		while ( enumerator.MoveNext () ) {
			enumerator.Current.Value.Hide ();
			PoolManager.Pools ["Pool_UI"].Despawn (enumerator.Current.Value.transform, true);
		}
		enumerator.Dispose ();
	}

	void ValueChange (int id, BallData ballData)
	{
		// Only rows not yet owned are passed on, so a repeated completion event cannot raise the
		// count twice.
		if ( ballSkinItemsDic.ContainsKey (id) && !ballSkinItemsDic [id].IsGet ) {
			ballSkinItemsDic [id].ValueChange (id, ballData);
			if ( ballSkinItemsDic [id].IsGet ) {
				currBallCount++;
				UpdateProcessLabel ();
			}
		}
	}

	public void ClickHideBtn ()
	{
		SoundController.Instance.PlayEffect (SoundsType.Button);
		// "Messenger_HideWindow" is sent from the fade callback, at the moment the black mask is
		// fully opaque.
		BlackMaskTransit.Instance.StartCor (HideWindow);
		AdsController.Instance.HideBanner ();
		FlurryManager.RecordFlurry (FlurryManager.Event_UI.Button_Clicks, "BallUIBack");
	}

	void HideWindow ()
	{
		Messenger.Broadcast ("Messenger_HideWindow");
	}

	void SelectBall (int id)
	{
		// Works only because BallSkinItem broadcasts before saving the new id, so this still
		// returns the old one; an id with no row throws KeyNotFoundException.
		int currID = PlayerPrefsManger.GetBallID;
		ballSkinItemsDic [currID].UnSelectItem ();
		ballSkinItemsDic [id].SelectItem ();
	}

	void UpdateProcessLabel ()
	{
		// NGUI colour markup tints only the count; for example, 5 of 12 renders "[fff3c3]5[-]/12".
		process.text = "[fff3c3]" + currBallCount + "[-]/" + ballSkinItemsDic.Count;
	}
}

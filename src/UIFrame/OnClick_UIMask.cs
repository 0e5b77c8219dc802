/*
 * NGUI calls OnClick when the mask is clicked, and this rebroadcasts it as Messenger_ClickUIMask.
 */
using UnityEngine;

namespace UIFrame
{
	/// <summary>
	/// ui遮罩点击事件
	/// </summary>
	public class OnClick_UIMask : MonoBehaviour
	{
		void OnClick()
		{
			Messenger.Broadcast ("Messenger_ClickUIMask");
		}


	}
}

/*
 * Singleton that sets the alpha of one background sprite, either to a given value or to the
 * default.
 */
using UnityEngine;

namespace UIFrame
{
	/// <summary>
	/// 紫红色背景UI
	/// </summary>
	public class BlackMask : MSingleton<BlackMask>
	{
		public UISprite uiSprite;

		void Awake()
		{
			base.Awake ();
		}

		public void ShowBlackMask(float alpha = 0.1764706f)
		{
			uiSprite.alpha = alpha;
		}

		public void HideBlackMask()
		{
			uiSprite.alpha = 0;
		}

	}
}

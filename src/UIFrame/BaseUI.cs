/*
 * Base for every screen UIManager manages: Init shows the object and its background mask, and Hide
 * turns both off. Freeze and UnFreeze only hide and reshow the mask while another screen sits on
 * top.
 */
using UnityEngine;

namespace UIFrame
{
	/// <summary>
	/// UI基类
	/// </summary>
	public class BaseUI : MonoBehaviour
	{
		// ui状态
		public UIState state;

		// isOpen属性，判断当前Open状态
		private bool isOpen;
		public bool IsOpen
		{
			get { return isOpen; }
		}

		// 黑色背景ui遮罩
		public GameObject bgMask;

		public virtual void Init()
		{
			NGUITools.SetActive(this.gameObject, true);

			isOpen = true;

			NGUITools.SetActive (bgMask, true);
			
			// Opacity masks are set to full alpha; other mask types keep whatever alpha they have.
			if (state.uiBgMaskType == UIBgMaskType.Opacity)
			{
				bgMask.GetComponent<UIWidget>().alpha = 1f;
			}
		}

		public virtual void Hide()
		{
			NGUITools.SetActive(this.gameObject, false);
			
			isOpen = false;
			
			NGUITools.SetActive (bgMask, false);
		}

		public virtual void Freeze()
		{
			NGUITools.SetActive (bgMask, false);
		}

		public virtual void UnFreeze()
		{
			NGUITools.SetActive (bgMask, true);
		}
	}
}

/*
 * Per-screen settings UIManager reads to pick the stacking rule and mask style.
 */
using UnityEngine;
using System;

/// <summary>
/// ui状态
/// </summary>
[Serializable]
public class UIState
{
	public UIForm uiForm;
	public UIBgMaskType uiBgMaskType;
	public UIType uiType = UIType.FullScreen;
}

/*
 * Gives state windows their hide step. It hides every shown window through the manager, keeping
 * fixed ones unless hideTopBar is set, then runs the callback, and may unregister and destroy
 * itself. Also declares the show settings and the navigation record types.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Doodle;

/// <summary>
/// 状态窗口的通用框架, 改变整个界面,都不失效, 注意 hideall
/// </summary>
public abstract class UINormalWindow : UIWindowBase
{
	public override void InternalHide (Action onFinsih = null)
	{
		OnPreHideWindow();

		// 隐藏所有显示的窗口
        Singleton<UIManagerBase>.Instance.HideAllShowingWindow(windowData.hideTopBar);

        // 隐藏后回调
		if (onFinsih != null)
        {
			onFinsih ();
        }

		if (windowData.destroyAfterHide)
		{
			Singleton<UIManagerBase>.Instance.RemoveWindow(Key(), this);
			OnDestroyWindow();
		}
	}

}

/// <summary>
/// ShowWindow copies showMode, adjustDepthWhenShow, data and windowType from a caller's instance
/// onto the window's own.
/// </summary>
public class WindowCoreData 
{
    public UIWindowShowMode showMode = UIWindowShowMode.HideOtherWindow;
    public bool adjustDepthWhenShow = true;
    public bool forceClearNavigation = false;

    public bool hideTopBar = false;
    public bool destroyAfterHide = false;

    public object data = null;

    public UIWindowType windowType;
    public UIWindowColliderMode colliderMode;
    public float colliderAlpha = 0.6f;
}

public class WindowNavigationData 
{
    public List<int> oldShowTargets;
    public int id;
}

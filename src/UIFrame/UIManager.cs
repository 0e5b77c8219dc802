/*
 * Decides which screens are visible, driven by game messages and the Escape key. Screens sit in
 * three layers: one full-screen UI, at most one window above it, and a stack of queued UIs above
 * both. Showing a layer closes everything above it, and only the topmost screen keeps its
 * background mask; screens beneath are frozen until the layer over them closes. Every request goes
 * through ShowUI, which maps a UIForm to its BaseUI and routes it by the UIType in its state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

namespace UIFrame
{
	/// <summary>
	/// UI管理器
	/// </summary>
	public class UIManager : MSingleton<UIManager>
	{
		// UI列表
		public GameObject gameUI;
		public GameObject ballUI;
		public GameObject failUI;
		public GameObject successUI;
		public GameObject ballStateUI;
		public GameObject rateUI;
		public GameObject closeUI;
		public GameObject transitionUI;
		public TransitionUI1 transitionUI1;
		
		// 全屏UI、窗口UI、队列UI的容器
		Stack<BaseUI> currStackUI = new Stack<BaseUI>();
		/// <summary>
		/// The stack top is the frontmost queued UI; the full-screen and window fields are null
		/// while that layer is empty.
		/// </summary>
		BaseUI currFullScreenUI;
		BaseUI currWindowUI;
		
		
		void Awake()
		{
			base.Awake();
			
			// 注册监听器
			Messenger.AddListener("Messenger_StartGame", StartGame);
			Messenger.AddListener("Messenger_Revive", Revive);
			Messenger.AddListener("Messenger_GameFail", Fail);
			Messenger.AddListener("Messenger_GameSuccess", Success);
			Messenger.AddListener("Messenger_OpenBallSkins", OpenBallSkins);
			Messenger.AddListener("Messenger_HideWindow", HideWindow);
			Messenger.AddListener("Messenger_OpenBallState", OpenBallState);
			Messenger.AddListener("Messenger_HideQueue", HideQueue);
			Messenger.AddListener("Messenger_OpenRateUI", OpenRateUI);
			Messenger.AddListener("Messenger_OpenTransitionUI", OpenTransitionUI);
		}
		
		void Update()
		{
			if (Input.GetKeyUp (KeyCode.Escape))
			{
				// Escape opens the quit screen unless the tip mask exists and is open.
				if(MSingleton<TipMask>.Instance == null || !MSingleton<TipMask>.Instance.GetIsOpen)
				{
					ShowUI (UIForm.QuitUI);
				}
			}
		}
		
		#region common_logic
		// 获取当前分数
		public int GetCurrScore()
		{
			return gameUI.GetComponent <GameUI>().CurrScore;
		}
		
		// 获取最高得分的玩家的分数
		int GetScore_of_winner(int[] scores)
		{
			return 0;
		}
		
		// 获取中奖数字
		int GetSuccessNum(int num01, int num02)
		{
			// 如果相同，胜利数字就为当前相同的数字
			// 如果不同，就计算两个数的最大公约数
			if (num01 == num02)
			{
				return num01;
			}
			else 
			{
				// 拿到两个数字较小的
				if (num01 < num02)
				{
					int temp = num02;
					num02 = num01;
					num01 = temp;
				}

				int temp01, temp02;
				temp01 = num01;
				temp02 = num02;

				int remainder = 0;
				while (num02 != 0)
				{
					remainder = num01 % num02; 
					num01 = num02;  
					num02 = remainder;
				}

				if (num01 == 1) {
					return temp01;
				}

				return temp02;

			}
		}
		#endregion
		
		#region event_handle
		void StartGame()
		{
			ShowUI (UIForm.GameUI);
		}
		
		void Revive()
		{
			
			// ReviveInit then runs on the current full-screen UI, which is GameUI after this call
			// as long as GameUI's state is FullScreen.
			ShowUI(UIForm.GameUI);
			
			// 复活时恢复一些状态
			(currFullScreenUI as GameUI).ReviveInit();
		}
		
		void Fail()
		{
			// The first death opens the tip mask and records it; later deaths go straight to the
			// dead screen, which OpenFailUI also opens.
			if (GameController.GetIsFirstDead ()) {
				GameController.SetFirstDead();
				MSingleton<TipMask>.Instance.OpenTipMask();
			} else {
				ShowUI (UIForm.DeadUI);
			}
		}

		public void OpenFailUI()
		{
			ShowUI (UIForm.DeadUI);
		}
		
		void Success()
		{
			ShowUI(UIForm.SuccessUI);
			
			// 过关标志
			gameUI.GetComponent <GameUI>().IsPassUI = true;
		}
		
		void OpenBallSkins()
		{
			ShowUI(UIForm.BallUI);
		}
		
		void OpenBallState()
		{
			ShowUI (UIForm.BallStateUI);
		}

		private void OpenRateUI()
		{
			ShowUI (UIForm.RateUI);
		}

		void OpenQuitUI()
		{
			ShowUI(UIForm.QuitUI);
		}

		void OpenTransitionUI()
		{
			transitionUI1.Init();
		}
		#endregion
		
		#region show/hide_ui
		void ShowUI(UIForm uiForm)
		{
			BaseUI tBaseUI = null;
			
			if (uiForm == UIForm.GameUI)
			{
				tBaseUI = gameUI.GetComponent <BaseUI> ();
			}
			else if (uiForm == UIForm.DeadUI)
			{
				tBaseUI = failUI.GetComponent <BaseUI> ();
			}
			else if (uiForm == UIForm.SuccessUI)
			{
				tBaseUI = successUI.GetComponent <BaseUI> ();
			}
			else if (uiForm == UIForm.BallUI)
			{
				tBaseUI = ballUI.GetComponent <BaseUI> () ;
			}
			else if (uiForm == UIForm.BallStateUI)
			{
				tBaseUI = ballStateUI.GetComponent <BaseUI> ();
			}
			else if (uiForm == UIForm.RateUI)
			{
				tBaseUI = rateUI.GetComponent <BaseUI> ();
			}
			else if (uiForm == UIForm.QuitUI)
			{
				tBaseUI = closeUI.GetComponent <BaseUI> ();
			}
			else if (uiForm == UIForm.TransitionUI)
			{
				tBaseUI = transitionUI.GetComponent <BaseUI>();
			}
			
			// Asking for a screen that is already current in its layer does nothing, so repeated
			// messages don't reinitialise it.
			if (tBaseUI.state.uiType == UIType.FullScreen && currFullScreenUI != tBaseUI)
			{
				ShowFullScreen(tBaseUI);
			}
			else if (tBaseUI.state.uiType == UIType.Window && currWindowUI != tBaseUI)
			{
				ShowWindow(tBaseUI);
			}
			else if (tBaseUI.state.uiType == UIType.Queue && !currStackUI.Contains(tBaseUI))
			{
				ShowQueue(tBaseUI);
			}
		}
		
		// ---全屏ui
		void ShowFullScreen(BaseUI baseUI)
		{
			// 隐藏队列、窗口、全屏
			HideAllQueue();
			// The queue and window are cleared first so that their Hide and UnFreeze calls still
			// reach the old full-screen UI before it is hidden and replaced.
			HideWindow();
			HideFullScreen();
			
			// 初始化自己
			baseUI.Init();
			
			// 将自己赋值给currFullScreenUI
			currFullScreenUI = baseUI;
		}
		// ---窗口ui
		void ShowWindow(BaseUI baseUI)
		{
			HideAllQueue();
			HideWindow();

			// 判断是否为顶级窗口
			if (currFullScreenUI != null)
			{
				// The window goes on top, so the full-screen's mask is hidden while the window's
				// own mask shows.
				currFullScreenUI.Freeze();
			}
			
			baseUI.Init();
			
			// 将自己赋值给currWindowUI
			currWindowUI = baseUI;
		}
		// ---队列ui
		void ShowQueue(BaseUI baseUI)
		{
			// A quit screen that is still playing its hide tween is not pushed again.
			if (baseUI.state.uiForm == UIForm.QuitUI)
			{
				if ((baseUI as QuitUI).IsPlayHideTween)
				{
					return;
				}
			}

			// 如果队列不为0，冻结最上层
			if (currStackUI.Count > 0)
			{
				// Only the screen directly below the new one is frozen; with a full-screen and a
				// window open, the window freezes here and the full-screen stays frozen from when
				// the window opened.
				currStackUI.Peek().Freeze();
			}
			// 如果队列为0，窗口不为null，就冻结窗口
			else if (currWindowUI != null)
			{
				currWindowUI.Freeze();
			}
			// 如果队列为null，窗口为null，就冻结全屏
			else if (currFullScreenUI != null)
			{
				currFullScreenUI.Freeze();
			}
			
			// 初始化自己
			baseUI.Init();
			
			// 压栈
			currStackUI.Push(baseUI);
		}
		#endregion
		
		#region hide_ui
		// 隐藏全屏
		void HideFullScreen()
		{
			if (currFullScreenUI != null)
			{
				currFullScreenUI.Hide();
				currFullScreenUI = null;
			}
		}
		
		// 隐藏窗体
		void HideWindow()
		{
			if (currWindowUI != null)
			{
				currWindowUI.Hide();
				currWindowUI = null;
				if (currFullScreenUI != null)
				{
					currFullScreenUI.UnFreeze();
				}
			}
		}
		
		// 隐藏队列
		void HideQueue()
		{
			if (currStackUI.Count > 0)
			{
				// After the pop, the next screen down gets its mask back: the new stack top, else
				// the window, else the full-screen.
				currStackUI.Pop().Hide();
				if (currStackUI.Count > 0)
				{
					currStackUI.Peek().UnFreeze();
				}
				// 如果队列为null，窗口不为null，就解冻窗口
				else if (currWindowUI != null)
				{
					currWindowUI.UnFreeze();
				}
				// 如果队列为null，窗口为null，全屏不为null，就解冻全屏
				else if (currFullScreenUI != null)
				{
					currFullScreenUI.UnFreeze();
				}
			}
		}
		
		// 隐藏所有的队列
		void HideAllQueue()
		{
			// Popped screens are hidden without unfreezing the ones below them; one unfreeze
			// afterwards restores the window, or the full-screen when no window is open.
			while (currStackUI.Count > 0)
			{
				currStackUI.Pop().Hide();
			}
			
			// 解冻
			if (currWindowUI != null)
			{
				currWindowUI.UnFreeze();
			}
			else if (currFullScreenUI != null)
			{
				currFullScreenUI.UnFreeze();
			}
		}
		
		// 隐藏所有的ui
		void HideAll()
		{
			// 隐藏队列
			while (currStackUI.Count > 0)
			{
				currStackUI.Pop().Hide();
			}
			
			// 隐藏窗口
			if (currWindowUI != null)
			{
				currWindowUI.Hide();
				currWindowUI = null;
			}
			// 隐藏全屏
			else if(currFullScreenUI != null)
			{
				currFullScreenUI.Hide();
				currFullScreenUI = null;
			}
		}
		#endregion
	}
}

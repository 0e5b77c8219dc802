/*
 * Manages NGUI windows as a singleton. On Awake it creates three layer roots (fixed, pop-up and
 * normal) under UIRoot, registers the active child windows it finds, and hides them. ShowWindow
 * gets a window through MakeWindowReady: first the registered instance, then Resources by id, then
 * Resources by path. It then sets the window's panel depths for its layer and does one of three
 * things: pushes it onto the dialog stack, shows it beside the others, or navigates to it by
 * hiding currentState and recording what was visible. dicAllWindows holds every known window,
 * dicShownWindows the visible non-dialog ones, and currentState the window that navigation and
 * Escape act on.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Doodle
{
    /// <summary>
    /// UI window manager base
    /// ui manager base 类, 提供UI框架的基本功能
    /// </summary>
    [RequireComponent(typeof(UIEventManager))]
    public abstract class UIManagerBase : Singleton<UIManagerBase>
    {
        #region fields

        /// <summary>
        /// Parent of the three layer roots; when left unset it defaults to this component's own
        /// transform.
        /// </summary>
        public  Transform        UIRoot;

        /// <summary>
        /// The layer roots are created in Awake rather than serialized. GetTargetRoot sends Normal
        /// windows here, Dialog windows to UIPopUpWindowRoot, Fixed windows to UIFixedWidowRoot,
        /// and any other type straight to UIRoot.
        /// </summary>
        [NonSerialized]
        public  Transform        UINormalWindowRoot;
        [NonSerialized]
        public  Transform        UIPopUpWindowRoot;
        [NonSerialized]
        public  Transform        UIFixedWidowRoot;    // 顶层窗口
        [NonSerialized]
        public  Transform        UITempWindowRoot;    // 临时窗口
        /// <summary>
        /// Deactivated and given alpha 0 during initialization.
        /// </summary>
        public  UIPanel          MaskPanel;
        public  UIAtlas maskAtlas;

        /// <summary>
        /// Every window the manager knows, keyed by window id. Entries stay while hidden, so a
        /// later show reuses the instance instead of loading it again.
        /// </summary>
        protected Dictionary<int, UIWindowBase> dicAllWindows   = new Dictionary<int, UIWindowBase>();
        /// <summary>
        /// Windows made visible through ShowWindow or navigation. Dialog windows are tracked in
        /// dialogQueue instead and are not added here.
        /// </summary>
        protected Dictionary<int, UIWindowBase> dicShownWindows = new Dictionary<int, UIWindowBase>();

        // 当前状态
        protected UIWindowBase currentState;

        /// <summary>
        /// Floors for the first panel depth of each layer, applied through Mathf.Clamp in
        /// AdjustBaseWindowDepth: pop-ups start at 150 or more, fixed windows at 100 or more,
        /// normal windows at 2 or more.
        /// </summary>
        private const int fixedWindowDepth = 100;
        private const int popUpWindowDepth = 150;
        private const int normalWindowDepth = 2;

        /// <summary>
        /// 当前弹出的"无状态窗口"队列
        /// </summary>
        private List<UIWindowBase> dialogQueue = new List<UIWindowBase>();

        #endregion

        #region events


        /// <summary>
        /// Listener signature; it receives the window that is about to become currentState.
        /// </summary>
        public delegate void StateChangeListener(UIWindowBase state);

        private event StateChangeListener stateChangeListeners;

        #endregion

        #region abstract method

        /// <summary>
        /// 定义ui manager中的状态切换对应行为
        /// 重写这个函数来定义,可以不定义
        /// 
        /// 状态切换行为
        /// </summary>
        /// <param name="preWindow">Pre window.</param>
        /// <param name="currentState">Current state.</param>
        public abstract void OnStateChange(UIWindowBase preWindow, UIWindowBase currentState);

        /// <summary>
        /// 派发事件,找到要处理的相关的window
        /// 
        /// 派发事件给相关的windows
        /// </summary>
        /// <param name="eventName">事件名.</param>
        /// <param name="id">win id</param>
        public abstract void DispatchEvent(string eventName, int id);

        #endregion

        #region 窗口的创建删除 CURD

        /// <summary>
        /// Only the first instance initializes. A later duplicate logs a warning and destroys its
        /// own GameObject, so the first manager stays the singleton instance.
        /// </summary>
        protected override void Awake ()
        {
            if (_instance == null)
            {
                _instance = this;

                Debug.Log("==========");
                Debug.Log("==========");

                // Base setup runs before InitOnAwake, so subclass setup already sees the layer
                // roots and the registered windows.
                InitUIManagerBase();

                InitOnAwake();
            }
            else if (_instance != this)
            {
                Debug.LogWarning(_instance.name + "already created, destroy this new one!");
                Destroy ( gameObject );
                return;
            }
        }

        /// <summary>
        /// Called once from Awake. It empties both maps, builds any missing layer roots, then
        /// adopts the windows already placed under this object.
        /// </summary>
        private void InitUIManagerBase() 
        {
            ClearUIManager();

            if (UIRoot == null)
            {
                UIRoot = transform;
            }

            // Each root is created only when unset, attached under UIRoot and given UIRoot's
            // layer.
            if (UIFixedWidowRoot == null)
            {
                UIFixedWidowRoot = new GameObject("UIFixedWidowRoot").transform;
                GameHelper.AddChildToTarget(UIRoot, UIFixedWidowRoot);
                GameHelper.ChangeChildLayer(UIFixedWidowRoot, UIRoot.gameObject.layer);
            }

            if (UIPopUpWindowRoot == null)
            {
                UIPopUpWindowRoot = new GameObject("UIPopUpWindowRoot").transform;
                GameHelper.AddChildToTarget(UIRoot, UIPopUpWindowRoot);
                GameHelper.ChangeChildLayer(UIPopUpWindowRoot, UIRoot.gameObject.layer);
            }

            if (UINormalWindowRoot == null)
            {
                UINormalWindowRoot = new GameObject("UINormalWindowRoot").transform;
                GameHelper.AddChildToTarget(UIRoot, UINormalWindowRoot);
                GameHelper.ChangeChildLayer(UINormalWindowRoot, UIRoot.gameObject.layer);
            }

            // 检测窗口
            UIWindowBase[] windows = transform.GetComponentsInChildren<UIWindowBase>();
            // GetComponentsInChildren without includeInactive finds only windows on active
            // objects. Each is registered under its Key(), moved to its layer root and
            // deactivated, so all start hidden; a later window with the same Key() replaces the
            // earlier entry.
            foreach (UIWindowBase window in windows)
            {
                dicAllWindows[window.Key()] = window;

                Transform parent = GetTargetRoot(window.windowData.windowType);

                GameHelper.AddChildToTarget(parent, window.gameObject.transform);

                NGUITools.SetActive(window.gameObject, false);
            }

            // MaskPanel
            if (MaskPanel != null)
            {
                NGUITools.SetActive(MaskPanel.gameObject, false); 
                MaskPanel.alpha = 0;
            }
        }

        /// <summary>
        /// Empties both maps without hiding or destroying the windows in them.
        /// </summary>
        protected virtual void ClearUIManager()
        {
            if (dicAllWindows != null)
            {
                dicAllWindows.Clear();
            }

            if (dicShownWindows != null)
            {
                dicShownWindows.Clear();
            }
        }

        /// <summary>
        /// Calls OnDestroyWindow on every known window, shown or not, then clears both maps.
        /// dialogQueue and currentState are left as they are.
        /// </summary>
        public virtual void DestroyAllWindow ()
        {
            foreach (KeyValuePair<int, UIWindowBase> kv in dicAllWindows)
            {
                // 销毁window
                kv.Value.OnDestroyWindow();    
            }
            dicAllWindows.Clear();
            dicShownWindows.Clear();
        }
        
        /// <summary>
        /// Only dicShownWindows is cleared, so the destroyed windows stay registered in
        /// dicAllWindows.
        /// </summary>
        public virtual void DestroyAllShowingWindow()
        {
            foreach (KeyValuePair<int, UIWindowBase> kv in dicShownWindows)
            {
                // 销毁window
                kv.Value.OnDestroyWindow();    
            }
            dicShownWindows.Clear();
        }

        /// <summary>
        /// Only forgets the window in dicAllWindows; a shown entry stays in dicShownWindows. The
        /// next MakeWindowReady for this id loads a new instance from Resources.
        /// </summary>
        public  void RemoveWindow(int id, UIWindowBase state)
        {
            if (dicAllWindows.ContainsKey(id))
            {
                dicAllWindows.Remove(id);
            }
        }

        /// <summary>
        /// Deactivates the object and drops it from dicShownWindows, but does not call OnHideWindow
        /// or clear Enable, unlike HideAllShowingWindow. A null window is ignored.
        /// </summary>
        public void HideWindow(int id, UIWindowBase state)
        {
            if (state == null)
            {
                return;
            }
            NGUITools.SetActive(state.gameObject, false);

            if (dicShownWindows.ContainsKey(id))
            {
                dicShownWindows.Remove(id);
            }
        }

        /// <summary>
        /// Keys are collected first and removed after the loop, because removing from a Dictionary
        /// while enumerating it throws. Fixed windows are kept unless includeFixed is true.
        /// </summary>
        public void HideAllShowingWindow(bool includeFixed = false)
        {
            List<int> removeList = new List<int>();
            foreach (var item in dicShownWindows)
            {
                // 不隐藏 固定窗口
                if (item.Value.windowData.windowType == UIWindowType.Fixed && !includeFixed)
                {
                    continue;
                }

                removeList.Add(item.Key);

                item.Value.Enable = false;
                NGUITools.SetActive(item.Value.gameObject, false);
                item.Value.OnHideWindow();
            }

            if (removeList.Count > 0)
            {
                for (int i = 0; i < removeList.Count; i++)
                {
                    dicShownWindows.Remove(removeList[i]);
                }
            }
        }

        /// <summary>
        /// Looks only in dicAllWindows, so ids not yet loaded return null.
        /// </summary>
        public virtual UIWindowBase GetGameWindow (int id)
        {
            if (dicAllWindows.ContainsKey(id)) {
                return dicAllWindows[id];
            }
            return null; 
        }

        /// <summary>
        /// Returns a window ready to show; a newly loaded one is still inactive. With copyIfExist,
        /// an active registered window is cloned into a separate copy flagged IsClonedCopy and not
        /// registered. The collider background is attached on every call, using windowData as it
        /// stands at this point.
        /// </summary>
        protected UIWindowBase MakeWindowReady(int id, bool copyIfExist, string prefabPath = null)
        {
            // 获取窗口实例
            UIWindowBase window = GetGameWindow(id);

            // Unity's overloaded bool test also treats a destroyed window as missing, so it is
            // reloaded.
            if (!window)
            {
                #region 查找窗口源
                GameObject prefab = LoadFromResourcesFolder(id);

                if (prefab == null && !DoodleUtils.isNull(prefabPath)) {
                    prefab = LoadFromResourcesPath(prefabPath);
                }

                if (prefab == null) {
                    Debug.Log("make window ready failed, both id and prefabpath not correct.");
                    return null;
                }

                // prefab is already a scene instance, because LoadFromResourcesPath instantiates
                // what it loads.
                window = prefab.GetComponent<UIWindowBase>();

                #endregion

                // 把这个新窗口 加入 窗口map 
                if (window != null) 
                {
                    Transform parent = GetTargetRoot(window.windowData.windowType);

                    GameHelper.AddChildToTarget(parent, window.transform);
                    // Registered under the caller's id, or under the window's own Key() when id is
                    // 0 or negative, such as StaticShow's default of -1.
                    dicAllWindows[id <= 0 ? window.Key() : id] = window;

                    // This deactivates the new instance, not the asset, so the window stays hidden
                    // until ShowWindow activates it.
                    NGUITools.SetActive(prefab, false);
                }
            }
            else
            {
                // 处理copy的窗口
                if ( window.gameObject.active && copyIfExist )
                {
                    // The clone is parented under its layer root but never added to dicAllWindows,
                    // so later lookups still return the original.
                    GameObject prefabCopied = GameObject.Instantiate(window.gameObject) as GameObject;
                    window = prefabCopied.GetComponent<UIWindowBase>();
                    window.IsClonedCopy = true;
                    
                    Transform parent = GetTargetRoot(window.windowData.windowType);
                    
                    GameHelper.AddChildToTarget(parent, window.transform);

                    NGUITools.SetActive(prefabCopied, false);
                }
            }

            if (window == null)
            {
                Debug.LogError("[window instance is null.]" + id);
                return null;
            }

            // AddColliderBgToTarget reuses a background it finds, so repeated calls for the same
            // window do not stack new ones.
            AddColliderBgForWindow(window, maskAtlas, "Mask02");

            return window;
        }

        // 通过window id 显示窗口
        public UIWindowBase ShowWindow(int id, WindowCoreData showData = null, string prefabPath = null )
        {
            // 已经存在则不加载
            if (dicShownWindows.ContainsKey(id))
            {
                // A window already showing is neither reloaded nor re-depthed. OnShowWindow runs
                // again with showData, which may be null, and the same instance is returned.
                Debug.Log("window is already showing. call function show again:");
                dicShownWindows[id].OnShowWindow(showData);
                return dicShownWindows[id];
            }

            // 尝试加载窗口
            UIWindowBase baseWindow = MakeWindowReady(id, false, prefabPath);

            // 加载失败
            if (baseWindow == null)
            {
                return null;
            }

            // 自动获取id
            if (id <= 0)
            {
                // Auto id: with -1, the window's Key() becomes the key used in dicShownWindows
                // below.
                id = baseWindow.Key();
            }

            // 使用自定义配置
            if (showData != null)
            {
                // These four fields overwrite the window's own windowData, so they persist for
                // later shows. The layer root and collider were already chosen in MakeWindowReady
                // from the earlier windowType and colliderMode.
                baseWindow.windowData.adjustDepthWhenShow = showData.adjustDepthWhenShow;
                baseWindow.windowData.showMode = showData.showMode;
                baseWindow.windowData.data = showData.data;
                baseWindow.windowData.windowType = showData.windowType;
            }

            // 使用 prefab 上的配置
            showData = baseWindow.windowData;

            // Dialogs always get a depth adjustment regardless of adjustDepthWhenShow. They are
            // activated directly and pushed onto dialogQueue, leaving currentState and
            // dicShownWindows unchanged.
            if (showData.windowType == UIWindowType.Dialog)
            {
                AdjustBaseWindowDepth(baseWindow);

                NGUITools.SetActive(baseWindow.gameObject, true);
                baseWindow.Enable = true;
                baseWindow.OnShowWindow(showData);

                // dialog quene
                dialogQueue.Add(baseWindow);

                return baseWindow;
            }

            // 调整层级
            if (showData.adjustDepthWhenShow)
            {
                AdjustBaseWindowDepth(baseWindow);
            }

            // 直接显示, 不影响其他窗口
            if (showData.showMode == UIWindowShowMode.VisibleWithNothing)
            {
                // Shown beside the current windows; currentState is unchanged, so navigation and
                // Escape still target the previous state window.
                baseWindow.InternalShow(this, false, showData);
                 
                dicShownWindows[id] = baseWindow;
            } 
            // 跳转到下一个窗口
            else 
            {
                // Any other show mode navigates: currentState is hidden and this window becomes
                // current.
                GoNextWindow(id, baseWindow, showData);
            }

            return baseWindow;
        }

        /// <summary>
        /// show the specified id and delayTime.
        /// </summary>
        /// <param name="delayTime">Delay time.</param>
        /// <param name="id">Identifier.</param>
        /// <param name="showData">Show data.</param>
        public virtual void ShowWindowDelay(float delayTime, int id, WindowCoreData showData = null)
        {
            // Stops every coroutine on this component, so a second call within the delay cancels
            // the first pending show.
            StopAllCoroutines();
            StartCoroutine(_ShowWindowDelay(delayTime, id, showData));
        } 

        private IEnumerator _ShowWindowDelay (float delayTime, int id, WindowCoreData showData = null)
        {
            yield return new WaitForSeconds(delayTime);
            // No prefab path is passed, so the id must already be registered or mapped in
            // UICustomDefines.
            ShowWindow(id, showData);
        }

        /// <summary>
        /// Ignores a null target, and a target that is already the enabled current window. The
        /// first state window, or a disabled current window shown again, appears at once with no
        /// back record.
        /// </summary>
        public void GoNextWindow(int id, UIWindowBase uiNextState, WindowCoreData showData = null) 
        {
            if (uiNextState == null || (uiNextState == currentState && currentState.Enable))
            {
                return;
            }

            Debug.Log("change to next state: current=[" + currentState + "] next=" + uiNextState);

            if (currentState == null || uiNextState == currentState)
            {
                _ShowNextWindow(id, uiNextState, showData, null);
            }
            else 
            {
                // 记录 数据
                WindowNavigationData navigationData = GetCurrentNavigationData();

                // 隐藏当前的, 显示下一个
                currentState.InternalHide( 
                    delegate {
                        // Navigation data is captured before InternalHide, because hiding a
                        // UINormalWindow empties dicShownWindows of non-fixed windows. The next
                        // window is shown from the hide callback, so it appears only after the
                        // hide.
                        _ShowNextWindow(id, uiNextState, showData, navigationData);
                    });
            }
        }

        /// <summary>
        /// Records the visible non-fixed windows sorted by ascending MinDepth, plus the current
        /// window's key. For example, shown windows with MinDepth 6 and 2 are listed as the 2 then
        /// the 6. Needs currentState to be set.
        /// </summary>
        private WindowNavigationData GetCurrentNavigationData()
        {
            // 所有当前显示的窗口 放到list 并排序
            List<UIWindowBase> sortedShowList = new List<UIWindowBase>();
            foreach (KeyValuePair<int, UIWindowBase> item in dicShownWindows)
            {
                // 排除 固定窗口
                if (item.Value.windowData.windowType == UIWindowType.Fixed)
                {
                    continue;
                }
                sortedShowList.Add(item.Value);
            }

            sortedShowList.Sort(compareWindowFun);

            List<int> oldShowTargets = new List<int>();
            for (int i = 0; i < sortedShowList.Count; i++)
            {
                oldShowTargets.Add(sortedShowList[i].Key());
            }

            WindowNavigationData data = new WindowNavigationData();
            data.oldShowTargets = oldShowTargets;
            data.id = currentState.Key();

            return data;
        }

        /// <summary>
        /// Returns to the window whose key is stored in currentState.NavigationData.id, loading it
        /// again if it is no longer registered. Only that id is used here.
        /// </summary>
        public virtual void GoPreWindow(WindowCoreData showData = null)
        {
            if (currentState == null)
            {
                return;
            }

            WindowNavigationData navigationData = currentState.NavigationData;
            UIWindowBase uiNextState = MakeWindowReady(navigationData.id, false);
            currentState.InternalHide( delegate {
                // NotifyStateChange runs before currentState is reassigned, so OnStateChange and
                // listeners see the leaving window as current. InternalShow gets true here, where
                // forward shows pass false.
                Singleton<UIManagerBase>.Instance.NotifyStateChange(uiNextState);
                uiNextState.InternalShow(this, true, showData);

                UIManagerBase.ResetLocalPositions(uiNextState);

                dicShownWindows[navigationData.id] = uiNextState;

                // record it
                currentState = uiNextState;
            });
        }

        /// <summary>
        /// Shared end of forward navigation: notify, attach the navigation record, show, recenter
        /// and make the window current. The record is skipped when either showData or the window's
        /// own data sets forceClearNavigation. When navigationData is null, the window keeps its
        /// previous NavigationData.
        /// </summary>
        private void _ShowNextWindow(int id, UIWindowBase baseWindow, WindowCoreData showData = null, WindowNavigationData navigationData = null)
        {
            Singleton<UIManagerBase>.Instance.NotifyStateChange(baseWindow);
            showData = showData == null ? baseWindow.windowData : showData;
            // 使用传入的路由数据
            if (navigationData != null && !showData.forceClearNavigation && !baseWindow.windowData.forceClearNavigation)
            {
                baseWindow.NavigationData = navigationData;
            }

            baseWindow.InternalShow (this, false, showData);

            // default center
            ResetLocalPositions(baseWindow);
            Debug.Log("======="+baseWindow.transform.localPosition + "  " + baseWindow);
            dicShownWindows [id] = baseWindow;
            currentState = baseWindow;
        }  

        /// <summary>
        /// Puts the window at its parent's origin with unit scale and no rotation; null is ignored.
        /// </summary>
        public static void ResetLocalPositions(UIWindowBase baseWindow)
        {
            if (baseWindow == null)
            {
                return;
            }
            baseWindow.transform.localPosition = Vector3.zero;
            baseWindow.transform.localScale = Vector3.one;
            baseWindow.transform.localEulerAngles = Vector3.zero;
        }

        /// <summary>
        /// Escape and Backspace both act as back. The top dialog gets priority, otherwise the
        /// enabled current window, and HandleKeyUp always receives KeyCode.Escape.
        /// </summary>
        public virtual void Update() {
            if (Input.GetKeyUp(KeyCode.Escape) || Input.GetKeyUp(KeyCode.Backspace))
            {
                // 清理队列 所有无效的
                while(dialogQueue.Count > 0 && dialogQueue[dialogQueue.Count-1] == null)
                {
                    // Only destroyed dialogs at the top are dropped; null entries deeper in the
                    // list are removed by DismissDialog.
                    dialogQueue.RemoveAt(dialogQueue.Count-1);
                }

                // dialog window first
                if (dialogQueue.Count == 0)
                {
                    if (currentState != null && currentState.Enable)
                    {
                        currentState.HandleKeyUp (KeyCode.Escape);   
                    }
                }
                // 有无状态窗口
                else 
                {
                    Dialog topDialog = dialogQueue[dialogQueue.Count - 1] as Dialog;
                    topDialog.HandleKeyUp(KeyCode.Escape);
                }
            }
        }

        /// <summary>
        /// Searches from the top, so the most recently shown dialog with this key is dismissed,
        /// removing destroyed entries on the way. The count is checked again after InternalHide so
        /// RemoveAt stays in range if the list has shrunk.
        /// </summary>
        public void DismissDialog(int dialogKey)
        {
            for (int i = dialogQueue.Count-1; i >= 0; i--)
            {
                if (dialogQueue[i] == null)
                {
                    dialogQueue.RemoveAt(i);
                    continue;
                }

                if (dialogKey == dialogQueue[i].Key()) 
                {
                    dialogQueue[i].InternalHide();
                    if (dialogQueue.Count > i) {
                        dialogQueue.RemoveAt(i);
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// Maps id through UICustomDefines.windowPrefabPath and prefixes UIPrefabPath. Unmapped
        /// ids, including -1, log a warning and return null so callers can fall back to a direct
        /// path.
        /// </summary>
        public static GameObject LoadFromResourcesFolder(int id)
        {
            if (!UICustomDefines.windowPrefabPath.ContainsKey(id))
            {
                Debug.LogWarning("you should add prefab path with id in UICustomDefines.cs, id=" + id);
                return null;
            }

            string prefabPath = UICustomDefines.UIPrefabPath + UICustomDefines.windowPrefabPath[id];
            return LoadFromResourcesPath(prefabPath);
        }

        /// <summary>
        /// Returns a new instance rather than the asset, so each successful call adds another
        /// object to the scene.
        /// </summary>
        public static GameObject LoadFromResourcesPath(string path)
        {
            GameObject obj = Resources.Load(path) as GameObject;

                if (obj == null)
                {
                    Debug.LogError("load ui prefab from resource failed  path=" + path);
                    return null;
                }

                Debug.Log("new prefab loaded! prefabPath=" + path);
                return GameObject.Instantiate(obj) as GameObject;
        }

        private Transform GetTargetRoot(UIWindowType type)
        {
            if(type == UIWindowType.Fixed)
            {
                return UIFixedWidowRoot;
            }

            if (type == UIWindowType.Normal)
            {
                return UINormalWindowRoot;
            }

            if (type == UIWindowType.Dialog)
            {
                return UIPopUpWindowRoot;
            }

            return UIRoot;
        }

        /// <summary>
        /// Raises the window's panels above the highest active panel in its layer root, never below
        /// the layer floor. Example: a Normal root topping at 5 gives 6; an empty root gives -1 + 1
        /// = 0, clamped to 2; a Dialog root topping at 3 gives 4, clamped to 150. Other window
        /// types keep 1.
        /// </summary>
        private void AdjustBaseWindowDepth(UIWindowBase baseWindow)
        {
            UIWindowType windowType = baseWindow.windowData.windowType;
            int minDepth = 1;
            if (windowType == UIWindowType.Normal)
            {
                // With includeInactive false, hidden windows left under the root do not raise the
                // depth.
                minDepth = Mathf.Clamp(GetMaxTargetDepth(UINormalWindowRoot.gameObject, false) + 1, normalWindowDepth, int.MaxValue);

                Debug.Log(string.Format("<color=cyan>[UIWindowType.Normal] maxDepth is {0} , {1}.</color>", minDepth.ToString(), baseWindow.Key().ToString()));
            }
            else if (windowType == UIWindowType.Dialog)
            {
                minDepth = Mathf.Clamp(GetMaxTargetDepth(UIPopUpWindowRoot.gameObject, false) + 1, popUpWindowDepth, int.MaxValue);

                Debug.Log(string.Format("<color=cyan>[UIWindowType.PopUp] maxDepth is {0} , {1}.</color>", minDepth.ToString(), baseWindow.Key().ToString()));
            }
            else if (windowType == UIWindowType.Fixed)
            {
                minDepth = Mathf.Clamp(GetMaxTargetDepth(UIFixedWidowRoot.gameObject, false) + 1, fixedWindowDepth, int.MaxValue);

                Debug.Log(string.Format("<color=cyan>[UIWindowType.Fixed] maxDepth is {0} , {1}.</color>", minDepth.ToString(), baseWindow.Key().ToString()));
            }

            // Panels are renumbered only when the value changes, but MinDepth is stored either way
            // for the window comparer.
            if (baseWindow.MinDepth != minDepth)
            {
                SetTargetMinPanelDepth(baseWindow.gameObject, minDepth);
            }

            baseWindow.MinDepth = minDepth;    
        }

        /// <summary>
        /// Normal mode adds an invisible collider widget, and WithBg a visible sprite from the mask
        /// atlas. None adds nothing and skips OnAddColliderBg; any other mode reports null.
        /// </summary>
        private void AddColliderBgForWindow(UIWindowBase baseWindow, UIAtlas maskAtlas, string maskName)
        {   
            UIWindowColliderMode colliderMode = baseWindow.windowData.colliderMode;
            if (colliderMode == UIWindowColliderMode.None)
            {
                return;
            }

            GameObject collider = null;

            if (colliderMode == UIWindowColliderMode.Normal)
            {
                collider = UIManagerBase.AddColliderBgToTarget(baseWindow.gameObject, maskName, maskAtlas, true, baseWindow.windowData.colliderAlpha);
            }

            if (colliderMode == UIWindowColliderMode.WithBg)
            {
                collider = UIManagerBase.AddColliderBgToTarget(baseWindow.gameObject, maskName, maskAtlas, false, baseWindow.windowData.colliderAlpha);
            }

            baseWindow.OnAddColliderBg(collider);
        }

        /// <summary>
        /// Orders windows by ascending MinDepth, so navigation records list windows from lowest to
        /// highest.
        /// </summary>
        protected class CompareBaseWindow : IComparer<UIWindowBase>
        {
            public int Compare(UIWindowBase left, UIWindowBase right)
            {
                return left.MinDepth - right.MinDepth;
            }
        }

        protected CompareBaseWindow compareWindowFun = new CompareBaseWindow();

        /// <summary>
        /// 子panel比较
        /// </summary>
        private class CompareSubPanels : IComparer<UIPanel>
        {
            /// <summary>
            /// Ascending panel depth, computed by subtraction.
            /// </summary>
            public int Compare(UIPanel left, UIPanel right)
            {
                return left.depth - right.depth;
            }
        }

        /// <summary>
        /// Returns null rather than an empty list when no panel is found; callers test for null.
        /// </summary>
        private static List<UIPanel> GetPanelSorted(GameObject target, bool includeInactive = false)
        {

            UIPanel[] uiPanels = target.transform.GetComponentsInChildren<UIPanel>(includeInactive);

            if (uiPanels.Length > 0)
            {
                List<UIPanel> list = new List<UIPanel>(uiPanels);
                list.Sort( new CompareSubPanels() );

                return list;
            }

            return null;
        }

        /// <summary>
        /// 设置 游戏对象 的最小 panel 的 depth
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="depth"></param>
        public static void SetTargetMinPanelDepth(GameObject obj, int depth)
        {
            // Renumbers all panels, inactive ones included, to consecutive depths from the given
            // value and keeps their relative order. For example, panels at 0, 3 and 7 set to 150
            // become 150, 151 and 152.
            List<UIPanel> list = GetPanelSorted(obj, true);

            if (list != null)
            {
                for (int i = 0; i < list.Count; i++)
                {
                    list[i].depth = depth + i;
                }
            }
        }


        /// <summary>
        /// 获取游戏对象内部 uipanel 的 最大depth
        /// </summary>
        /// <param name="obj"></param>
        /// <returns> -1 if no panel found </returns>
        public static int GetMaxTargetDepth(GameObject obj, bool includeInactive = false)
        {
            // The last entry of the ascending list is the highest depth; -1 means no panel was
            // found.
            int depth = -1;
            List<UIPanel> list = GetPanelSorted(obj, includeInactive);

            if (list != null)
            {
                return list[list.Count - 1].depth;
            }

            return depth;
        }
    
        /// <summary>
        ///  创建非透明的窗口背景
        /// </summary>
        /// <param name="maskName">遮罩名称.</param>
        /// <param name="altas">Altas.</param>
        /// <param name="isTransparent">If set to <c>true</c> is transparent.</param>
        public static GameObject AddColliderBgToTarget(GameObject target, string maskName, UIAtlas altas, bool isTransparent, float colliderAlpha)
        {
            // Both nodes are searched anywhere below target and reused when present, so a repeat
            // call returns the existing background and ignores new mask arguments. A new WindowBg
            // goes under the lowest-depth panel, inactive ones included, or under target itself.
            Transform bg = FindDeepChild(target, "WindowBg");
            if (bg == null)
            {
                GameObject minObj = GetPanelDepthMaxMin(target, false, true);
                if (minObj == null)
                {
                    minObj = target;
                }

                bg = new GameObject("WindowBg").transform;
                GameHelper.AddChildToTarget(minObj.transform, bg);
            }

            Transform childBg = FindDeepChild(target, "WindowColliderBg");
            if (childBg == null)
            {
                UIWidget spBg = null;
                if (!isTransparent)
                {
                    // The creation depth is replaced by -5 below, keeping the background under the
                    // panel's other widgets.
                    spBg = NGUITools.AddSprite(bg.gameObject, altas, maskName, int.MaxValue);
                }
                else
                {
                    // trasprant
                    spBg = NGUITools.AddWidget<UIWidget>(bg.gameObject, int.MaxValue);
                }

                spBg.name = "WindowColliderBg";
                childBg = spBg.transform;

                UIStretch aStretch = childBg.gameObject.AddComponent<UIStretch>();
                aStretch.style = UIStretch.Style.Both;
                // Stretched in both axes to 1.5 times its reference size, then given a widget
                // collider so it catches input over that area.
                aStretch.relativeSize = new Vector2(1.5f, 1.5f);

                spBg.depth = -5;
                spBg.alpha = colliderAlpha;
                NGUITools.AddWidgetCollider(childBg.gameObject);
            }

            return childBg.gameObject;
        }

        /// <summary>
        /// 获取 游戏对象内部 Panel 中 深度最大/小 的
        /// </summary>
        /// <param name="target"></param>
        /// <param name="maxDepth"></param>
        /// <returns></returns>
        public static GameObject GetPanelDepthMaxMin(GameObject target, bool maxDepth, bool includeInactive)
        {
            // The highest depth is the last sorted panel and the lowest is the first; null means
            // target has no panels.
            List<UIPanel> list = GetPanelSorted(target, includeInactive);
            if (list != null)
            {
                if (maxDepth) {
                    return list[list.Count-1].gameObject;
                }

                if (!maxDepth) {
                    return list[0].gameObject;
                }
            }

            return null;
        }

        /// <summary>
        /// Finds the deep child.
        /// </summary>
        /// <returns>The deep child.</returns>
        /// <param name="_target">Target.</param>
        /// <param name="_childName">Child name.</param>
        public static Transform FindDeepChild(GameObject _target, string _childName)
        {
            // Checks direct children first, then searches depth-first in child order, returning
            // the first match or null.
            Transform resultTrs = null;
            resultTrs = _target.transform.Find(_childName);
            if (resultTrs == null)
            {
                foreach (Transform trs in _target.transform)
                {
                    resultTrs = FindDeepChild(trs.gameObject, _childName);
                    if (resultTrs != null)
                    {
                        return resultTrs;
                    }
                }
            }

            return resultTrs;
        }

        /// <summary>
        /// Null when no child matches or the match has no T component.
        /// </summary>
        public static T FindDeepChild<T> (GameObject _target, string _childName)  where T : Component
        {
            Transform resultTrs = FindDeepChild(_target, _childName);
            if (resultTrs != null)
            {
                return resultTrs.gameObject.GetComponent<T>();
            }

            return  null;
        }

        #endregion 窗口的创建删除 CURD

        #region static method

        /// <summary>
        /// 显示窗口, 无状态
        /// </summary>
        /// <param name="prefabPath">Prefab path.</param>
        /// <param name="windowId">窗口id</param>
        /// <param name="singleInstance">是否仅仅显示一个实例, 配合windowid使用, 多个timer同时回调时候导致加载不一致, coroutine before awake</param>
        /// <param name="addBgCollider">是否添加窗口背景</param>
        public static UIWindowBase StaticShow (string prefabPath, int windowId = -1, bool singleInstance = false, bool addBgCollider = true)
        {
            // 非全局模式
            if (UIManagerBase.Instance != null)
            {
                // With a manager present, the call becomes ShowWindow with windowId, so
                // singleInstance and addBgCollider go unused.
                return UIManagerBase.Instance.ShowWindow(windowId, null, prefabPath);
            }
            else 
            {
                GameObject windowPrefab = null;
                // 查询缓存
                UIWindowBase window = UIWindowBase.GetTempWindow(prefabPath);
                Debug.Log("---- " + singleInstance + "  " + window) ;
                // Without a manager, windows are cached by prefabPath. A new one is created when
                // nothing is cached or singleInstance is false; otherwise the cached one is shown
                // again only if inactive.
                if (window == null || !singleInstance) 
                {
                    // The id is tried first, so the default -1 logs a missing-mapping warning
                    // before prefabPath is tried.
                    windowPrefab = LoadFromResourcesFolder(windowId);
                    if (windowPrefab == null && !DoodleUtils.isNull(prefabPath)) {
                        windowPrefab = LoadFromResourcesPath(prefabPath);
                    }

                    if (windowPrefab == null) {
                        Debug.LogError("prefab load from resource failed: prefabpath=" + prefabPath);
                        return null;
                    }

                    UIRoot root = FindObjectOfType(typeof(UIRoot)) as UIRoot;
                    if (root == null)
                    {
                        Debug.LogError("no ui root found!!!!");
                        return null;
                    }

                    GameHelper.AddChildToTarget(root.transform, windowPrefab.transform);

                    UIPanel panel = windowPrefab.GetComponent<UIPanel>();
                    if (panel != null)
                    {
                        // Puts the window's root panel one above the highest active panel under
                        // the UIRoot; for example, a maximum of 12 gives 13.
                        panel.depth = GetMaxTargetDepth(root.gameObject) + 1; 
                    }

                    UIWindowBase windowBase = windowPrefab.GetComponent<UIWindowBase>();
                    if (addBgCollider)
                    {
                        GameObject collider = AddColliderBgToTarget(windowPrefab, null, null, false, windowBase.windowData.colliderAlpha);
                        windowBase.OnAddColliderBg(collider);
                    }

                    windowBase.ShowDirectly(windowBase.windowData);
                    UIWindowBase.AddTempWindow(prefabPath, windowBase);

                    return windowBase;

                } else {
                    windowPrefab = window.gameObject;
                    if (!windowPrefab.active)
                    {
                        window.ShowDirectly(window.windowData);
                    }

                    return window;
                }
            }
        }


        #endregion

        #region event manager

        /// <summary>
        /// 状态改变通知
        /// </summary>
        /// <param name="action"></param>
        public void RegisterStateChangeListener(StateChangeListener action)
        {
            // Listeners are called from NotifyStateChange after OnStateChange has run.
            stateChangeListeners += action;
        }

        /// <summary>
        /// 注销改变事件
        /// </summary>
        /// <param name="action"></param>
        public void UnRegisterStateChangeListener(StateChangeListener action)
        {
            stateChangeListeners -= action;
        }

        /// <summary>
        /// 状态改变, 知照事件监听者
        /// </summary>
        /// <param name="nextState">the window about to become the current one</param>
        public void NotifyStateChange(UIWindowBase nextState)
        {
            // Callers invoke this before reassigning currentState, so OnStateChange receives the
            // outgoing window as preWindow and the incoming one as currentState.
            OnStateChange(currentState, nextState);

            if (stateChangeListeners != null)
            {
                stateChangeListeners(nextState);
            }

        }

        #endregion



    }

}

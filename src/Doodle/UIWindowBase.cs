using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

#if UNITY_EDITOR
using UnityEditor;
#endif

namespace Doodle
{
    public abstract class UIWindowBase : MonoBehaviour
    {
        //动态杀界面窗口时候 因为被窗口完全hide掉 子物体不在active状态 这时候clonedCopy不再需要 需要直接销毁
        [HideInInspector]
        public bool IsClonedCopy = false;
        public WindowCoreData windowData = new WindowCoreData();
        public int MinDepth //位置排序小于1的数值需要特殊处理 防止bug
        {
            get { return minDepth; }
            set { minDepth = value; }
        }

        private WindowNavigationData navigationData; //是否导航标记 控制切换和退出
        public virtual WindowNavigationData NavigationData
        {
            get { return navigationData; }
            set { navigationData = value; }
        }
        private int minDepth = 1;
        private Action onHideWindowAction;
        private Action onDestroyAction;

        //当id存在在tempWindows中 说明是创建在tmpWindow中的 应该获取该cloned版 进行初始化显示&功能启动
        protected static Dictionary<string, UIWindowBase> _dicTempWindow = new Dictionary<string, UIWindowBase>();

        public abstract int Key(); //写自己工程内定义的唯一id 见UIKeyValue.css
        public abstract void OnAwakeInit(); //界面awake之后需要启动的时候进行调用 进行控件绑定和回调初始化

        //MVC模式中View的OnShow 只初始化UI界面 数据由controller和model负责初始化
        public abstract void OnShowWindow(WindowCoreData data = null);

        public abstract void InternalHide(Action onFinsih = null);

        protected bool isEnable = true;
        public virtual bool Enable
        {
            get { return isEnable; }
            set { isEnable = value; }
        }

        protected virtual void Awake()
        {
            OnAwakeInit();
        }

        public virtual void OnReShowWindow(WindowCoreData data = null)
        {
            OnShowWindow(data);
        }

        public virtual float OnPreHideWindow()
        {
            return 0f;
        }

        public UIWindowBase SetOnHideAction(Action action)
        {
            onHideWindowAction = action;
            return this;
        }

        public virtual void OnHideWindow()
        {
            if (onHideWindowAction != null)
            {
                onHideWindowAction();
            }
        }

        public virtual void OnDestroyWindow()
        {
            OnBeforeDestroyWindow();
            if (onDestroyAction != null)
            {
                onDestroyAction();
            }
            GameObject.Destroy(this.gameObject);
        }

        public UIWindowBase SetOnDestroyAction(Action action)
        {
            onDestroyAction = action;
            return this;
        }

        protected virtual void OnBeforeDestroyWindow()
        {
        }

        public virtual void OnAddColliderBg(GameObject obj)
        {
        }


        #region 各种方法
        public void GoNextWindow(int id)
        {
            WindowCoreData data = new WindowCoreData();
            data.showMode = UIWindowShowMode.HideOtherWindow;
            UIManagerBase.Instance.ShowWindow(id, data, null);
        }

        public virtual void BackWindow()
        {
            if (navigationData == null)
            {
                HandleKeyUp(KeyCode.Escape);
                return;
            }
            UIManagerBase.Instance.GoPreWindow();
        }
        #endregion

        public virtual void HandleKeyUp(KeyCode keyCode)
        {
            if (keyCode == KeyCode.Escape && navigationData != null)
            {
                BackWindow();
            }
        }

        public virtual void InternalShow(UIManagerBase manager, bool isBack, WindowCoreData showData)
        {
            switch (windowData.showMode)
            {
                case UIWindowShowMode.DestoryOtherWindow:
                    manager.DestroyAllShowingWindow();
                    break;
                case UIWindowShowMode.HideOtherWindow:
                    manager.HideAllShowingWindow();
                    break;
                default:
                    break;
            }

            NGUITools.SetActive(this.gameObject, true);
            this.Enable = true;
            if (isBack)
            {
                OnReShowWindow(showData);
            }
            else
            {
                OnShowWindow(showData);
            }
        }

        //non-nav show
        public virtual void ShowDirectly(WindowCoreData showData)
        {
            NGUITools.SetActive(this.gameObject, true);
            this.Enable = true;
            OnShowWindow(showData);
        }

        public virtual void HideDirectly()
        {
            this.Enable = false;
            OnPreHideWindow();
            if (UIManagerBase.Instance != null)
            {
                UIManagerBase.Instance.HideWindow(Key(), this);
            }
            OnHideWindow();

            if (windowData.destroyAfterHide)
            {
                if (UIManagerBase.Instance != null)
                {
                    UIManagerBase.Instance.RemoveWindow(Key(), this);
                }
                OnDestroyWindow();
            }
            else if (IsClonedCopy)
            {
                OnDestroyWindow();
            }
        }

        public IEnumerator HideDirectlyCoroutine(Action onFinsih)
        {
            this.Enable = false;
            var timeDelta = OnPreHideWindow();
            var start = Time.realtimeSinceStartup;
            while (Time.realtimeSinceStartup < start + timeDelta)
            {
                yield return null;
            }
            if (UIManagerBase.Instance != null)
            {
                UIManagerBase.Instance.HideWindow(Key(), this);
            }
            OnHideWindow();

            if (onFinsih != null)
            {
                onFinsih();
            }

            if (windowData.destroyAfterHide)
            {
                if (UIManagerBase.Instance != null)
                {
                    UIManagerBase.Instance.RemoveWindow(Key(), this);
                }
                OnDestroyWindow();
            }
            else if (IsClonedCopy)
            {
                OnDestroyWindow();
            }
        }

        #region 静态方法
        public static UIWindowBase ShowStatic(string path, bool singleInstance = true, bool addBgCollider = true, int id = -1)
        {
            return UIManagerBase.StaticShow(path, id, singleInstance, addBgCollider);
        }

        //临时界面 获取&添加
        public static UIWindowBase GetTempWindow(string prefabPath)
        {
            if (_dicTempWindow.ContainsKey(prefabPath))
            {
                return _dicTempWindow[prefabPath];
            }
            return null;
        }

        public static void AddTempWindow(string prefabPath, UIWindowBase window)
        {
            if (window == null || DoodleUtils.isNull(prefabPath))
            {
                return;
            }
            if (_dicTempWindow.ContainsKey(prefabPath))
            {
                _dicTempWindow[prefabPath] = window;
            }
            else
            {
                _dicTempWindow.Add(prefabPath, window);
            }
        }

        void OnApplicationQuit()
        {
            Debug.Log("uiwindowbase OnApplicationQuit");
            _dicTempWindow.Clear();
        }
        #endregion
    }
}

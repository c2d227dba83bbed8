/*
 * Keeps one current instance per window type in a static field. Open builds the panel object,
 * picks up its Canvas and Animation, adds the animation-complete relay and makes itself current.
 * Close undoes this and clears the field only if it still points here. IsOpen needs both the
 * opened flag and a live object, since Unity reports a destroyed object as null.
 */
using UnityEngine;

namespace JALMEDEX
{
    /// <summary>
    /// 界面：Open时从PrefabName加载预制体，挂到UIManager的根节点下；Close时销毁
    /// </summary>
    public abstract class Window<T> : WindowBase where T : Window<T>, new()
    {
        private static T ms_instance = null;
        private bool m_opened = false;

        /// <summary>
        /// 当前的界面；没有打开的（或已随场景销毁的）则新建一个
        /// </summary>
        public static T Instance
        {
            get
            {
                Window<T> window = ms_instance;
                // Replaces only a window that was opened and whose object is gone. An instance
                // that was never opened is kept, so repeated calls before Open return the same
                // one.
                if (window == null || (window.m_opened && !window.IsOpen))
                {
                    ms_instance = new T();
                }
                return ms_instance;
            }
        }

        /// <summary>
        /// 界面是否打开着（隐藏时也算）
        /// </summary>
        public static bool Exist
        {
            get
            {
                Window<T> window = ms_instance;
                return window != null && window.IsOpen;
            }
        }

        private bool IsOpen
        {
            get { return m_opened && mWndObject != null; }
        }

        /// <summary>
        /// 打开界面
        /// </summary>
        /// <param name="show">false：打开后隐藏（OnOpen照样执行）</param>
        public void Open(bool show)
        {
            if (IsOpen)
            {
                return;
            }
            mWndObject = CreateObject(PrefabName, Singleton<UIManager>.Instance.UIRoot.transform, null, OnClicked);
            mCanvas = mWndObject.GetComponent<Canvas>();
            mAnim = mWndObject.GetComponent<Animation>();
            mWndObject.AddComponent<WindowAniRelay>().m_onAniCompleted = OnAniCompleted;
            // Set before OnOpen so that Instance and Exist already report this window inside
            // OnOpen and OnShow.
            m_opened = true;
            ms_instance = (T)this;

            OnOpen();
            mWndObject.SetActive(show);
            if (show)
            {
                OnShow();
            }
        }

        public void Close()
        {
            if (IsOpen)
            {
                OnClose();
                Object.Destroy(mWndObject);
            }
            mWndObject = null;
            m_opened = false;
            // A stale instance must not clear a newer window of this type that Instance has
            // created since.
            if (ms_instance == this)
            {
                ms_instance = null;
            }
        }

        public void Show()
        {
            if (!IsOpen)
            {
                return;
            }
            mWndObject.SetActive(true);
            OnShow();
        }

        public void Hide()
        {
            if (!IsOpen)
            {
                return;
            }
            mWndObject.SetActive(false);
            OnHide();
        }
    }
}

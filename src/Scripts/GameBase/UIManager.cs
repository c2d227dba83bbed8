/*
 * Builds a root GameObject with a child object carrying a Camera, the first time Init or either
 * property is used. Later calls return the same pair while the root still exists. The root is not
 * marked to survive scene loads here; if it is destroyed, the null check makes the next call build
 * a new pair.
 */
using UnityEngine;

namespace JALMEDEX
{
    /// <summary>
    /// 界面管理：界面根节点"UIRoot"与其下的界面相机"UICamera"
    /// </summary>
    public sealed class UIManager : Singleton<UIManager>
    {
        private GameObject m_root = null;
        private Camera m_uiCamera = null;

        public GameObject UIRoot
        {
            get
            {
                Init();
                return m_root;
            }
        }

        public Camera UICamera
        {
            get
            {
                Init();
                return m_uiCamera;
            }
        }

        public void Init()
        {
            if (m_root != null)
            {
                return;
            }
            m_root = new GameObject("UIRoot");
            GameObject cameraObj = new GameObject("UICamera");
            cameraObj.transform.SetParent(m_root.transform);
            m_uiCamera = cameraObj.AddComponent<Camera>();
        }
    }
}

/*
 * Abstract window with a prefab path, empty lifecycle hooks for subclasses, and typed lookups of
 * controls by name under the window's root. GetChildComponent and CreateObject are static and
 * internal, so WindowItem uses the same lookup and instantiation. CreateObject connects every
 * button in a new instance, inactive ones included, to one click callback that receives the
 * clicked button's GameObject.
 */
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

namespace JALMEDEX
{
    /// <summary>
    /// 界面基类：界面对象、回调与按名字查找控件
    /// </summary>
    public abstract class WindowBase
    {
        protected Canvas mCanvas = null;        //根节点的Canvas
        protected GameObject mWndObject = null; //界面根节点
        protected Animation mAnim = null;       //根节点的动画

        /// <summary>
        /// 预制体在Resources下的路径
        /// </summary>
        public abstract string PrefabName { get; }

        protected virtual void OnOpen() { }

        protected virtual void OnClose() { }

        protected virtual void OnShow() { }

        protected virtual void OnHide() { }

        protected virtual void OnClicked(GameObject go) { }

        protected virtual void OnAniCompleted(string clip) { }

        protected Button GetButton(string name)
        {
            // These lookups read mWndObject, so it must be set before any of them is called.
            return GetChildComponent<Button>(mWndObject, name);
        }

        protected Text GetText(string name)
        {
            return GetChildComponent<Text>(mWndObject, name);
        }

        protected Image GetImage(string name)
        {
            return GetChildComponent<Image>(mWndObject, name);
        }

        protected GridLayoutGroup GetGrid(string name)
        {
            return GetChildComponent<GridLayoutGroup>(mWndObject, name);
        }

        protected RectTransform GetNode(string name)
        {
            return GetChildComponent<RectTransform>(mWndObject, name);
        }

        protected SkeletonGraphic GetSpine(string name)
        {
            return GetChildComponent<SkeletonGraphic>(mWndObject, name);
        }

        /// <summary>
        /// 在root的子孙节点（含未激活的）中按名字找到对象，返回其组件
        /// </summary>
        internal static T GetChildComponent<T>(GameObject root, string name) where T : Component
        {
            // Takes the first name match in Helper.Find's depth-first order. If that object has no
            // T, null is returned, even when a deeper object with the same name has one.
            Transform child = Helper.Find(root.transform, name, true);
            if (child == null)
            {
                return null;
            }
            return child.gameObject.GetComponent<T>();
        }

        /// <summary>
        /// 实例化预制体，挂到parent下，改名，并把其中所有按钮的点击接到onClicked
        /// </summary>
        internal static GameObject CreateObject(string prefabName, Transform parent, string rename, System.Action<GameObject> onClicked)
        {
            GameObject prefab = Singleton<ResourceManager>.Instance.LoadGameObject(prefabName) as GameObject;
            GameObject obj = Object.Instantiate(prefab);
            // A null rename gives the instance the prefab's own name instead of the name
            // Instantiate assigned.
            obj.name = rename != null ? rename : prefab.name;
            // SetParent with its default keeps the world position; unlike Helper.AddChild, the
            // local pose is not reset.
            obj.transform.SetParent(parent);

            Button[] buttons = obj.GetComponentsInChildren<Button>(true);
            for (int i = 0; i < buttons.Length; ++i)
            {
                // Declared inside the loop, so each listener captures its own button object.
                GameObject go = buttons[i].gameObject;
                // onClicked is invoked as given, so a null callback throws when a button is
                // clicked.
                buttons[i].onClick.AddListener(() => onClicked(go));
            }
            return obj;
        }
    }
}

/*
 * Abstract child element of a window. Its constructor instantiates PrefabName under the parent
 * through WindowBase.CreateObject, which routes the element's button clicks to OnClicked. Destroy
 * runs the OnDestroy hook and then destroys the instance. The Get helpers look up controls under
 * the item's own object.
 */
using UnityEngine;
using UnityEngine.UI;

namespace JALMEDEX
{
    /// <summary>
    /// 界面条目：构造时从PrefabName实例化，挂到parent下并改名
    /// </summary>
    public abstract class WindowItem
    {
        protected WindowBase mOwner;
        protected GameObject mItemObject;

        public abstract string PrefabName { get; }

        public WindowItem(WindowBase owner, GameObject parent, string rename)
        {
            mOwner = owner;
            // PrefabName is read from the base constructor, before a subclass constructor body
            // runs, so an override must not depend on fields that the body sets.
            mItemObject = WindowBase.CreateObject(PrefabName, parent.transform, rename, OnClicked);
        }

        public void Destroy()
        {
            OnDestroy();
            // Nulling the field makes later Destroy calls skip destroying the object, though
            // OnDestroy still runs on every call.
            if (mItemObject != null)
            {
                Object.Destroy(mItemObject);
                mItemObject = null;
            }
        }

        protected virtual void OnDestroy() { }

        protected virtual void OnClicked(GameObject go) { }

        protected Image GetImage(string name)
        {
            return WindowBase.GetChildComponent<Image>(mItemObject, name);
        }

        protected Button GetButton(string name)
        {
            return WindowBase.GetChildComponent<Button>(mItemObject, name);
        }

        protected Text GetText(string name)
        {
            return WindowBase.GetChildComponent<Text>(mItemObject, name);
        }

        protected RectTransform GetNode(string name)
        {
            return WindowBase.GetChildComponent<RectTransform>(mItemObject, name);
        }
    }
}

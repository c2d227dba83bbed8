/*
 * Window with no code of its own beyond naming its prefab.
 */
using UnityEngine;
using UnityEngine.UI;

namespace JALMEDEX
{
    public sealed class WndMask : Window<WndMask>
    {
        public override string PrefabName { get { return "UI/WndMask"; } }
    }
}

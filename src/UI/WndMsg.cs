/*
 * Window that only supplies its prefab path, UI/WndMsg.
 */
using UnityEngine;
using UnityEngine.UI;

namespace JALMEDEX
{
    public sealed class WndMsg : Window<WndMsg>
    {
        public override string PrefabName { get { return "UI/WndMsg"; } }

    }
}

/*
 * Tips window with no content logic of its own: it only handles a Button_Close click, which hides
 * the window and plays the "Close" sound.
 */
using UnityEngine;

namespace JALMEDEX
{
    /// <summary>
    /// 提示界面
    /// </summary>
    public sealed class WndTips : Window<WndTips>
    {
        public override string PrefabName { get { return "UI/WndTips"; } }

        protected override void OnClicked(GameObject go)
        {
            switch (go.name)
            {
                case "Button_Close":
                    Hide();
                    Helper.PlayAudio("Close", 1);
                    break;
            }
        }
    }
}

/*
 * VIP window that shows the player's current diamond count. OnOpen caches the Text_Diamond label,
 * each OnShow rewrites it from PlayerDataManager, and a Button_Close click hides the window and
 * plays the "Close" sound.
 */
using UnityEngine;
using UnityEngine.UI;

namespace JALMEDEX
{
    /// <summary>
    /// VIP界面
    /// </summary>
    public sealed class WndVIP : Window<WndVIP>
    {
        public override string PrefabName { get { return "UI/WndVIP"; } }

        /// <summary>
        /// Null until OnOpen has run.
        /// </summary>
        public Text att_text_Diamond { get { return m_text_Diamond; } }

        protected override void OnOpen()
        {
            m_text_Diamond = GetText("Text_Diamond");
        }

        protected override void OnShow()
        {
            m_text_Diamond.text = PlayerDataManager.Instance.att_player_cur_diamond.ToString();
        }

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

        Text m_text_Diamond;
    }
}

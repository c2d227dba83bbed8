/*
 * Sign-in window with five fixed day slots. On open it loads two status sprites, wraps each slot's
 * controls in an ItemSignIn set from the NumericalManager sign list, and places a hidden diamond
 * node at the current day's row. A click on any slot button or Button_Get reveals the node and
 * plays WndSignIn_ZS. When that clip completes, SignInZsMotion takes over. GetSign records the
 * claim for the current day and closes the window.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


namespace JALMEDEX
{
    public sealed class WndSignIn : Window<WndSignIn>
    {
        public override string PrefabName { get { return "UI/WndSignIn"; } }

        protected override void OnOpen()
        {
            // Slot 0 holds IconOk, passed as sp1 for claimed days, and slot 1 holds IconTime,
            // passed as sp2 for locked days.
            m_icon_sprites[0] = ResourceManager.Instance.LoadObject("UI/Texture/IconOk", typeof(Sprite)) as Sprite;
            m_icon_sprites[1] = ResourceManager.Instance.LoadObject("UI/Texture/IconTime", typeof(Sprite)) as Sprite;

            // 初始化
            List<SignNumerical> signList = Singleton<NumericalManager>.Instance.GetSignList();
            // The sign list needs at least five entries, one per slot, because it is read with the
            // same index i.
            for (int i = 0; i < m_item_signins.Length;++i)
            {
                Image bg = GetImage("Image_Bg#" + i);
                Image icon = GetImage("Image_Item#" + i);
                Text reTx = GetText("Text_Item#" + i);
                Button bt = GetButton("Button_Item#" + i);
                m_item_signins[i] = new ItemSignIn(bg, icon, reTx, bt);
                m_item_signins[i].setState(signList[i].att_state, signList[i].att_reward1, m_icon_sprites[0], m_icon_sprites[1]);
            }

            m_node_zuanshi = GetNode("Node_Zuanshi");
            m_motion = m_node_zuanshi.GetComponent<SignInZsMotion>();
            // att_cursign_index is 1-based here: day 1 maps to msZuanshiPos[0], which is (0,234),
            // and only the values 1 to 5 fall inside the table.
            m_node_zuanshi.anchoredPosition = msZuanshiPos[PlayerDataManager.Instance.att_cursign_index-1];
            m_node_zuanshi.gameObject.SetActive(false);
        }

        protected override void OnClose()
        {
            for (int i = 0; i < m_icon_sprites.Length; ++i)
            {
                if (m_icon_sprites[i] != null)
                {
                    ResourceManager.Instance.UnloadAsset(m_icon_sprites[i]);
                }
            }
        }

        protected override void OnClicked(GameObject go)
        {
            switch (go.name)
            {
                case "Button_Item#0":
                case "Button_Item#1":
                case "Button_Item#2":
                case "Button_Item#3":
                case "Button_Item#4":
                case "Button_Get":
                    m_node_zuanshi.gameObject.SetActive(true);
                    mAnim.Play("WndSignIn_ZS");
                    break;
            }
        }

        protected override void OnAniCompleted(string name)
        {
            switch (name)
            {
                case "WndSignIn_ZS":
                    {
                        // Once the clip ends, mAnim is disabled and the movement is handed to
                        // m_motion.
                        mAnim.enabled = false;
                        m_motion.Play();
                    }
                    break;
            }
        }

        public void GetSign()
        {
            // Passes the same 0-based day index that is used to position the diamond node.
            PlayerDataManager.Instance.getSign(PlayerDataManager.Instance.att_cursign_index-1);
            Close();
        }

        RectTransform m_node_zuanshi;
        SignInZsMotion m_motion;
        Sprite [] m_icon_sprites = new Sprite[2];
        ItemSignIn[] m_item_signins = new ItemSignIn[5];

        /// <summary>
        /// Anchored positions for the diamond node, one per slot in descending y, indexed by the
        /// current day minus one.
        /// </summary>
        static Vector2[] msZuanshiPos = new Vector2[] {new Vector2(0,234)
        ,new Vector2(0,124)
        ,new Vector2(0,13)
        ,new Vector2(0,-101)
        ,new Vector2(0,-227)
        };

    }

    public sealed class ItemSignIn
    {
        public ItemSignIn(Image bg, Image icon, Text reTx, Button bt)
        {
            m_bg = bg;
            m_icon = icon;
            m_reward = reTx;
            m_button = bt;
        }

        /// <summary>
        /// The reward count is always written. Lock shows the background and sprite sp2 and hides
        /// the button. Geted hides the background and button and shows sp1. Get hides the
        /// background and the icon object and shows the claim button. Any other state changes only
        /// the text.
        /// </summary>
        public void setState(EnumSignState state, int num, Sprite sp1, Sprite sp2)
        {
            m_reward.text = num.ToString();
            switch (state)
            {
                case EnumSignState.e_Ess_Lock:
                    m_bg.gameObject.SetActive(true);
                    m_button.gameObject.SetActive(false);
                    m_icon.overrideSprite = sp2;
                    break;

                case EnumSignState.e_Ess_Geted:
                    m_bg.gameObject.SetActive(false);
                    m_button.gameObject.SetActive(false);
                    m_icon.overrideSprite = sp1;
                    break;

                case EnumSignState.e_Ess_Get:
                    m_bg.gameObject.SetActive(false);
                    m_button.gameObject.SetActive(true);
                    m_icon.gameObject.SetActive(false);
                    break;
            }
        }

        Image m_bg;
        Image m_icon;
        Text m_reward;
        Button m_button;
    }
}

/*
 * Shop window that, on open, loads a fixed set of icon sprites into a name-keyed dictionary and
 * builds one ItemShop per NumericalManager shop entry inside the content grid. OnShow and
 * updateShop lock the shop and copy each entry's state to the item at the same index, so they
 * depend on OnOpen having built at least that many items. OnClose destroys the items, unloads the
 * sprites and empties both collections.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


namespace  JALMEDEX
{
    public sealed class WndShop : Window<WndShop>
    {
        public override string PrefabName { get { return "UI/WndShop"; } }

        #region 游戏内接口
        public Text att_text_Diamond { get { return m_text_Diamond; } }
        public List<ItemShop> att_item_shop_list { get { return m_item_shop_list; } }
        public Dictionary<string, Sprite> att_icon_sprites { get { return m_icon_sprites; } }

        protected override void OnOpen()
        {
            // 金币
            m_text_Diamond = GetText("Text_Diamond");

            // 动态加载Icon。

            for (int i = 0; i < WndShop.spriteNames.Length; ++i)
            {
                Sprite sp = ResourceManager.Instance.LoadObject("UI/Texture/" + WndShop.spriteNames[i], typeof(Sprite)) as Sprite;
                // Add throws on a repeated key, so this loop works only on an empty dictionary,
                // which OnClose keeps true by clearing it.
                m_icon_sprites.Add(WndShop.spriteNames[i], sp);
            }


            m_shop_grid = GetGrid("Grid_Content");
            List<ShopNumerical> shopItemList = Singleton<NumericalManager>.Instance.GetShopList();
            for (int i = 0; i < shopItemList.Count; ++i)
            {
                // Each item is named "Shop-" plus its list position and also receives that
                // position, so the third entry becomes "Shop-2" with index 2.
                ItemShop item = new ItemShop(this, m_shop_grid.gameObject, "Shop-" + i, i);
                item.init(shopItemList[i]);
                m_item_shop_list.Add(item);
            }
        }

        protected override void OnClose()
        {
            for (int i = 0; i < m_item_shop_list.Count; ++i)
            {
                m_item_shop_list[i].Destroy();
            }
            m_item_shop_list.Clear();

            foreach (KeyValuePair<string, Sprite> item in m_icon_sprites)
            {
                // A failed load leaves a null value from the as-cast in the dictionary, and those
                // entries are skipped here.
                if (item.Value != null)
                {
                    ResourceManager.Instance.UnloadAsset(item.Value);
                }
            }
            m_icon_sprites.Clear();
        }

        protected override void OnShow()
        {
            m_text_Diamond.text = PlayerDataManager.Instance.att_player_cur_diamond.ToString();
            PlayerDataManager.Instance.lockShop();
            List<ShopNumerical> shopItemList = Singleton<NumericalManager>.Instance.GetShopList();
            for (int i = 0; i < shopItemList.Count; ++i)
            {
                // Entry i is paired with item i, so a shop list longer than the one used in OnOpen
                // would run past the end of the item list.
                m_item_shop_list[i].setItemShopState(shopItemList[i].att_state);
            }
        }

        protected override void OnClicked(GameObject go)
        {
            switch (go.name)
            {
                case "Button_Close":
                    Hide();
                    Helper.PlayAudio("Close",1);
                    break;
                case "Button_JsAds":
                    Global.OpenVideoAds = 3;
                    Singleton<SDKManager>.Instance.openIncentivizedVideoAds();
                    break;
            }
        }
        #endregion

        #region 游戏外接口
        /// <summary>
        /// Refreshes the item states the same way OnShow does but leaves the diamond label
        /// unchanged.
        /// </summary>
        public void updateShop()
        {
            PlayerDataManager.Instance.lockShop();
            List<ShopNumerical> shopItemList = Singleton<NumericalManager>.Instance.GetShopList();
            for (int i = 0; i < shopItemList.Count; ++i)
            {
                m_item_shop_list[i].setItemShopState(shopItemList[i].att_state);
            }
        }
        #endregion


        static string[] spriteNames = new string[] { "IconDiamond", "IconScore", "IconAds", "Shoppanel_1", "Shoppanel_2", "Shoppanel_3", "Shoppanel_4"};
        List<ItemShop> m_item_shop_list = new List<ItemShop>();
        Text m_text_Diamond;
        GridLayoutGroup m_shop_grid;
        Dictionary<string, Sprite> m_icon_sprites = new Dictionary<string, Sprite>();
    }
}

/*
 * Shows one entry in a shop list: a model or a static image for the item, its price and currency
 * icon, and a buy or select button. The constructor caches the child widgets. init then fills them
 * from a ShopNumerical record, loads the model and sprite through ResourceManager, and applies the
 * record's state. setItemShopState decides which of the lock, buttons, image and model are
 * visible, and can be called again with a new state. Buy and select clicks pass the item's index
 * to PlayerDataManager, and OnDestroy unloads the loaded model and sprite.
 */
using UnityEngine;
using UnityEngine.UI;

namespace JALMEDEX
{
    /// <summary>
    /// 皮肤
    /// </summary>
    public class ItemShop : WindowItem
    {
        /// <summary>
        /// Index passed to PlayerDataManager by both the buy and select clicks, so it must match
        /// the index that manager uses for this item.
        /// </summary>
        int m_index = 0;
        /// <summary>
        /// Instance created in init and parented under m_spine_node; shown in every state except
        /// e_Ss_CanNotBuy.
        /// </summary>
        GameObject m_showModel;                 //武器模型
        /// <summary>
        /// Loaded in init and kept so OnDestroy can unload it; displayed through m_showImage.
        /// </summary>
        Sprite m_sprite;                        //武器图片
        Image m_showImage;                      //武器图像

        /// <summary>
        /// Last state applied by setItemShopState.
        /// </summary>
        EnumShopState m_item_state;
        Image m_image_lock;                     //锁
        Button m_button_buy;                    //购买按钮
        Button m_button_select;                 //选择按钮
        Image m_button_buy_image;               //背景
        Image m_image_lockIcon;                 //花费图标
        Image m_image_buyIcon;                  //按钮花费图标
        Text m_text_lockConsume;                //花费文字
        Text m_text_buyConsume;                 //按钮花费数字
        RectTransform m_spine_node;             //spine节点

        public override string PrefabName
        {
            get { return "UI/ItemShop"; }
        }

        public ItemShop(WindowBase owner, GameObject parent, string rename, int index) : base(owner, parent, rename)
        {
            m_index = index;

            // Widgets are looked up by child name, and OnClicked matches the same button names, so
            // renaming a child in the prefab breaks both.
            m_image_lock = GetImage("Image_Lock");
            m_button_buy = GetButton("Button_Buy");
            m_button_select = GetButton("Button_Select");
            // This is the Image on the buy button itself; init swaps its sprite to give each shop
            // type its own button background.
            m_button_buy_image = m_button_buy.GetComponent<Image>();
            m_image_lockIcon = GetImage("Image_LockIcon");
            m_image_buyIcon = GetImage("Image_BuyIcon");
            m_text_lockConsume = GetText("Text_LockConsume");
            m_text_buyConsume = GetText("Text_BuyConsume");
            m_spine_node = GetNode("Node_Spine");
            m_showImage = GetImage("Image_ShowLock");
        }

        protected override void OnDestroy()
        {
            // Both null checks let an item destroyed before init, when nothing was loaded yet,
            // skip the unload.
            if (m_showModel != null)
            {
                Singleton<ResourceManager>.Instance.UnloadAsset(m_showModel);
            }
            if (m_sprite != null)
            {
                Singleton<ResourceManager>.Instance.UnloadAsset(m_sprite);
            }
        }

        protected override void OnClicked(GameObject go)
        {
            // Dispatch goes by the clicked object's name. This method does not update the item's
            // own display; its visuals change only through setItemShopState.
            switch (go.name)
            {
                case "Button_Buy":
                    {
                        //购买
                        Singleton<PlayerDataManager>.Instance.buyShop(m_index);
                        Helper.PlayAudio("Buy", 1);

                        break;
                    }
                case "Button_Select":
                    {
                        //确认
                        Singleton<PlayerDataManager>.Instance.selectShop(m_index);
                        Helper.PlayAudio("Close", 1);

                        break;
                    }
            }
        }

        /// <summary>
        /// 设置皮肤显示状态
        /// </summary>
        /// <param name="state"></param>
        public void setItemShopState(EnumShopState state)
        {
            // Hiding the lock and both buttons first means each case below only turns on what its
            // state needs, so nothing stays visible from a previous state.
            m_item_state = EnumShopState.e_Ss_Null;
            m_image_lock.gameObject.SetActive(false);
            m_button_buy.gameObject.SetActive(false);
            m_button_select.gameObject.SetActive(false);

            m_item_state = state;
            // m_showModel is dereferenced in every case, so this method needs init to have created
            // the model first. A state not listed here leaves the lock and buttons hidden and the
            // image and model as they were.
            switch (m_item_state)
            {
                // Selected shows the model but neither button, so the item cannot be selected
                // again from here.
                case EnumShopState.e_Ss_Selected:
                    {
                        //武器已经选择
                        m_showImage.gameObject.SetActive(false);
                        m_showModel.gameObject.SetActive(true);
                        break;
                    }
                case EnumShopState.e_Ss_NoSelected:
                    {
                        //武器解锁没有选择
                        m_button_select.gameObject.SetActive(true);
                        m_showImage.gameObject.SetActive(false);
                        m_showModel.gameObject.SetActive(true);
                        break;
                    }
                case EnumShopState.e_Ss_CanBuy:
                    {
                        //武器可以购买
                        m_button_buy.gameObject.SetActive(true);
                        m_showImage.gameObject.SetActive(false);
                        m_showModel.gameObject.SetActive(true);
                        break;
                    }
                // Locked items show the lock and the static image instead of the model.
                case EnumShopState.e_Ss_CanNotBuy:
                    {
                        m_image_lock.gameObject.SetActive(true);
                        m_showImage.gameObject.SetActive(true);
                        m_showModel.gameObject.SetActive(false);
                        break;
                    }
            }
        }

        /// <summary>
        /// 初始化武器
        /// </summary>
        /// <param name="sn"></param>
        public void init(ShopNumerical sn)
        {
            // The type picks the currency icon, the price texts and the buy button background.
            // Types 3 and 5 hide the icons and show a label instead of a price. init only hides
            // these icons and nothing in this class shows them again.
            switch (sn.att_type)
            {
                case EnumShopType.e_St_Type_1:
                    {
                        m_image_lockIcon.overrideSprite = Window<WndShop>.Instance.att_icon_sprites["IconDiamond"];
                        m_image_buyIcon.overrideSprite = Window<WndShop>.Instance.att_icon_sprites["IconDiamond"];
                        m_text_lockConsume.text = sn.att_price.ToString();
                        m_text_buyConsume.text = sn.att_price.ToString();
                        m_button_buy_image.overrideSprite = Window<WndShop>.Instance.att_icon_sprites["Shoppanel_1"];

                        break;
                    }
                case EnumShopType.e_St_Type_2:
                    {
                        m_image_lockIcon.overrideSprite = Window<WndShop>.Instance.att_icon_sprites["IconScore"];
                        m_image_buyIcon.overrideSprite = Window<WndShop>.Instance.att_icon_sprites["IconScore"];
                        m_text_lockConsume.text = sn.att_price.ToString();

                        // Any language value other than "Lang_CN" gets the English text.
                        if (Singleton<PlayerDataManager>.Instance.att_cur_language == "Lang_CN")
                        {
                            m_text_buyConsume.text = "领取";
                        }
                        else
                        {
                            m_text_buyConsume.text = "GET";
                        }
                        (m_text_buyConsume.transform as RectTransform).localPosition = new Vector3(10f, 0f, 0f);
                        m_button_buy_image.overrideSprite = Window<WndShop>.Instance.att_icon_sprites["Shoppanel_2"];
                        break;
                    }
                case EnumShopType.e_St_Type_3:
                    {
                        m_image_lockIcon.gameObject.SetActive(false);
                        m_image_buyIcon.gameObject.SetActive(false);
                        if (Singleton<PlayerDataManager>.Instance.att_cur_language == "Lang_CN")
                        {
                            m_text_lockConsume.text = "签到赠送";
                        }
                        else
                        {
                            m_text_lockConsume.text = "Sign In";
                        }
                        (m_text_lockConsume.transform as RectTransform).localPosition = Vector3.zero;
                        if (Singleton<PlayerDataManager>.Instance.att_cur_language == "Lang_CN")
                        {
                            m_text_buyConsume.text = "领取";
                        }
                        else
                        {
                            m_text_buyConsume.text = "GET";
                        }

                        (m_text_buyConsume.transform as RectTransform).localPosition = Vector3.zero;
                        m_button_buy_image.overrideSprite = Window<WndShop>.Instance.att_icon_sprites["Shoppanel_4"];
                        break;
                    }
                case EnumShopType.e_St_Type_4:
                    {
                        m_image_lockIcon.overrideSprite = Window<WndShop>.Instance.att_icon_sprites["IconAds"];
                        m_image_buyIcon.overrideSprite = Window<WndShop>.Instance.att_icon_sprites["IconAds"];
                        // Ad-type items show a count with an "X" prefix, e.g. a price of 3 shows
                        // "X3".
                        m_text_lockConsume.text = "X" + sn.att_price.ToString();
                        if (Singleton<PlayerDataManager>.Instance.att_cur_language == "Lang_CN")
                        {
                            m_text_buyConsume.text = "领取";
                        }
                        else
                        {
                            m_text_buyConsume.text = "GET";
                        }

                        (m_text_buyConsume.transform as RectTransform).localPosition = new Vector3(10f, 0f, 0f);
                        m_button_buy_image.overrideSprite = Window<WndShop>.Instance.att_icon_sprites["Shoppanel_3"];
                        break;
                    }
                case EnumShopType.e_St_Type_5:
                    {
                        m_image_lockIcon.gameObject.SetActive(false);
                        m_image_buyIcon.gameObject.SetActive(false);
                        if (Singleton<PlayerDataManager>.Instance.att_cur_language == "Lang_CN")
                        {
                            m_text_lockConsume.text = "VIP赠送";
                        }
                        else
                        {
                            m_text_lockConsume.text = "VIP";
                        }
                        (m_text_lockConsume.transform as RectTransform).localPosition = Vector3.zero;
                        if (Singleton<PlayerDataManager>.Instance.att_cur_language == "Lang_CN")
                        {
                            m_text_buyConsume.text = "领取";
                        }
                        else
                        {
                            m_text_buyConsume.text = "GET";
                        }

                        (m_text_buyConsume.transform as RectTransform).localPosition = Vector3.zero;
                        m_button_buy_image.overrideSprite = Window<WndShop>.Instance.att_icon_sprites["Shoppanel_4"];
                        break;
                    }
            }

            // The prefab is loaded from "Player/" plus the record's name and then cloned. The
            // clone is what is parented and shown.
            GameObject go = Singleton<ResourceManager>.Instance.LoadObject("Player/" + sn.att_prefab, typeof(GameObject)) as GameObject;
            m_showModel = GameObject.Instantiate(go);
            RectTransform rt = m_showModel.GetComponent<RectTransform>();
            // anchoredPosition and localScale are set after parenting, so they apply in the spine
            // node's space. Only the vertical offset comes from the record.
            rt.SetParent(m_spine_node);
            rt.anchoredPosition = new Vector2(0f, sn.att_prefabPos);
            // Scales x and y evenly and keeps z at 1.
            rt.localScale = new Vector3(sn.att_prefabScale, sn.att_prefabScale, 1f);


            m_sprite = Singleton<ResourceManager>.Instance.LoadObject("UI/Texture/" + sn.att_sImage, typeof(Sprite)) as Sprite;
            m_showImage.overrideSprite = m_sprite;
            // SetNativeSize runs before scaling, so the scale multiplies the sprite's pixel size.
            // For example, a sprite 200 pixels wide with scale 0.5 shows 100 wide.
            m_showImage.SetNativeSize();
            m_showImage.rectTransform.anchoredPosition = new Vector2(0f, sn.att_sImagePos);
            m_showImage.rectTransform.localScale = new Vector3(sn.att_sImageScale, sn.att_sImageScale, 1f);

            // Runs last because it turns m_showModel and m_showImage on or off, and both must
            // already be created and set up by the code above.
            setItemShopState(sn.att_state);
        }
    }
}

/*
 * Holds one shop item read from JSON: Deserialize fills the id, prefab name, type, price and the
 * position and scale values for the item's image and prefab. The state is not part of the JSON
 * row; it starts at the enum's default and changes only through the public setter, so callers must
 * assign it after loading.
 */
using System;
using UnityEngine;
using LitJson;

namespace JALMEDEX
{
    public sealed class ShopNumerical : IProperty
    {
        #region 属性
        int m_id;
        public int att_id { get { return m_id; } }
        string m_prefab;
        public string att_prefab { get { return m_prefab; } }
        EnumShopType m_type;
        public EnumShopType att_type { get { return m_type; } }
        int m_price;
        public int att_price { get { return m_price; } }
        string m_sImage;
        public string att_sImage { get { return m_sImage; } }
        float m_sImagePos;
        public float att_sImagePos { get { return m_sImagePos; } }
        float m_sImageScale;
        public float att_sImageScale { get { return m_sImageScale; } }
        float m_prefabPos;
        public float att_prefabPos { get { return m_prefabPos; } }
        float m_prefabScale;
        public float att_prefabScale { get { return m_prefabScale; } }
        EnumShopState m_state;
        public EnumShopState att_state
        {
            get { return m_state; }
            set { m_state = value; }
        }


        #endregion

        #region IProperty

        public string DebugName
        {
            get { return string.Empty; }
        }

        public void Deserialize(JsonData jd)
        {
            m_id = Helper.GetIntByJson(jd["Id"]);
            m_prefab = Helper.GetStringByJson(jd["Prefab"]);
            // Type is turned into text and parsed by member name or as a number, so both a JSON
            // string and a JSON number can work; text that is neither a member name nor a number
            // makes Enum.Parse throw, and names must match case exactly.
            m_type = (EnumShopType)Enum.Parse(typeof(EnumShopType), jd["Type"].ToString());
            m_price = Helper.GetIntByJson(jd["Price"]);
            m_sImage = Helper.GetStringByJson(jd["Simage"]);
            m_sImagePos = Helper.GetFloatByJson(jd["SimagePos"]);
            m_sImageScale = Helper.GetFloatByJson(jd["SimageScale"]);
            m_prefabPos = Helper.GetFloatByJson(jd["PrefabPos"]);
            m_prefabScale = Helper.GetFloatByJson(jd["PrefabScale"]);
        }

        /// <summary>
        /// Returns the writer as given; nothing of the item, including its state, is written.
        /// </summary>
        public JsonWriter Serialize(JsonWriter writer)
        {
            return writer;
        }
        #endregion
    }
}

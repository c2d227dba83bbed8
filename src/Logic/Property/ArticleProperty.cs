/*
 * One road piece row: the prefab name, the names of its two link-point nodes, diamond positions,
 * the character's start point and facing, and two link tables. There is one table for each link
 * point the piece can end on. Each table is a list of levels, and each level is a list of
 * ArticleLinkProperty candidates. Deserialize replaces every field from JSON, and Serialize writes
 * the same keys back. ReadLinkMap and WriteLinkMap handle the tables as nested arrays in matching
 * order.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

namespace JALMEDEX
{
    /// <summary>
    /// 柱子属性
    /// </summary>
    public sealed class ArticleProperty : IProperty
    {
        /// <summary>
        /// 柱子预制体在Resources下的目录
        /// </summary>
        public static readonly string PrefabPath = "Article/";

        private int m_ID;
        private string m_Prefab = string.Empty;
        private string m_PointFirstName = string.Empty;
        private string m_PointSecondName = string.Empty;
        /// <summary>
        /// The lists start empty, so a row that was never loaded can still be iterated without null
        /// checks.
        /// </summary>
        private List<Vector3> m_DiamondsPosList = new List<Vector3>();
        private Vector3 m_PlayerOrigin = Vector3.zero;
        private EnumApDirection m_PlayerDir = EnumApDirection.e_EadUp;
        /// <summary>
        /// The outer index is the level; the inner list holds the candidates for that level.
        /// </summary>
        private List<List<ArticleLinkProperty>> m_ArticlLinkPointFirstMap = new List<List<ArticleLinkProperty>>();
        private List<List<ArticleLinkProperty>> m_ArticlLinkPointSecondMap = new List<List<ArticleLinkProperty>>();

        public int ID
        {
            get { return m_ID; }
            set { m_ID = value; }
        }

        /// <summary>
        /// 预制体名
        /// </summary>
        public string Prefab
        {
            get { return m_Prefab; }
            set { m_Prefab = value; }
        }

        /// <summary>
        /// 第一个连接点的节点名
        /// </summary>
        public string PointFirstName
        {
            get { return m_PointFirstName; }
            set { m_PointFirstName = value; }
        }

        /// <summary>
        /// 第二个连接点的节点名
        /// </summary>
        public string PointSecondName
        {
            get { return m_PointSecondName; }
            set { m_PointSecondName = value; }
        }

        /// <summary>
        /// 钻石位置（柱子的本地坐标）
        /// </summary>
        public List<Vector3> DiamondsPosList
        {
            get { return m_DiamondsPosList; }
            set { m_DiamondsPosList = value; }
        }

        /// <summary>
        /// 作为第一块时角色的出生点
        /// </summary>
        public Vector3 PlayerOrigin
        {
            get { return m_PlayerOrigin; }
            set { m_PlayerOrigin = value; }
        }

        /// <summary>
        /// 作为第一块时角色的朝向
        /// </summary>
        public EnumApDirection PlayerDir
        {
            get { return m_PlayerDir; }
            set { m_PlayerDir = value; }
        }

        /// <summary>
        /// 结束于第一个连接点时可接的柱子，按等级
        /// </summary>
        public List<List<ArticleLinkProperty>> ArticlLinkPointFirstMap
        {
            get { return m_ArticlLinkPointFirstMap; }
            set { m_ArticlLinkPointFirstMap = value; }
        }

        /// <summary>
        /// 结束于第二个连接点时可接的柱子，按等级
        /// </summary>
        public List<List<ArticleLinkProperty>> ArticlLinkPointSecondMap
        {
            get { return m_ArticlLinkPointSecondMap; }
            set { m_ArticlLinkPointSecondMap = value; }
        }

        #region IProperty
        public string DebugName
        {
            get { return "Article Pro"; }
        }

        public void Deserialize(JsonData jd)
        {
            m_ID = Helper.GetIntByJson(jd["ID"]);
            m_Prefab = Helper.GetStringByJson(jd["Prefab"]);
            m_PointFirstName = Helper.GetStringByJson(jd["PointFirstName"]);
            m_PointSecondName = Helper.GetStringByJson(jd["PointSecondName"]);
            // A new list, so loading a row a second time does not keep the old diamonds.
            m_DiamondsPosList = new List<Vector3>();
            JsonData diamonds = jd["DiamondsPosList"];
            for (int i = 0; i < diamonds.Count; ++i)
            {
                m_DiamondsPosList.Add(Helper.GetVector3ByJson(diamonds[i]));
            }
            m_PlayerOrigin = Helper.GetVector3ByJson(jd["PlayerOrigin"]);
            // Read by enum name, e.g. "e_EadLeft". Any other text makes Enum.Parse throw
            // ArgumentException, and Serialize writes the name back.
            m_PlayerDir = (EnumApDirection)Enum.Parse(typeof(EnumApDirection), jd["PlayerDir"].ToString());
            // Each table entry is itself a JSON object, read by ArticleLinkProperty.Deserialize
            // inside ReadLinkMap.
            m_ArticlLinkPointFirstMap = ReadLinkMap(jd["ArticlLinkPointFirstMap"]);
            m_ArticlLinkPointSecondMap = ReadLinkMap(jd["ArticlLinkPointSecondMap"]);
        }

        public JsonWriter Serialize(JsonWriter writer)
        {
            writer.WriteObjectStart();
            Helper.WriterJsonValue(ref writer, "ID", m_ID);
            Helper.WriterJsonValue(ref writer, "Prefab", m_Prefab);
            Helper.WriterJsonValue(ref writer, "PointFirstName", m_PointFirstName);
            Helper.WriterJsonValue(ref writer, "PointSecondName", m_PointSecondName);
            Helper.WriterJsonValue(ref writer, "DiamondsPosList", m_DiamondsPosList);
            Helper.WriterJsonValue(ref writer, "PlayerOrigin", m_PlayerOrigin);
            Helper.WriterJsonValue(ref writer, "PlayerDir", m_PlayerDir.ToString());
            WriteLinkMap(writer, "ArticlLinkPointFirstMap", m_ArticlLinkPointFirstMap);
            WriteLinkMap(writer, "ArticlLinkPointSecondMap", m_ArticlLinkPointSecondMap);
            writer.WriteObjectEnd();

            return writer;
        }
        #endregion

        /// <summary>
        /// Example: [[a, b], []] gives level 0 with two links and level 1 as an empty list. Empty
        /// levels are kept, so level numbers in the JSON and in the list stay the same.
        /// </summary>
        private static List<List<ArticleLinkProperty>> ReadLinkMap(JsonData jd)
        {
            List<List<ArticleLinkProperty>> map = new List<List<ArticleLinkProperty>>();
            for (int lv = 0; lv < jd.Count; ++lv)
            {
                List<ArticleLinkProperty> links = new List<ArticleLinkProperty>();
                for (int i = 0; i < jd[lv].Count; ++i)
                {
                    ArticleLinkProperty link = new ArticleLinkProperty();
                    link.Deserialize(jd[lv][i]);
                    links.Add(link);
                }
                map.Add(links);
            }
            return map;
        }

        /// <summary>
        /// Writes the key, then one inner array per level. Each link's Serialize adds a whole
        /// object, so ReadLinkMap reads the output back in the same order.
        /// </summary>
        private static void WriteLinkMap(JsonWriter writer, string name, List<List<ArticleLinkProperty>> map)
        {
            writer.WritePropertyName(name);
            writer.WriteArrayStart();
            for (int lv = 0; lv < map.Count; ++lv)
            {
                writer.WriteArrayStart();
                for (int i = 0; i < map[lv].Count; ++i)
                {
                    map[lv][i].Serialize(writer);
                }
                writer.WriteArrayEnd();
            }
            writer.WriteArrayEnd();
        }
    }
}

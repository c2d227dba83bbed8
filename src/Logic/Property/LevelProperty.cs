/*
 * Holds one level's tuning values: the player's starting level, the map origin, the distance and
 * combo scoring factors, and the IDs of articles created at the start. EditorProperty attributes
 * expose each value to an editor under a label and a value type. Deserialize reads the values from
 * a JSON object using the same key names that Serialize writes, so the two key lists must be kept
 * in step for saved data to load back.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;


namespace JALMEDEX
{
    /// <summary>
    /// 关卡属性
    /// </summary>
    public sealed class LevelProperty : IProperty
    {
        private int m_PlayerInitialLv;
        /// <summary>
        /// Stays at the world origin until it is set or loaded from JSON.
        /// </summary>
        private Vector3 m_RootPos = Vector3.zero;

        /// <summary>
        /// Each of the three factors starts at 1.0, and keeps that value until the setter or
        /// Deserialize replaces it.
        /// </summary>
        private float m_DisRatio = 1.0f;
        private float m_PerfactRatio = 1.0f;
        private float m_PerfactAddRatio = 1.0f;

        /// <summary>
        /// Starts as an empty list, but the setter and Deserialize swap in a new reference, so code
        /// still holding the old list will not see later changes.
        /// </summary>
        private List<string> m_InitArticleIdList = new List<string>();

        /// <summary>
		/// 玩家开始的等级
		/// </summary>
        [EditorProperty("玩家初始等级", EnumPropertyType.e_Pt_Int)]
        public int PlayerInitialLv
        {
            get { return m_PlayerInitialLv; }
            set { m_PlayerInitialLv = value; }
        }

        /// <summary>
        /// 地图的原点坐标
        /// </summary>
        [EditorProperty("地图原点坐标", EnumPropertyType.e_Pt_Vector3)]
        public Vector3 RootPos
        {
            get { return m_RootPos; }
            set { m_RootPos = value; }
        }

        /// <summary>
        /// 玩家根据行走路程加分的系数
        /// </summary>
        [EditorProperty("路程系数", EnumPropertyType.e_Pt_Float)]
        public float DisRatio
        {
            get { return m_DisRatio; }
            set { m_DisRatio = value; }
        }

        /// <summary>
		/// 连击得分系数
		/// </summary>
        [EditorProperty("连击分系数", EnumPropertyType.e_Pt_Float)]
        public float PerfactRatio
        {
            get { return m_PerfactRatio; }
            set { m_PerfactRatio = value; }
        }

        /// <summary>
		///  连击得分每次叠加
		/// </summary>
        [EditorProperty("连击分加成", EnumPropertyType.e_Pt_Float)]
        public float PerfactAddRatio
        {
            get { return m_PerfactAddRatio; }
            set { m_PerfactAddRatio = value; }
        }

        /// <summary>
        /// 初始生成的组件ID列表
        /// </summary>
        [EditorProperty("初始生成的组件ID列表", EnumPropertyType.e_Pt_StringList)]
        public List<string> InitArticleIdList
        {
            get { return m_InitArticleIdList; }
            set { m_InitArticleIdList = value; }
        }

        #region IProperty
        public string DebugName
        {
            // Returns a fixed label for this property block.
            get { return "Level Pro"; }
        }

        /// <summary>
        /// Overwrites all six fields from the keys that Serialize writes.
        /// </summary>
        public void Deserialize(JsonData jd)
        {
            m_PlayerInitialLv = Helper.GetIntByJson(jd["PlayerInitialLv"]);
            m_RootPos = Helper.GetVector3ByJson(jd["RootPos"]);
            m_DisRatio = Helper.GetFloatByJson(jd["DisRatio"]);
            m_PerfactRatio = Helper.GetFloatByJson(jd["PerfactRatio"]);
            m_PerfactAddRatio = Helper.GetFloatByJson(jd["PerfactAddRatio"]);
            m_InitArticleIdList = Helper.GetListStringByJson(jd["InitArticleIdList"]);
        }

        /// <summary>
        /// Emits a single JSON object and returns the same writer, so the caller can keep writing
        /// after it.
        /// </summary>
        public JsonWriter Serialize(JsonWriter writer)
        {
            writer.WriteObjectStart();
            Helper.WriterJsonValue(ref writer, "PlayerInitialLv", m_PlayerInitialLv);
            Helper.WriterJsonValue(ref writer, "RootPos", m_RootPos);
            Helper.WriterJsonValue(ref writer, "DisRatio", m_DisRatio);
            Helper.WriterJsonValue(ref writer, "PerfactRatio", m_PerfactRatio);
            Helper.WriterJsonValue(ref writer, "PerfactAddRatio", m_PerfactAddRatio);
            Helper.WriterJsonValue(ref writer, "InitArticleIdList", m_InitArticleIdList);
            writer.WriteObjectEnd();

            return writer;
        }
        #endregion
    }
}

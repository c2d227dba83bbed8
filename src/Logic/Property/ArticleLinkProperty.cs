/*
 * One candidate link: which piece can follow, with what chance, and from which of its link points
 * it starts. It reads and writes itself as one JSON object with the keys ID, Probability and
 * LinkPointTy.
 */
using System;
using LitJson;

namespace JALMEDEX
{
    /// <summary>
    /// 柱子连接属性：可接上的柱子及其概率
    /// </summary>
    public sealed class ArticleLinkProperty : IProperty
    {
        private int m_ID;
        private float m_Probability;
        private EnumLinkPointTy m_LinkPointTy = EnumLinkPointTy.e_Point_1;

        /// <summary>
        /// 接上的柱子ID
        /// </summary>
        public int ID
        {
            get { return m_ID; }
            set { m_ID = value; }
        }

        /// <summary>
        /// 概率（百分比）
        /// </summary>
        public float Probability
        {
            get { return m_Probability; }
            set { m_Probability = value; }
        }

        /// <summary>
        /// 接上的柱子从哪个连接点开始
        /// </summary>
        public EnumLinkPointTy LinkPointTy
        {
            get { return m_LinkPointTy; }
            set { m_LinkPointTy = value; }
        }

        #region IProperty
        public string DebugName
        {
            get { return "Article Link Pro"; }
        }

        public void Deserialize(JsonData jd)
        {
            m_ID = Helper.GetIntByJson(jd["ID"]);
            m_Probability = Helper.GetFloatByJson(jd["Probability"]);
            // The link point is stored by its enum name, such as "e_Point_2". Enum.Parse throws
            // ArgumentException on any other text, and Serialize writes the same name back.
            m_LinkPointTy = (EnumLinkPointTy)Enum.Parse(typeof(EnumLinkPointTy), jd["LinkPointTy"].ToString());
        }

        public JsonWriter Serialize(JsonWriter writer)
        {
            writer.WriteObjectStart();
            Helper.WriterJsonValue(ref writer, "ID", m_ID);
            Helper.WriterJsonValue(ref writer, "Probability", m_Probability);
            Helper.WriterJsonValue(ref writer, "LinkPointTy", m_LinkPointTy.ToString());
            writer.WriteObjectEnd();

            // Returns the same writer so the caller can go on writing, as WriteLinkMap does for
            // each link in an array.
            return writer;
        }
        #endregion
    }
}

/*
 * Holds one row of a localization table: Deserialize copies the Key, EN and CN entries of a JSON
 * object into private fields, and only the getters expose them afterwards, so a loaded row never
 * changes.
 */
using UnityEngine;
using LitJson;

/// <summary>
/// 本地化文字
/// </summary>
namespace JALMEDEX
{
    public sealed class LocalizationNumerical : IProperty
    {
        #region 属性
        string m_key;
        public string att_key { get { return m_key; } }
        string m_En;
        public string att_En { get { return m_En; } }
        string m_Cn;
        public string att_Cn { get { return m_Cn; } }


        #endregion

        #region IProperty

        public string DebugName
        {
            get { return string.Empty; }
        }

        public void Deserialize(JsonData jd)
        {
            m_key = Helper.GetStringByJson(jd["Key"]);
            m_En = Helper.GetStringByJson(jd["EN"]);
            m_Cn = Helper.GetStringByJson(jd["CN"]);
        }

        /// <summary>
        /// Returns the writer untouched, so serializing this record writes nothing.
        /// </summary>
        public JsonWriter Serialize(JsonWriter writer)
        {
            return writer;
        }
        #endregion
    }
}

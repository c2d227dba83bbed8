/*
 * Holds one Sign row read from JSON: Deserialize fills the id and the two reward values, and the
 * getters only read them back.
 */
using UnityEngine;
using LitJson;

namespace JALMEDEX
{
    public sealed class SignNumerical : IProperty
    {
        #region 属性
        int m_id;
        public int att_id { get { return m_id; } }
        int m_reward1;
        public int att_reward1 { get { return m_reward1; } }
        int m_reward2;
        public int att_reward2 { get { return m_reward2; } }
        /// <summary>
        /// Not read by Deserialize, so it holds the enum's default value until a caller assigns it
        /// at run time.
        /// </summary>
        EnumSignState m_state;
        public EnumSignState att_state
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
            m_reward1 = Helper.GetIntByJson(jd["Reward1"]);
            m_reward2 = Helper.GetIntByJson(jd["Reward2"]);
        }

        /// <summary>
        /// Writes nothing, so a state set at run time is not saved by this method.
        /// </summary>
        public JsonWriter Serialize(JsonWriter writer)
        {
            return writer;
        }
        #endregion
    }
}

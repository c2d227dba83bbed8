/*
 * Holds one row of per-level player tuning read from JSON. Deserialize fills the level number and
 * four float values once, and the getters only read them back, so an instance stays fixed after
 * loading and can be shared by any code that looks up a level.
 */
using UnityEngine;
using LitJson;

/// <summary>
/// 玩家等级信息
/// </summary>
namespace JALMEDEX
{
    public sealed class PlayerLvNumerical : IProperty
    {
        #region 属性
        int m_lv;
        public int att_lv { get { return m_lv; } }
        float m_acceleration;
        public float att_acceleration { get { return m_acceleration; } }
        float m_max_speed;
        public float att_max_speed { get { return m_max_speed; } }
        float m_base_angle_time;
        public float att_base_angle_time { get { return m_base_angle_time; } }
        float m_prefact_offset_time;
        public float att_prefact_offset_time { get { return m_prefact_offset_time; } }


        #endregion

        #region IProperty

        public string DebugName
        {
            get { return string.Empty; }
        }

        /// <summary>
        /// Looks each value up by these exact key names, with the int and float conversion left to
        /// the Helper methods.
        /// </summary>
        public void Deserialize(JsonData jd)
        {
            m_lv = Helper.GetIntByJson(jd["Lv"]);
            m_acceleration = Helper.GetFloatByJson(jd["Acceleration"]);
            m_max_speed = Helper.GetFloatByJson(jd["MaxSpeed"]);
            m_base_angle_time = Helper.GetFloatByJson(jd["BaseAngleTime"]);
            m_prefact_offset_time = Helper.GetFloatByJson(jd["PrefactOffsetTime"]);
        }

        /// <summary>
        /// Writes nothing and hands the same writer back.
        /// </summary>
        public JsonWriter Serialize(JsonWriter writer)
        {
            return writer;
        }
        #endregion
    }
}

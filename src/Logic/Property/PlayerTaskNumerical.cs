/*
 * Holds one task definition read from JSON together with the player's progress on it. Deserialize
 * fills the fixed fields: id, type, two descriptions, step count and the two diamond values. State
 * and current step are not read from JSON; they change only through their public setters, so a
 * freshly loaded task starts with the enum's default state and a current step of zero.
 */
using System;
using UnityEngine;
using LitJson;

/// <summary>
/// 玩家任务信息
/// </summary>
namespace JALMEDEX
{
    public sealed class PlayerTaskNumerical : IProperty
    {
        #region 属性
        int m_id;
        public int att_id { get { return m_id; } }
        EnumTaskType m_type;
        public EnumTaskType att_type { get { return m_type; } }
        String m_describe;
        public String att_describe { get { return m_describe; } }
        String m_describe_en;
        public String att_describe_en { get { return m_describe_en; } }
        int m_step;
        public int att_step { get { return m_step; } }
        int m_reward_diamond;
        public int att_reward_diamond { get { return m_reward_diamond; } }
        int m_skip_diamond;
        public int att_skip_diamond { get { return m_skip_diamond; } }
        EnumTaskState m_state;
        public EnumTaskState att_state
        {
            get { return m_state; }
            set { m_state = value; }
        }
        int m_cur_step = 0;
        public int att_cur_step
        {
            get { return m_cur_step; }
            set { m_cur_step = value; }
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
            // Enum.Parse matches the Type text against member names case-sensitively and also
            // accepts a numeric string such as "1", which is cast even if no member has that
            // value; any other text throws ArgumentException.
            m_type = (EnumTaskType)Enum.Parse(typeof(EnumTaskType), jd["Type"].ToString());
            m_describe = Helper.GetStringByJson(jd["Describe"]);
            m_describe_en = Helper.GetStringByJson(jd["Describe2"]);
            m_step = Helper.GetIntByJson(jd["Step"]);
            m_reward_diamond = Helper.GetIntByJson(jd["RewardDiamond"]);
            m_skip_diamond = Helper.GetIntByJson(jd["SkipDiamond"]);
        }

        /// <summary>
        /// Returns the writer as given, so neither the definition nor the progress is written.
        /// </summary>
        public JsonWriter Serialize(JsonWriter writer)
        {
            return writer;
        }
        #endregion
    }
}

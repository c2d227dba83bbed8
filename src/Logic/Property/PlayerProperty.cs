/*
 * A character skin row read from JSON. Its keys are the field names without m_, such as
 * "drift_angle". Values are set only by Deserialize and are exposed through read-only att_
 * properties. Serialize mirrors Deserialize key for key.
 */
using LitJson;
using UnityEngine;

namespace JALMEDEX
{
    /// <summary>
    /// 角色属性
    /// </summary>
    public sealed class PlayerProperty : IProperty
    {
        #region 属性
        /// <summary>
        /// Read as a string by Deserialize, though it holds a skin number.
        /// </summary>
        string m_id;
        public string att_id { get { return m_id; } }               //皮肤编号（从1开始）
        string m_role_name;
        public string att_role_name { get { return m_role_name; } } //角色预制体名
        string m_node_name;
        public string att_node_name { get { return m_node_name; } } //漂移时转动的节点名
        string m_spine_name;
        public string att_spine_name { get { return m_spine_name; } } //spine节点名
        string m_track_name;
        public string att_track_name { get { return m_track_name; } } //拖尾预制体名（Fx下）
        /// <summary>
        /// A Vector3, read and written through the Helper vector calls.
        /// </summary>
        Vector3 m_track_pos;
        public Vector3 att_track_pos { get { return m_track_pos; } } //拖尾在spine节点下的位置
        float m_fixed_time;
        public float att_fixed_time { get { return m_fixed_time; } } //出弯校正方向的时间
        float m_drift_time;
        public float att_drift_time { get { return m_drift_time; } } //进入漂移的时间
        float m_drift_angle;
        public float att_drift_angle { get { return m_drift_angle; } } //漂移角度
        float m_shake_time;
        public float att_shake_time { get { return m_shake_time; } } //出弯摆动时间
        float m_shake_speed;
        public float att_shake_speed { get { return m_shake_speed; } } //出弯摆动速度
        float m_sprint_speed;
        public float att_sprint_speed { get { return m_sprint_speed; } } //冲刺加速度
        #endregion

        #region IProperty
        public string DebugName
        {
            get { return "Player Pro"; }
        }

        /// <summary>
        /// Overwrites every field from its key. Before this runs, the strings are null and the
        /// numbers are zero, since the fields have no initial values.
        /// </summary>
        public void Deserialize(JsonData jd)
        {
            m_id = Helper.GetStringByJson(jd["id"]);
            m_role_name = Helper.GetStringByJson(jd["role_name"]);
            m_node_name = Helper.GetStringByJson(jd["node_name"]);
            m_spine_name = Helper.GetStringByJson(jd["spine_name"]);
            m_track_name = Helper.GetStringByJson(jd["track_name"]);
            m_track_pos = Helper.GetVector3ByJson(jd["track_pos"]);
            m_fixed_time = Helper.GetFloatByJson(jd["fixed_time"]);
            m_drift_time = Helper.GetFloatByJson(jd["drift_time"]);
            m_drift_angle = Helper.GetFloatByJson(jd["drift_angle"]);
            m_shake_time = Helper.GetFloatByJson(jd["shake_time"]);
            m_shake_speed = Helper.GetFloatByJson(jd["shake_speed"]);
            m_sprint_speed = Helper.GetFloatByJson(jd["sprint_speed"]);
        }

        /// <summary>
        /// Writes one JSON object in the same key order as Deserialize, then returns the writer so
        /// the caller can continue.
        /// </summary>
        public JsonWriter Serialize(JsonWriter writer)
        {
            writer.WriteObjectStart();
            Helper.WriterJsonValue(ref writer, "id", m_id);
            Helper.WriterJsonValue(ref writer, "role_name", m_role_name);
            Helper.WriterJsonValue(ref writer, "node_name", m_node_name);
            Helper.WriterJsonValue(ref writer, "spine_name", m_spine_name);
            Helper.WriterJsonValue(ref writer, "track_name", m_track_name);
            Helper.WriterJsonValue(ref writer, "track_pos", m_track_pos);
            Helper.WriterJsonValue(ref writer, "fixed_time", m_fixed_time);
            Helper.WriterJsonValue(ref writer, "drift_time", m_drift_time);
            Helper.WriterJsonValue(ref writer, "drift_angle", m_drift_angle);
            Helper.WriterJsonValue(ref writer, "shake_time", m_shake_time);
            Helper.WriterJsonValue(ref writer, "shake_speed", m_shake_speed);
            Helper.WriterJsonValue(ref writer, "sprint_speed", m_sprint_speed);
            writer.WriteObjectEnd();

            return writer;
        }
        #endregion
    }
}

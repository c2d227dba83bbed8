/*
 * Static helpers: a depth-first search for a named descendant, parenting with a reset local pose,
 * thin wrappers over AudioManager, and LitJson read and write helpers. The JSON readers parse each
 * value's text with the invariant culture, so numbers read the same whatever the device's locale.
 * The writers emit a property name followed by its value. Vectors are written as three-element
 * arrays, which GetVector3ByJson reads back in the same x, y, z order.
 */
using System.Collections.Generic;
using System.Globalization;
using LitJson;
using UnityEngine;

namespace JALMEDEX
{
    /// <summary>
    /// 工具函数
    /// </summary>
    public static class Helper
    {
        /// <summary>
        /// 在子孙节点中按名字查找（深度优先）
        /// </summary>
        /// <param name="includeInactive">是否查找未激活的节点</param>
        public static Transform Find(Transform parent, string name, bool includeInactive = true)
        {
            // Pre-order depth-first search: a child is checked, then its whole subtree, before its
            // next sibling, so the first match in that order wins over a shallower one later.
            // Example: children A (with grandchild "X") and B named "X" return the grandchild
            // under A.
            for (int i = 0; i < parent.childCount; ++i)
            {
                Transform child = parent.GetChild(i);
                // An inactive child is skipped together with its whole subtree, so nothing beneath
                // it can be found either.
                if (!includeInactive && !child.gameObject.activeSelf)
                {
                    continue;
                }
                if (child.name == name)
                {
                    return child;
                }
                Transform found = Find(child, name, includeInactive);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        /// <summary>
        /// 挂到父节点下，位置、旋转归零
        /// </summary>
        public static void AddChild(GameObject child, GameObject parent)
        {
            // SetParent keeps the world position by default; the next two lines then place the
            // child at the parent's origin. Local scale is not reset.
            child.transform.SetParent(parent.transform);
            child.transform.localPosition = Vector3.zero;
            child.transform.localRotation = Quaternion.identity;
        }

        #region 声音
        /// <summary>
        /// 播放音效
        /// </summary>
        /// <param name="channel">音效通道，同一通道的音效互相打断</param>
        public static void PlayAudio(string name, int channel = 1)
        {
            Singleton<AudioManager>.Instance.PlayAudio(name, channel);
        }

        /// <summary>
        /// 停止声音
        /// </summary>
        /// <param name="isBgm">true：背景音乐；false：音效</param>
        public static void StopAudio(string name, bool isBgm)
        {
            Singleton<AudioManager>.Instance.StopAudio(name, isBgm);
        }

        public static void PlayBgm(string name)
        {
            Singleton<AudioManager>.Instance.PlayBgm(name);
        }
        #endregion

        #region Json读取
        public static string GetStringByJson(JsonData jd)
        {
            return jd.ToString();
        }

        public static int GetIntByJson(JsonData jd)
        {
            // int.Parse throws FormatException for text that is not a whole number, such as "1.5".
            return int.Parse(jd.ToString(), NumberStyles.Integer, CultureInfo.InvariantCulture);
        }

        public static float GetFloatByJson(JsonData jd)
        {
            // With the invariant culture, "1.5" parses as one and a half even on devices whose
            // locale uses a comma as the decimal separator.
            return float.Parse(jd.ToString(), NumberStyles.Float, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// [x,y,z]
        /// </summary>
        public static Vector3 GetVector3ByJson(JsonData jd)
        {
            // Expects at least three entries; any entry after the third is ignored.
            return new Vector3(GetFloatByJson(jd[0]), GetFloatByJson(jd[1]), GetFloatByJson(jd[2]));
        }

        public static List<string> GetListStringByJson(JsonData jd)
        {
            List<string> list = new List<string>();
            for (int i = 0; i < jd.Count; ++i)
            {
                list.Add(jd[i].ToString());
            }
            return list;
        }
        #endregion

        #region Json写入
        /// <summary>
        /// The writer is passed by ref but never reassigned. Each overload writes a name and value
        /// pair, so it must be called while the writer is inside an object.
        /// </summary>
        public static void WriterJsonValue(ref JsonWriter writer, string name, int value)
        {
            writer.WritePropertyName(name);
            writer.Write(value);
        }

        public static void WriterJsonValue(ref JsonWriter writer, string name, float value)
        {
            writer.WritePropertyName(name);
            writer.Write(value);
        }

        public static void WriterJsonValue(ref JsonWriter writer, string name, string value)
        {
            writer.WritePropertyName(name);
            writer.Write(value);
        }

        public static void WriterJsonValue(ref JsonWriter writer, string name, Vector3 value)
        {
            writer.WritePropertyName(name);
            WriteVector3(writer, value);
        }

        /// <summary>
        /// An empty list writes an empty array []; a null list throws at value.Count.
        /// </summary>
        public static void WriterJsonValue(ref JsonWriter writer, string name, List<string> value)
        {
            writer.WritePropertyName(name);
            writer.WriteArrayStart();
            for (int i = 0; i < value.Count; ++i)
            {
                writer.Write(value[i]);
            }
            writer.WriteArrayEnd();
        }

        /// <summary>
        /// Produces an array of arrays; two vectors become [[x,y,z],[x,y,z]].
        /// </summary>
        public static void WriterJsonValue(ref JsonWriter writer, string name, List<Vector3> value)
        {
            writer.WritePropertyName(name);
            writer.WriteArrayStart();
            for (int i = 0; i < value.Count; ++i)
            {
                WriteVector3(writer, value[i]);
            }
            writer.WriteArrayEnd();
        }

        private static void WriteVector3(JsonWriter writer, Vector3 value)
        {
            writer.WriteArrayStart();
            writer.Write(value.x);
            writer.Write(value.y);
            writer.Write(value.z);
            writer.WriteArrayEnd();
        }
        #endregion
    }
}

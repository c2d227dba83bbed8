/*
 * A table row that loads itself from LitJson data and writes itself back.
 */
using LitJson;

namespace JALMEDEX
{
    /// <summary>
    /// 数据表的一行
    /// </summary>
    public interface IProperty
    {
        string DebugName { get; }

        void Deserialize(JsonData jd);

        JsonWriter Serialize(JsonWriter writer);
    }
}

// Stand-in for LitJson's LitJson.JsonWriter (the library is not here; Newtonsoft.Json writes the text).
using System.IO;
using Newtonsoft.Json;

namespace LitJson
{
    public class JsonWriter
    {
        private readonly StringWriter m_text = new StringWriter(System.Globalization.CultureInfo.InvariantCulture);
        private readonly JsonTextWriter m_writer;

        public JsonWriter()
        {
            m_writer = new JsonTextWriter(m_text);
        }

        public void WriteObjectStart()
        {
            m_writer.WriteStartObject();
        }

        public void WriteObjectEnd()
        {
            m_writer.WriteEndObject();
        }

        public void WriteArrayStart()
        {
            m_writer.WriteStartArray();
        }

        public void WriteArrayEnd()
        {
            m_writer.WriteEndArray();
        }

        public void WritePropertyName(string property_name)
        {
            m_writer.WritePropertyName(property_name);
        }

        public void Write(int number)
        {
            m_writer.WriteValue(number);
        }

        public void Write(float number)
        {
            m_writer.WriteValue(number);
        }

        public void Write(string str)
        {
            m_writer.WriteValue(str);
        }

        public override string ToString()
        {
            m_writer.Flush();
            return m_text.ToString();
        }
    }
}

// Stand-in for LitJson's LitJson.JsonData (the library is not here; Newtonsoft.Json reads the text).
using System.Collections.Generic;
using System.Globalization;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace LitJson
{
    // One node of a JSON document: an object, an array, a string, a number or a bool.
    public class JsonData
    {
        private readonly JToken m_token;

        internal JsonData(JToken token)
        {
            m_token = token;
        }

        // A JSON null gives a null node, as LitJson does.
        internal static JsonData Wrap(JToken token)
        {
            if (token == null || token.Type == JTokenType.Null)
            {
                return null;
            }
            return new JsonData(token);
        }

        public JsonData this[string prop_name]
        {
            get
            {
                JToken value;
                if (!(m_token is JObject obj) || !obj.TryGetValue(prop_name, out value))
                {
                    // On a node that is not an object, LitJson throws InvalidOperationException
                    // instead.
                    throw new KeyNotFoundException("The given key '" + prop_name + "' was not present in the JSON object.");
                }
                return Wrap(value);
            }
        }

        public JsonData this[int index]
        {
            get
            {
                if (!(m_token is JArray array))
                {
                    throw new System.InvalidOperationException("Instance of JsonData is not an array");
                }
                return Wrap(array[index]);
            }
        }

        public int Count
        {
            get
            {
                if (m_token is JContainer container)
                {
                    return container.Count;
                }
                throw new System.InvalidOperationException("Instance of JsonData is not a collection");
            }
        }

        // A string gives its text, a number or bool its invariant text, an object or array its JSON.
        public override string ToString()
        {
            if (m_token is JValue value)
            {
                return System.Convert.ToString(value.Value, CultureInfo.InvariantCulture);
            }
            // LitJson gives "JsonData object" or "JsonData array" here, not JSON.
            return m_token.ToString(Formatting.None);
        }
    }
}

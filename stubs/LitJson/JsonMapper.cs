// Stand-in for LitJson's LitJson.JsonMapper (the library is not here; Newtonsoft.Json does the work).
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace LitJson
{
    public class JsonMapper
    {
        // Lists and nested objects are replaced, not filled in, and strings stay text, as LitJson does.
        private static readonly JsonSerializerSettings sm_settings = new JsonSerializerSettings
        {
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            DateParseHandling = DateParseHandling.None,
        };

        public static JsonData ToObject(string json)
        {
            using (JsonTextReader reader = new JsonTextReader(new StringReader(json)))
            {
                reader.DateParseHandling = DateParseHandling.None;
                return JsonData.Wrap(JToken.ReadFrom(reader));
            }
        }

        // Public fields of T (and its nested classes) are set from the members of the same name.
        public static T ToObject<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json, sm_settings);
        }

        public static string ToJson(object obj)
        {
            return JsonConvert.SerializeObject(obj, sm_settings);
        }
    }
}

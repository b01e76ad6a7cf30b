// Stand-in for JsonFx.Json: reading hands on to Newtonsoft.Json.
using Newtonsoft.Json;

namespace JsonFx.Json
{
    public class JsonReader
    {
        public static T Deserialize<T>(string value) => JsonConvert.DeserializeObject<T>(value);
    }
}

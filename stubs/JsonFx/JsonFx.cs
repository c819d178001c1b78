// Stand-in for JsonFx (Pathfinding.Serialization.JsonFx): reads and writes JSON through Newtonsoft.Json
// (public properties and fields, nulls kept, unknown members ignored).
using Newtonsoft.Json;

namespace Pathfinding.Serialization.JsonFx {
    public class JsonReader {
        public static T Deserialize<T>(string json) {
            return JsonConvert.DeserializeObject<T>(json);
        }
    }

    public class JsonWriter {
        public static string Serialize(object value) {
            return JsonConvert.SerializeObject(value);
        }
    }
}

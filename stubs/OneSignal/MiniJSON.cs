// Stand-in for OneSignal's bundled MiniJSON (OneSignalPush.MiniJSON): hands on to Newtonsoft.Json.
using Newtonsoft.Json;

namespace OneSignalPush.MiniJSON {
    public static class Json {
        public static string Serialize(object obj) {
            return JsonConvert.SerializeObject(obj);
        }
    }
}

// Stand-in for Unity's Application, PlayerPrefs, Debug, Time and Input (engine not available here).
// persistentDataPath is settable by the host; PlayerPrefs reads playerprefs.json from that folder the first
// time it is used after the path was set or after Engine.Reset(), and writes it on Save(). Debug writes
// to stderr. Time runs on the engine clock. Input keeps what the host gives it (mousePosition, SetButton).
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public static class Application
    {
        static string path;

        public static string persistentDataPath
        {
            get { return path ?? (path = Path.Combine(Path.GetTempPath(), "DressUp-" + Environment.ProcessId)); }
            set { path = value; PlayerPrefs.Unload(); }
        }

        public static void OpenURL(string url) { }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, object> values;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "playerprefs.json"); } }

        static Dictionary<string, object> Values
        {
            get
            {
                if (values != null) return values;
                values = new Dictionary<string, object>();
                if (File.Exists(FilePath))
                    foreach (JProperty p in JObject.Parse(File.ReadAllText(FilePath)).Properties())
                        values[p.Name] = p.Value.Type == JTokenType.Integer ? (int)p.Value : p.Value.Type == JTokenType.Float ? (float)p.Value : (string)p.Value;
                return values;
            }
        }

        internal static void Unload() { values = null; }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static int GetInt(string key) { object v; return Values.TryGetValue(key, out v) && v is int i ? i : 0; }
        public static string GetString(string key) { object v; return Values.TryGetValue(key, out v) && v is string s ? s : ""; }
        public static void SetInt(string key, int value) { Values[key] = value; }
        public static void SetString(string key, string value) { Values[key] = value; }

        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(Values, Formatting.Indented));
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.Error.WriteLine(message); }
        public static void LogWarning(object message) { Console.Error.WriteLine("Warning: " + message); }
        public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
        public static void LogException(Exception exception) { Console.Error.WriteLine(exception); }
    }

    public static class Time
    {
        public static float time { get { return (float)Engine.clock; } }
        public static float deltaTime { get { return Engine.FrameTime; } }
    }

    public static class Input
    {
        static readonly HashSet<string> held = new HashSet<string>();
        static readonly Dictionary<string, int> releasedInFrame = new Dictionary<string, int>();

        public static Vector3 mousePosition { get; set; }

        public static bool GetButton(string buttonName) { return held.Contains(buttonName); }

        public static bool GetButtonUp(string buttonName)
        {
            int f;
            return releasedInFrame.TryGetValue(buttonName, out f) && f == Engine.frame;
        }

        // Host side: press or release a virtual button; a release shows in GetButtonUp during the next frame.
        public static void SetButton(string buttonName, bool down)
        {
            if (down) held.Add(buttonName);
            else if (held.Remove(buttonName)) releasedInFrame[buttonName] = Engine.frame + 1;
        }

        internal static void Reset()
        {
            held.Clear();
            releasedInFrame.Clear();
            mousePosition = Vector3.zero;
        }
    }
}

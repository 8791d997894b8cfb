// Stand-in for the Unity engine: Input, Touch, Screen, PlayerPrefs and their enums.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0,
        Space = 32,
        UpArrow = 273,
        DownArrow = 274,
        RightArrow = 275,
        LeftArrow = 276
    }

    public enum TouchPhase
    {
        Began = 0,
        Moved = 1,
        Ended = 3,
        Canceled = 4
    }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }

        /// <summary>
        /// The fingerId argument is ignored, so touches here carry no finger id, unlike Unity's
        /// Touch, which reports one per finger.
        /// </summary>
        public Touch(int fingerId, Vector2 position, TouchPhase phase)
        {
            this.position = position;
            this.phase = phase;
            deltaPosition = Vector2.zero;
        }
    }

    // The host fills these for the next frame.
    public static class Input
    {
        internal static List<Touch> touchList = new List<Touch>();
        internal static HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        internal static Vector3 accel;

        public static Touch[] touches { get { return touchList.ToArray(); } }
        public static int touchCount { get { return touchList.Count; } }
        public static Touch GetTouch(int index) { return touchList[index]; }
        public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
        public static Vector3 acceleration { get { return accel; } }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 960 by 640 unless the host changes w and h, where Unity reports the real window
        /// or display size.
        /// </summary>
        internal static int w = 960, h = 640;

        public static int width { get { return w; } }
        public static int height { get { return h; } }
    }

    // Ints and strings, kept in memory; when the host sets a file, every Set writes the whole store there as JSON.
    public static class PlayerPrefs
    {
        internal static string file;
        static readonly Dictionary<string, object> store = new Dictionary<string, object>();

        public static bool HasKey(string key) { return store.ContainsKey(key); }

        public static int GetInt(string key)
        {
            return store.TryGetValue(key, out object v) && v is int i ? i : 0;
        }

        public static string GetString(string key)
        {
            return store.TryGetValue(key, out object v) && v is string s ? s : "";
        }

        public static void SetInt(string key, int value)
        {
            store[key] = value;
            Write();
        }

        public static void SetString(string key, string value)
        {
            store[key] = value ?? "";
            Write();
        }

        // Replaces the store with the file's contents (empty when the file doesn't exist yet); memory only: no change.
        internal static void Load()
        {
            if (file == null)
                return;
            store.Clear();
            if (!File.Exists(file))
                return;
            using JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file));
            foreach (JsonProperty p in doc.RootElement.EnumerateObject())
            {
                if (p.Value.ValueKind == JsonValueKind.Number && p.Value.TryGetInt32(out int i))
                    store[p.Name] = i;
                else if (p.Value.ValueKind == JsonValueKind.String)
                    store[p.Name] = p.Value.GetString();
            }
        }

        internal static void Clear()
        {
            store.Clear();
        }

        static void Write()
        {
            if (file == null)
                return;
            File.WriteAllText(file, JsonSerializer.Serialize(store));
        }
    }

    public enum SystemLanguage
    {
        Afrikaans = 0,
        English = 10,
        French = 14,
        German = 15,
        Korean = 23,
        Spanish = 34
    }
}

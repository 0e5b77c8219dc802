// Stands in for the Unity engine (UnityEngine): Time, Input, KeyCode, Screen, Application, SystemInfo, PlayerPrefs, Debug.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    public sealed class Time
    {
        internal static double now, unscaledNow, levelNow;
        static float delta, unscaledDelta, scale = 1f;

        public static float time { get { return (float)now; } }
        public static float deltaTime { get { return delta; } }
        public static float unscaledTime { get { return (float)unscaledNow; } }
        public static float unscaledDeltaTime { get { return unscaledDelta; } }
        /// <summary>
        /// Advances only when Advance runs, so it stays fixed within a frame, unlike Unity's, which
        /// reads the real clock at each call.
        /// </summary>
        public static float realtimeSinceStartup { get { return (float)unscaledNow; } }
        public static float timeSinceLevelLoad { get { return (float)levelNow; } }
        /// <summary>0 pauses scaled time (and with it Invoke and WaitForSeconds).</summary>
        public static float timeScale { get { return scale; } set { scale = value; } }

        internal static void Advance(float seconds)
        {
            unscaledDelta = seconds;
            // A long step passes through whole, while Unity caps deltaTime at
            // Time.maximumDeltaTime, a third of a second by default.
            delta = seconds * scale;
            unscaledNow += seconds;
            now += delta;
            levelNow += delta;
        }

        internal static void Reset() { now = unscaledNow = levelNow = 0; delta = unscaledDelta = 0f; scale = 1f; }
    }

    public enum KeyCode
    {
        None = 0,
        Backspace = 8,
        Escape = 27,
        Q = 113,
    }

    /// <summary>Keys and the pointer as set by Host.SetKey/SetPointer; Down/Up hold for the frame after the change.</summary>
    public sealed class Input
    {
        public static bool GetKeyUp(KeyCode key) { return Host.released.Contains(key); }
        /// <summary>
        /// Only button 0 is modeled, so the right and middle buttons always read as up; Unity
        /// reports them.
        /// </summary>
        public static bool GetMouseButton(int button) { return button == 0 && Host.held.Contains(Host.Pointer); }
        public static bool GetMouseButtonDown(int button) { return button == 0 && Host.pressed.Contains(Host.Pointer); }
        public static bool GetMouseButtonUp(int button) { return button == 0 && Host.released.Contains(Host.Pointer); }
        public static Vector3 mousePosition { get { return Host.pointer; } }
    }

    public sealed class Screen
    {
        internal const int DefaultWidth = 720, DefaultHeight = 1280;
        internal static int w = DefaultWidth, h = DefaultHeight;
        public static int width { get { return w; } }
        public static int height { get { return h; } }
    }

    public sealed class Application
    {
        /// <summary>
        /// Starts at 0, while Unity's default is -1.
        /// </summary>
        public static int targetFrameRate { get; set; }
        /// <summary>Sends OnApplicationQuit and sets Host.QuitRequested; the host ends the program.</summary>
        public static void Quit() { Host.Quit(); }
    }

    /// <summary>The device as this machine reports it.</summary>
    public sealed class SystemInfo
    {
        /// <summary>This machine's memory in MB.</summary>
        public static int systemMemorySize { get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024)); } }
    }

    public sealed class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
    }

    /// <summary>Kept in one file, path from env var UNITY_PLAYERPREFS (default playerprefs.txt), written on every change.</summary>
    public sealed class PlayerPrefs
    {
        static Dictionary<string, object> values;

        static string FilePath { get { return Environment.GetEnvironmentVariable("UNITY_PLAYERPREFS") ?? "playerprefs.txt"; } }

        // One line per key: kind (i/f/s), key and value, tab-separated, key and string values escaped.
        static Dictionary<string, object> Values
        {
            get
            {
                if (values != null) return values;
                values = new Dictionary<string, object>();
                if (File.Exists(FilePath))
                    foreach (string line in File.ReadAllLines(FilePath))
                    {
                        string[] p = line.Split('\t');
                        if (p.Length != 3) continue;
                        string key = Uri.UnescapeDataString(p[1]);
                        if (p[0] == "i") values[key] = int.Parse(p[2], CultureInfo.InvariantCulture);
                        else if (p[0] == "f") values[key] = float.Parse(p[2], CultureInfo.InvariantCulture);
                        else values[key] = Uri.UnescapeDataString(p[2]);
                    }
                return values;
            }
        }

        static T Get<T>(string key, T defaultValue) { object v; return Values.TryGetValue(key, out v) && v is T t ? t : defaultValue; }
        static void Set(string key, object value) { Values[key] = value; Save(); }

        public static int GetInt(string key, int defaultValue) { return Get(key, defaultValue); }
        public static void SetInt(string key, int value) { Set(key, value); }
        public static float GetFloat(string key, float defaultValue) { return Get(key, defaultValue); }
        public static void SetFloat(string key, float value) { Set(key, value); }
        public static string GetString(string key) { return Get(key, ""); }
        public static string GetString(string key, string defaultValue) { return Get(key, defaultValue); }
        public static void SetString(string key, string value) { Set(key, value ?? ""); }

        static void Save()
        {
            var lines = new List<string>();
            foreach (var kv in Values)
            {
                string kind = kv.Value is int ? "i" : kv.Value is float ? "f" : "s";
                string v = kv.Value is string s ? Uri.EscapeDataString(s) : Convert.ToString(kv.Value, CultureInfo.InvariantCulture);
                lines.Add(kind + "\t" + Uri.EscapeDataString(kv.Key) + "\t" + v);
            }
            File.WriteAllLines(FilePath, lines);
        }

        internal static void Unload() { values = null; }
    }
}

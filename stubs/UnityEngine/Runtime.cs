// Stand-in for the engine's runtime services: Time, Input, Screen, Application, Debug, PlayerPrefs, Resources.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    /// <summary>Simulated time: Engine.Frame advances it by 1/60 s of real time, scaled by timeScale.</summary>
    public static class Time
    {
        internal static double now, unscaled, fixedTimeNow, fixedAccumulator;
        internal static float deltaTimeNow;
        internal static bool inFixed;
        static float scale = 1;

        public static float time => (float)(inFixed ? fixedTimeNow : now);
        public static float deltaTime => inFixed ? fixedDeltaTime : deltaTimeNow;
        public static float unscaledDeltaTime { get; internal set; }
        public static float unscaledTime => (float)unscaled;
        /// <summary>
        /// Unlike Unity, where this is real elapsed time since startup, this stub returns the
        /// simulated unscaled time, so it only moves when a frame runs.
        /// </summary>
        public static float realtimeSinceStartup => (float)unscaled;
        public static int frameCount { get; internal set; }
        public static float timeScale { get => scale; set => scale = Math.Max(0, value); }
        public static float fixedDeltaTime { get; set; } = 0.02f;

        internal static void Reset()
        {
            now = unscaled = fixedTimeNow = fixedAccumulator = 0;
            deltaTimeNow = unscaledDeltaTime = 0;
            inFixed = false;
            frameCount = 0;
            scale = 1;
            fixedDeltaTime = 0.02f;
        }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public enum KeyCode { None = 0, Escape = 27 }

    public struct Touch
    {
        public int fingerId { get; internal set; }
        public Vector2 position { get; internal set; }
        public Vector2 deltaPosition { get; internal set; }
        public TouchPhase phase { get; internal set; }
    }

    public static class Input
    {
        static readonly List<Touch> touchList = new List<Touch>();
        static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();

        public static int touchCount => touchList.Count;
        public static Touch GetTouch(int index) => touchList[index];
        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);

        /// <summary>Stand-in's own (host): one touch (finger 0) for the next frame. After the frame Began and Moved turn
        /// Stationary (a resting finger), Ended/Canceled removes the touch.</summary>
        public static void SetTouch(TouchPhase phase, Vector2 screenPos)
        {
            Vector2 last = touchList.Count > 0 && phase != TouchPhase.Began ? touchList[0].position : screenPos;
            touchList.Clear();
            touchList.Add(new Touch { phase = phase, position = screenPos, deltaPosition = screenPos - last });
        }

        /// <summary>Stand-in's own (host).</summary>
        public static void ClearTouches() => touchList.Clear();

        /// <summary>Stand-in's own (host): the key counts as pressed down during the next frame.</summary>
        public static void PressKey(KeyCode key) => keysDown.Add(key);

        internal static void EndFrame()
        {
            keysDown.Clear();
            touchList.RemoveAll(t => t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled);
            for (int i = 0; i < touchList.Count; i++)
            {
                Touch t = touchList[i];
                touchList[i] = new Touch { position = t.position, phase = TouchPhase.Stationary };
            }
        }
    }

    /// <summary>A 720x1280 portrait screen.</summary>
    public static class Screen
    {
        /// <summary>
        /// Unlike Unity, which reports the actual display size and changes with orientation, this
        /// stub gives fixed values.
        /// </summary>
        public static int width => 720;
        public static int height => 1280;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Application
    {
        public static int targetFrameRate { get; set; } = -1;

        /// <summary>Stand-in's own: set by Quit; the host ends the program (Quit does not exit the process).</summary>
        public static bool QuitRequested { get; set; }

        public static event Action quitting;

        public static void Quit()
        {
            QuitRequested = true;
            quitting?.Invoke();
        }
    }

    public static class Debug
    {
        /// <summary>Stand-in's own: every logged line, for the host to print and clear.</summary>
        public static readonly List<string> Logs = new List<string>();

        public static void Log(object message) => Logs.Add(message?.ToString() ?? "Null");
        public static void LogWarning(object message) => Logs.Add("Warning: " + message);
        public static void LogError(object message) => Logs.Add("Error: " + message);
    }

    /// <summary>Kept in a plain text file (one "type, key, value" line each, tab separated), written at every change
    /// so the values survive a restart. The file is the one given to Engine.Reset.</summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        static string path;

        internal static void Load(string file)
        {
            path = file;
            values.Clear();
            if (file == null || !File.Exists(file)) return;
            foreach (string line in File.ReadAllLines(file))
            {
                string[] p = line.Split('\t');
                if (p.Length != 3) continue;
                string key = Unescape(p[1]), v = Unescape(p[2]);
                values[key] = p[0] == "i" ? int.Parse(v, CultureInfo.InvariantCulture)
                    : p[0] == "f" ? (object)float.Parse(v, CultureInfo.InvariantCulture) : v;
            }
        }

        public static void Save()
        {
            if (path == null) return;
            StringBuilder sb = new StringBuilder();
            foreach (var kv in values)
            {
                string type = kv.Value is int ? "i" : kv.Value is float ? "f" : "s";
                string v = kv.Value is float f ? f.ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(kv.Value, CultureInfo.InvariantCulture);
                sb.Append(type).Append('\t').Append(Escape(kv.Key)).Append('\t').Append(Escape(v)).Append('\n');
            }
            File.WriteAllText(path, sb.ToString());
        }

        static string Escape(string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");

        static string Unescape(string s)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                if (c == '\\' && i + 1 < s.Length)
                {
                    c = s[++i];
                    c = c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c;
                }
                sb.Append(c);
            }
            return sb.ToString();
        }

        static void Set(string key, object value)
        {
            values[key] = value;
            // Unity keeps changed values in memory and writes them on Save or when the application
            // quits; this stub rewrites the whole file on every set or delete.
            Save();
        }

        public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0) => values.TryGetValue(key, out object v) && v is float f ? f : defaultValue;
        public static string GetString(string key, string defaultValue = "") => values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetFloat(string key, float value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value ?? "");
        public static bool HasKey(string key) => values.ContainsKey(key);

        public static void DeleteKey(string key)
        {
            values.Remove(key);
            Save();
        }

        public static void DeleteAll()
        {
            values.Clear();
            Save();
        }
    }

    public static class Resources
    {
        /// <summary>Files under AppContext.BaseDirectory/Resources/path (not subfolders), sorted by name; each becomes a
        /// Sprite named by its file name without extension, sized from its PNG header (else 100x100).</summary>
        public static T[] LoadAll<T>(string path) where T : Object
        {
            string dir = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            // Unlike Unity, which loads assets of any requested type, this stub gives an empty
            // array for any T that a Sprite can't be cast to.
            if (!typeof(T).IsAssignableFrom(typeof(Sprite)) || !Directory.Exists(dir)) return new T[0];
            T[] found = Directory.GetFiles(dir).Where(f => !f.EndsWith(".meta")).OrderBy(f => f, StringComparer.Ordinal)
                .Select(f => (T)(Object)LoadSprite(f)).ToArray();
            // Logged so the screen shows which art was loaded (e.g. the suit Tom is reskinned with).
            Debug.Log("[Resources] loaded " + path + ": " + string.Join(", ", found.Select(o => o.name)));
            return found;
        }

        static Sprite LoadSprite(string file)
        {
            float w = 100, h = 100;
            byte[] head = new byte[24];
            using (FileStream s = File.OpenRead(file))
            {
                if (s.Read(head, 0, 24) == 24 && head[1] == 'P' && head[2] == 'N' && head[3] == 'G')
                {
                    w = head[16] << 24 | head[17] << 16 | head[18] << 8 | head[19];
                    h = head[20] << 24 | head[21] << 16 | head[22] << 8 | head[23];
                }
            }
            return new Sprite(Path.GetFileNameWithoutExtension(file), w, h);
        }
    }
}

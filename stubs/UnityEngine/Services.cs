// Stand-in for the Unity engine's small services (UnityEngine): PlayerPrefs, Debug, Application,
// Handheld, AudioClip, AudioSource, ParticleSystem, Camera, Gizmos and HeaderAttribute. There is no
// device: each service keeps what was asked of it so the host can show it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> s_values = new Dictionary<string, object>();
        static string s_filePath;
        static readonly CultureInfo Invariant = CultureInfo.InvariantCulture;

        public static int GetInt(string key, int defaultValue = 0)
        {
            return s_values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return s_values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
        }

        public static void SetInt(string key, int value) { s_values[key] = value; }

        public static void SetString(string key, string value) { s_values[key] = value ?? string.Empty; }

        // Writes "type<TAB>key<TAB>value" lines (type i or s; tabs, newlines and backslashes escaped).
        public static void Save()
        {
            // Nothing is written until SetFilePath gives a path, unlike Unity, whose Save writes
            // the prefs to the platform's own storage.
            if (string.IsNullOrEmpty(s_filePath))
            {
                return;
            }
            StringBuilder sb = new StringBuilder();
            foreach (KeyValuePair<string, object> pair in s_values)
            {
                string type = pair.Value is int ? "i" : "s";
                string text = Convert.ToString(pair.Value, CultureInfo.InvariantCulture);
                sb.Append(type).Append('\t').Append(Escape(pair.Key)).Append('\t').Append(Escape(text)).Append('\n');
            }
            File.WriteAllText(s_filePath, sb.ToString());
        }

        // Host: the prefs become the content of this file (when it exists); Save writes it.
        public static void SetFilePath(string path)
        {
            s_filePath = path;
            s_values.Clear();
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
            {
                return;
            }
            foreach (string line in File.ReadAllLines(path))
            {
                string[] parts = line.Split('\t');
                if (parts.Length != 3)
                {
                    continue;
                }
                string key = Unescape(parts[1]);
                string text = Unescape(parts[2]);
                if (parts[0] == "i" && int.TryParse(text, NumberStyles.Integer, Invariant, out int i))
                {
                    s_values[key] = i;
                }
                else if (parts[0] == "s")
                {
                    s_values[key] = text;
                }
            }
        }

        internal static void ResetState()
        {
            s_values.Clear();
            s_filePath = null;
        }

        static string Escape(string s)
        {
            return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
        }

        static string Unescape(string s)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] == '\\' && i + 1 < s.Length)
                {
                    char c = s[++i];
                    sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
                }
                else
                {
                    sb.Append(s[i]);
                }
            }
            return sb.ToString();
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.Error.WriteLine(message); }

        public static void LogWarning(object message) { Console.Error.WriteLine("Warning: " + message); }

        // Host only: every error logged since the last EngineLoop.Reset.
        public static readonly System.Collections.Generic.List<string> Errors = new System.Collections.Generic.List<string>();

        public static void LogError(object message)
        {
            Errors.Add(message.ToString());
            Console.Error.WriteLine("Error: " + message);
        }
    }

    public static class Application
    {
        public static string lastOpenedURL { get; set; }

        /// <summary>
        /// Only records the URL; Unity opens it.
        /// </summary>
        public static void OpenURL(string url) { lastOpenedURL = url; }
    }

    public static class Handheld
    {
        public static int VibrateCount { get; set; }

        /// <summary>
        /// Only counts calls; no device vibrates, as it would in Unity.
        /// </summary>
        public static void Vibrate() { VibrateCount++; }
    }

    public sealed class AudioClip : Object
    {
        public AudioClip(string name) => this.name = name;
    }

    public class AudioSource : Behaviour
    {
        // Host: "<gameObject name>:<clip name>" for each Play and PlayOneShot of a clip.
        public static List<string> History { get; } = new List<string>();

        public AudioClip clip { get; set; }

        public float volume { get; set; } = 1f;

        public bool loop { get; set; }

        public bool isPlaying { get; private set; }

        public void Play()
        {
            if (clip == null)
            {
                isPlaying = false;
                return;
            }
            // Nothing is played, so isPlaying never turns false by itself as Unity's does when a
            // non-looping clip ends; volume and loop have no effect.
            isPlaying = true;
            History.Add(gameObject.name + ":" + clip.name);
        }

        public void PlayOneShot(AudioClip oneShot)
        {
            if (oneShot != null)
            {
                History.Add(gameObject.name + ":" + oneShot.name);
            }
        }
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }

        /// <summary>
        /// isPlaying changes only through Play and Stop here, whereas in Unity a non-looping system
        /// also stops on its own.
        /// </summary>
        public void Play() { isPlaying = true; }

        public void Stop() { isPlaying = false; }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize { get; set; } = 5f;

        /// <summary>
        /// Read once from Screen when the camera is created and then kept, whereas Unity's aspect
        /// follows the screen unless it is set.
        /// </summary>
        public float aspect { get; set; } = (float)Screen.width / Screen.height;
    }

    public static class Gizmos
    {
        // Host: one entry per draw call, e.g. "Cube center=(0.00, 1.00, 0.00) size=(1.00, 1.00, 1.00) color=RGBA(...)".
        public static List<string> Drawn { get; } = new List<string>();

        public static Color color { get; set; } = Color.white;

        public static void DrawCube(Vector3 center, Vector3 size) => Add("Cube center=" + center + " size=" + size);

        public static void DrawWireCube(Vector3 center, Vector3 size) => Add("WireCube center=" + center + " size=" + size);

        public static void DrawSphere(Vector3 center, float radius)
            => Add("Sphere center=" + center + " radius=" + Mathf.Format2(radius));

        public static void DrawWireSphere(Vector3 center, float radius)
            => Add("WireSphere center=" + center + " radius=" + Mathf.Format2(radius));

        public static void DrawLine(Vector3 from, Vector3 to) => Add("Line from=" + from + " to=" + to);

        static void Add(string entry) { Drawn.Add(entry + " color=" + color); }

        internal static void ResetState()
        {
            Drawn.Clear();
            color = Color.white;
        }
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute
    {
        public readonly string header;

        public HeaderAttribute(string header) => this.header = header;
    }
}

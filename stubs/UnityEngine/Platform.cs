// Stand-in for the Unity engine: the device side (Debug, Application, PlayerPrefs, Input, Social).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace UnityEngine
{
    public enum KeyCode
    {
        Escape,
        LeftControl,
    }

    public enum SystemLanguage
    {
        English,
        Korean,
    }

    public enum RuntimePlatform
    {
        Android,
        IPhonePlayer,
        OSXPlayer,
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.Out.WriteLine(message);
        }

        public static void LogError(object message)
        {
            Console.Error.WriteLine(message);
        }
    }

    public static class Application
    {
        /// <summary>The folder that holds 4.Etc; the host sets it.</summary>
        public static string dataPath = "src";

        /// <summary>Raised by Quit; the host ends there.</summary>
        public static event Action quitting;

        /// <summary>
        /// Always Android here; Unity reports the platform it runs on.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }

        public static SystemLanguage systemLanguage
        {
            get
            {
                // Taken from the LANG variable; Unity asks the device.
                string lang = Environment.GetEnvironmentVariable("LANG") ?? string.Empty;
                return lang.StartsWith("ko") ? SystemLanguage.Korean : SystemLanguage.English;
            }
        }

        public static void OpenURL(string url)
        {
            // Only printed here; Unity opens the link.
            Console.Out.WriteLine("OpenURL " + url);
        }

        public static void Quit()
        {
            Console.Out.WriteLine("Application.Quit");
            quitting?.Invoke();
        }
    }

    /// <summary>Saved preferences, kept in a JSON file that is written at every change.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> values = new Dictionary<string, string>();
        static string file;

        /// <summary>The host picks the file; what it holds is read at once.</summary>
        public static void UseFile(string path)
        {
            file = path;
            values = File.Exists(path) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path)) : new Dictionary<string, string>();
        }

        public static bool HasKey(string key)
        {
            return values.ContainsKey(key);
        }

        public static string GetString(string key)
        {
            return values.TryGetValue(key, out string v) ? v : string.Empty;
        }

        public static int GetInt(string key)
        {
            return values.TryGetValue(key, out string v) ? int.Parse(v) : 0;
        }

        public static void SetString(string key, string value)
        {
            // Unity writes prefs to disk on Save or when quitting, not on each set.
            values[key] = value;
            Write();
        }

        public static void SetInt(string key, int value)
        {
            SetString(key, value.ToString());
        }

        static void Write()
        {
            if (file != null)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(file)));
                File.WriteAllText(file, JsonSerializer.Serialize(values, new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }));
            }
        }
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();

        public static bool GetKey(KeyCode key)
        {
            return held.Contains(key);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return down.Contains(key);
        }

        /// <summary>The host presses (true) or releases (false) a key before a frame.</summary>
        public static void SetKey(KeyCode key, bool pressed)
        {
            if (pressed && held.Add(key))
            {
                down.Add(key);
            }
            else if (!pressed)
            {
                held.Remove(key);
            }
        }

        internal static void EndFrame()
        {
            down.Clear();
        }

        internal static void Clear()
        {
            held.Clear();
            down.Clear();
        }
    }

    public static class Social
    {
        public static SocialPlatforms.ISocialPlatform Active { get; set; }
        public static SocialPlatforms.ILocalUser localUser { get { return Active.localUser; } }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
    }

    public interface ILocalUser
    {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }
}

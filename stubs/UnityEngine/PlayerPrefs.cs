// Stand-in for Unity's PlayerPrefs and Application: prefs kept in playerprefs.json under the save folder (QQDEFENSE_SAVE_DIR).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace UnityEngine
{
    public static class Application
    {
        public static string lastOpenedURL;
        /// <summary>
        /// Fixed in this stub; Unity returns the version set in the project's player settings.
        /// </summary>
        public static string version => "1.0.0";
        public static bool isEditor => false;

        public static string persistentDataPath
        {
            get
            {
                var dir = Environment.GetEnvironmentVariable("QQDEFENSE_SAVE_DIR");
                if (string.IsNullOrEmpty(dir)) dir = Path.Combine(AppContext.BaseDirectory, "save");
                Directory.CreateDirectory(dir);
                return dir;
            }
        }

        /// <summary>
        /// Only records and prints the URL here, whereas Unity hands it to the system to open.
        /// </summary>
        public static void OpenURL(string url)
        {
            lastOpenedURL = url;
            Console.WriteLine("[OpenURL] " + url);
        }
    }

    public static class PlayerPrefs
    {
        sealed class Data
        {
            public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, float> floats { get; set; } = new Dictionary<string, float>();
            public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
        }

        static readonly JsonSerializerOptions options = new JsonSerializerOptions { WriteIndented = true, NumberHandling = JsonNumberHandling.AllowNamedFloatingPointLiterals };
        static Data data;

        static string FilePath => Path.Combine(Application.persistentDataPath, "playerprefs.json");

        static Data Current
        {
            get
            {
                if (data == null)
                {
                    var f = FilePath;
                    data = File.Exists(f) ? JsonSerializer.Deserialize<Data>(File.ReadAllText(f), options) ?? new Data() : new Data();
                }
                return data;
            }
        }

        internal static void Reset() => data = null;

        public static int GetInt(string key, int defaultValue = 0) => Current.ints.TryGetValue(key, out var v) ? v : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) => Current.floats.TryGetValue(key, out var v) ? v : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Current.strings.TryGetValue(key, out var v) ? v : defaultValue;
        /// <summary>
        /// Each setter writes the whole file at once here; Unity keeps changes in memory until Save
        /// or application quit.
        /// </summary>
        public static void SetInt(string key, int value) { Remove(key); Current.ints[key] = value; Save(); }
        public static void SetFloat(string key, float value) { Remove(key); Current.floats[key] = value; Save(); }
        public static void SetString(string key, string value) { Remove(key); Current.strings[key] = value; Save(); }
        public static void DeleteAll() { data = new Data(); Save(); }
        public static void Save() => File.WriteAllText(FilePath, JsonSerializer.Serialize(Current, options));

        static void Remove(string key)
        {
            Current.ints.Remove(key); Current.floats.Remove(key); Current.strings.Remove(key);
        }
    }
}

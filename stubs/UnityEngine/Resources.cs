// Stand-in for Unity's Resources and asset types: loads prefab text and text files from a Resources folder; art and audio are blank placeholders.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public class Sprite : Object { }
    public class AudioClip : Object { }

    public class TextAsset : Object
    {
        public string text { get; }
        public TextAsset(string text) => this.text = text;
    }

    public static class Resources
    {
        public static string root = Path.Combine(AppContext.BaseDirectory, "Resources");
        static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();

        internal static void Reset() => prefabs.Clear();

        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

        public static Object Load(string path, Type type)
        {
            // Sprites and audio clips come back as blank objects named after the path even when no
            // such asset exists, whereas Unity returns null for a missing asset.
            if (type == typeof(Sprite) || type == typeof(AudioClip))
            {
                var o = (Object)Activator.CreateInstance(type);
                o.name = Path.GetFileNameWithoutExtension(path);
                return o;
            }
            foreach (var ext in new[] { "", ".prefab", ".json", ".txt" })
            {
                var file = Path.Combine(root, path + ext);
                if (!File.Exists(file)) continue;
                Object result;
                if (file.EndsWith(".prefab", StringComparison.OrdinalIgnoreCase))
                {
                    if (!prefabs.TryGetValue(file, out var go)) prefabs[file] = go = Prefab.Load(file);
                    result = go;
                }
                else result = new TextAsset(File.ReadAllText(file)) { name = Path.GetFileNameWithoutExtension(file) };
                return type.IsInstanceOfType(result) ? result : null;
            }
            return null;
        }
    }
}

// Stand-in for Unity's prefab assets: parses the project's plain-text .prefab files and builds GameObject hierarchies from them.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
    internal sealed class Prefab
    {
        sealed class Node { public string path; public bool active; public List<string> tokens; }

        static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();
        static bool referencesLoaded;
        const BindingFlags Members = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        readonly string file;
        readonly List<Node> nodes = new List<Node>();

        Prefab(string file)
        {
            this.file = file;
            foreach (var raw in File.ReadAllLines(file))
            {
                var line = raw.Trim();
                if (line.Length == 0 || line[0] == '#') continue;
                var tokens = Tokens(line);
                var path = tokens[0];
                bool active = !path.StartsWith("-");
                tokens.RemoveAt(0);
                nodes.Add(new Node { path = active ? path : path.Substring(1), active = active, tokens = tokens });
            }
        }

        internal static GameObject Load(string file)
        {
            var p = new Prefab(file);
            var go = p.Build(true, new List<GameObject>());
            go.prefab = p;
            return go;
        }

        internal static GameObject Instantiate(GameObject original, Transform parent)
        {
            // Only objects loaded from a .prefab file by this stub can be cloned, and anything
            // else throws, whereas Unity's Object.Instantiate copies any GameObject, including
            // scene objects.
            var p = original?.prefab ?? throw new NotSupportedException("Instantiate: only prefab assets from Resources can be instantiated");
            var built = new List<GameObject>();
            // The copy is rebuilt from the parsed file, so runtime changes to the loaded asset are
            // not carried over, unlike Unity, which clones the object's current state.
            var root = p.Build(false, built);
            if (parent != null) root.transform.SetParent(parent, false);
            foreach (var g in built) g.inert = false;
            foreach (var g in built)
                foreach (var c in g.components.ToArray())
                    if (c is Behaviour b) b.Sync();
            return root;
        }

        GameObject Build(bool asset, List<GameObject> built)
        {
            // Instances are named after the file alone, without the "(Clone)" suffix Unity adds to
            // instantiated objects.
            var root = new GameObject(Path.GetFileNameWithoutExtension(file), asset, true);
            built.Add(root);
            var map = new Dictionary<string, GameObject> { ["."] = root };
            GameObject NodeAt(string path)
            {
                if (map.TryGetValue(path, out var g)) return g;
                int i = path.LastIndexOf('/');
                var parent = i < 0 ? root : NodeAt(path.Substring(0, i));
                g = new GameObject(path.Substring(i + 1), asset, true);
                g.transform.SetParent(parent.transform, false);
                built.Add(g);
                return map[path] = g;
            }
            foreach (var n in nodes)
            {
                var go = NodeAt(n.path);
                go.SetActiveRaw(n.active);
                foreach (var tok in n.tokens)
                {
                    int colon = tok.IndexOf(':');
                    var type = FindType(colon < 0 ? tok : tok.Substring(0, colon))
                        ?? throw new InvalidOperationException($"Prefab {file}: unknown component type in '{tok}'");
                    var c = go.GetComponent(type) ?? go.AddComponent(type);
                    if (colon < 0) continue;
                    int eq = tok.IndexOf('=', colon);
                    if (eq < 0) throw new FormatException($"Prefab {file}: expected Type:field=value in '{tok}'");
                    try { Set(c, tok.Substring(colon + 1, eq - colon - 1), tok.Substring(eq + 1)); }
                    catch (Exception e) { throw new FormatException($"Prefab {file}: cannot apply '{tok}': {e.Message}", e); }
                }
            }
            return root;
        }

        static void Set(Component c, string member, string value)
        {
            for (var t = c.GetType(); t != null; t = t.BaseType)
            {
                var f = t.GetField(member, Members);
                if (f != null) { f.SetValue(c, Convert(value, f.FieldType)); return; }
                var p = t.GetProperty(member, Members);
                if (p != null && p.CanWrite) { p.SetValue(c, Convert(value, p.PropertyType)); return; }
            }
            if (c is Animation a) { a.Declare(member, float.Parse(value, CultureInfo.InvariantCulture)); return; }
            throw new MissingMemberException(c.GetType().Name, member);
        }

        static object Convert(string v, Type t)
        {
            if (t == typeof(string)) return v;
            if (t.IsEnum) return Enum.Parse(t, v, true);
            if (t == typeof(Vector3) || t == typeof(Vector2) || t == typeof(Color))
            {
                var f = Array.ConvertAll(v.Split(','), s => float.Parse(s.Trim(), CultureInfo.InvariantCulture));
                if (t == typeof(Color)) return new Color(f[0], f[1], f[2], f.Length > 3 ? f[3] : 1f);
                var v3 = new Vector3(f[0], f[1], f.Length > 2 ? f[2] : 0f);
                return t == typeof(Vector2) ? (object)(Vector2)v3 : v3;
            }
            return System.Convert.ChangeType(v, t, CultureInfo.InvariantCulture);
        }

        static Type FindType(string name)
        {
            if (types.TryGetValue(name, out var t)) return t;
            t = Search(name);
            if (t == null && !referencesLoaded)
            {
                referencesLoaded = true;
                foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
                    foreach (var r in asm.GetReferencedAssemblies())
                        try { Assembly.Load(r); } catch { }
                t = Search(name);
            }
            if (t != null) types[name] = t;
            return t;
        }

        static Type Search(string name)
        {
            foreach (var n in new[] { name, "UnityEngine." + name })
                foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
                {
                    var t = asm.GetType(n);
                    if (t != null && typeof(Component).IsAssignableFrom(t)) return t;
                }
            return null;
        }

        static List<string> Tokens(string line)
        {
            var list = new List<string>();
            var sb = new StringBuilder();
            bool quoted = false, any = false;
            for (int i = 0; i < line.Length; i++)
            {
                char ch = line[i];
                if (quoted)
                {
                    if (ch == '\\' && i + 1 < line.Length && line[i + 1] == '"') { sb.Append('"'); i++; }
                    else if (ch == '"') quoted = false;
                    else sb.Append(ch);
                }
                else if (ch == '"') quoted = any = true;
                else if (char.IsWhiteSpace(ch)) { if (sb.Length > 0 || any) { list.Add(sb.ToString()); sb.Clear(); any = false; } }
                else sb.Append(ch);
            }
            if (sb.Length > 0 || any) list.Add(sb.ToString());
            return list;
        }
    }
}

// Stands in for the Unity engine (UnityEngine): Resources (the Resources folder beside the binaries) and TextAsset.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>A .txt/.csv/.bytes file under Resources.</summary>
    public class TextAsset : Object
    {
        readonly string file;
        internal TextAsset(string name, string file) { this.name = name; this.file = file; }
        /// <summary>
        /// Reads the file on every access, so later edits on disk show through; a Unity TextAsset
        /// keeps the contents it was loaded with.
        /// </summary>
        public string text { get { return File.ReadAllText(file); } }
    }

    public sealed class Resources
    {
        static readonly string[] textExtensions = { ".txt", ".csv", ".bytes" };
        static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        static readonly Dictionary<string, TextAsset> texts = new Dictionary<string, TextAsset>();
        static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

        static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

        /// <summary>A prefab (path.prefab) or else a TextAsset; null when there is neither.</summary>
        public static Object Load(string path) { return (Object)LoadPrefab(path) ?? LoadText(path); }

        public static Object Load(string path, Type systemTypeInstance)
        {
            if (systemTypeInstance == typeof(TextAsset)) return LoadText(path);
            GameObject go = LoadPrefab(path);
            if (go == null) { TextAsset t = LoadText(path); return systemTypeInstance.IsInstanceOfType(t) ? t : null; }
            return As(go, systemTypeInstance);
        }

        /// <summary>The assets directly in the folder, by file name: prefabs (or text files when T is TextAsset).</summary>
        public static T[] LoadAll<T>(string path) where T : Object
        {
            var list = new List<T>();
            string dir = Path.Combine(Root, path);
            if (!Directory.Exists(dir)) return list.ToArray();
            // Only files directly in the folder are listed, whereas Unity's LoadAll also returns
            // assets from its subfolders.
            string[] files = Directory.GetFiles(dir);
            Array.Sort(files, StringComparer.Ordinal);
            string folder = path.TrimEnd('/');
            foreach (string f in files)
            {
                string rel = (folder.Length > 0 ? folder + "/" : "") + Path.GetFileNameWithoutExtension(f);
                string ext = Path.GetExtension(f);
                Object o = null;
                if (ext == ".prefab" && typeof(T) != typeof(TextAsset)) o = As(LoadPrefab(rel), typeof(T));
                else if (Array.IndexOf(textExtensions, ext) >= 0 && typeof(T).IsAssignableFrom(typeof(TextAsset))) o = LoadText(rel);
                if (o is T t) list.Add(t);
            }
            return list.ToArray();
        }

        public static void UnloadAsset(Object assetToUnload)
        {
            foreach (var kv in texts) if (kv.Value == (object)assetToUnload) { texts.Remove(kv.Key); break; }
        }

        /// <summary>
        /// Does nothing here; Unity frees assets that nothing references any more and returns an
        /// AsyncOperation.
        /// </summary>
        public static void UnloadUnusedAssets() { }

        internal static void Clear() { prefabs.Clear(); texts.Clear(); }

        static Object As(GameObject go, Type type)
        {
            if (type == typeof(GameObject) || type == typeof(Object)) return go;
            return typeof(Component).IsAssignableFrom(type) ? go.GetComponent(type) : null;
        }

        static TextAsset LoadText(string path)
        {
            TextAsset t;
            if (texts.TryGetValue(path, out t)) return t;
            foreach (string ext in textExtensions)
            {
                string file = Path.Combine(Root, path + ext);
                if (File.Exists(file)) return texts[path] = new TextAsset(Path.GetFileName(path), file);
            }
            return null;
        }

        // A template outside the scene: one component type per line, optional tag=X / layer=X lines;
        // child=a/b selects (making it) a child for the lines after it, pos=x,y,z its local position,
        // Type.field=v1|v2 a field of its component (the prefab's serialized data); then placeholders.
        static GameObject LoadPrefab(string path)
        {
            GameObject go;
            if (prefabs.TryGetValue(path, out go)) return go;
            string file = Path.Combine(Root, path + ".prefab");
            if (!File.Exists(file)) return null;
            go = new GameObject(Path.GetFileName(path), false);
            GameObject cur = go;
            foreach (string raw in File.ReadAllLines(file))
            {
                string line = raw.Trim();
                if (line.Length == 0 || line.StartsWith("#") || line.StartsWith("//")) continue;
                if (line.StartsWith("tag=")) { cur.tag = line.Substring(4).Trim(); continue; }
                if (line.StartsWith("layer="))
                {
                    string l = line.Substring(6).Trim();
                    int n;
                    cur.layer = int.TryParse(l, out n) ? n : LayerMask.NameToLayer(l);
                    continue;
                }
                if (line.StartsWith("child=")) { cur = Child(go, line.Substring(6).Trim()); continue; }
                if (line.StartsWith("pos="))
                {
                    string[] v = line.Substring(4).Split(',');
                    cur.transform.localPosition = new Vector3(Num(v[0]), Num(v[1]), Num(v[2]));
                    continue;
                }
                int eq = line.IndexOf('=');
                if (eq > 0) { SetField(cur, line.Substring(0, eq), line.Substring(eq + 1)); continue; }
                Type type = FindType(line);
                if (type == null) Debug.LogError("Prefab " + path + ": unknown component type " + line);
                else if (type != typeof(Transform) && cur.GetComponent(type) == null) cur.AddComponent(type);
            }
            Host.FillPlaceholders(go);
            return prefabs[path] = go;
        }

        static GameObject Child(GameObject root, string childPath)
        {
            Transform t = root.transform;
            foreach (string part in childPath.Split('/'))
            {
                Transform next = t.Find(part);
                if (next == null)
                {
                    next = new GameObject(part, false).transform;
                    next.SetParent(t, false);
                }
                t = next;
            }
            return t.gameObject;
        }

        static float Num(string s) { return float.Parse(s.Trim(), System.Globalization.CultureInfo.InvariantCulture); }

        static object Value(Type type, string s)
        {
            if (type == typeof(string)) return s;
            if (type.IsEnum) return Enum.Parse(type, s);
            return Convert.ChangeType(s, type, System.Globalization.CultureInfo.InvariantCulture);
        }

        static void SetField(GameObject go, string target, string value)
        {
            int dot = target.LastIndexOf('.');
            Component c = go.GetComponent(FindType(target.Substring(0, dot)));
            FieldInfo f = c.GetType().GetField(target.Substring(dot + 1), BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
            if (!f.FieldType.IsArray) { f.SetValue(c, Value(f.FieldType, value.Trim())); return; }
            string[] items = value.Split('|');
            Array array = Array.CreateInstance(f.FieldType.GetElementType(), items.Length);
            for (int i = 0; i < items.Length; i++) array.SetValue(Value(f.FieldType.GetElementType(), items[i].Trim()), i);
            f.SetValue(c, array);
        }

        static Type FindType(string name)
        {
            Type found;
            if (types.TryGetValue(name, out found)) return found;
            if (types.Count == 0) LoadReferences(Assembly.GetEntryAssembly(), new HashSet<string>());
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] all;
                try { all = a.GetTypes(); } catch (ReflectionTypeLoadException ex) { all = ex.Types; }
                foreach (Type t in all)
                    if (t != null && (t.Name == name || t.FullName == name) && typeof(Component).IsAssignableFrom(t)) { found = t; break; }
                if (found != null) break;
            }
            return types[name] = found;
        }

        // The game's assemblies load lazily; make sure they are there before looking for a type by name.
        static void LoadReferences(Assembly a, HashSet<string> seen)
        {
            if (a == null) return;
            foreach (AssemblyName n in a.GetReferencedAssemblies())
            {
                if (n.Name.StartsWith("System") || n.Name.StartsWith("Microsoft") || n.Name == "netstandard" || n.Name == "mscorlib" || !seen.Add(n.Name)) continue;
                try { LoadReferences(Assembly.Load(n), seen); } catch (Exception) { }
            }
        }
    }
}

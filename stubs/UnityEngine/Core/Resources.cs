// Stand-in for Unity's Resources, TextAsset and PlayerPrefs (the engine is not available here): text read from src/Resources, other assets blank, prefs kept in a file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        string content;
        byte[] data;

        public TextAsset() { }
        public TextAsset(string text) { content = text; }
        internal TextAsset(byte[] data, string name) { this.data = data; objName = name; }

        public string text { get { return content ?? (content = data == null ? "" : new StreamReader(new MemoryStream(data), Encoding.UTF8, true).ReadToEnd()); } }
        public byte[] bytes { get { return data ?? Encoding.UTF8.GetBytes(text); } }
        public override string ToString() { return text; }
    }

    public static class Resources
    {
        internal static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
        static readonly string[] textExt = { ".txt", ".json", ".xml", ".csv", ".bytes", ".html", ".htm", ".yaml" };
        static readonly Dictionary<string, string> extType = new Dictionary<string, string>
        {
            [".prefab"] = "GameObject", [".fbx"] = "GameObject", [".obj"] = "GameObject", [".mat"] = "Material",
            [".png"] = "Texture2D", [".jpg"] = "Texture2D", [".jpeg"] = "Texture2D", [".tga"] = "Texture2D", [".psd"] = "Texture2D",
            [".wav"] = "AudioClip", [".mp3"] = "AudioClip", [".ogg"] = "AudioClip", [".anim"] = "AnimationClip",
            [".controller"] = "RuntimeAnimatorController", [".shader"] = "Shader", [".ttf"] = "Font", [".otf"] = "Font", [".mesh"] = "Mesh"
        };

        public static T[] FindObjectsOfTypeAll<T>() where T : Object { return Engine.FindAll(typeof(T), true).Cast<T>().ToArray(); }
        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

        public static Object Load(string path, Type systemTypeInstance)
        {
            if (path == null) return null;
            path = path.Replace('\\', '/').Trim('/');
            int slash = path.LastIndexOf('/');
            string dir = Folder(slash < 0 ? "" : path.Substring(0, slash)), last = path.Substring(slash + 1), file = null;
            if (dir != null)
            {
                var files = Directory.GetFiles(dir).Where(f => !f.EndsWith(".meta") && string.Equals(Path.GetFileNameWithoutExtension(f), last, StringComparison.OrdinalIgnoreCase)).OrderBy(f => f, StringComparer.Ordinal).ToList();
                file = files.FirstOrDefault(IsText) ?? files.FirstOrDefault();
            }
            var type = systemTypeInstance ?? typeof(Object);
            // When no file matches, the type falls to GameObject and LoadAs then builds a new
            // empty object, so in this stub a missing path gives a non-null result, unlike Unity,
            // where Resources.Load returns null for an asset that does not exist.
            if (type == typeof(Object)) type = file != null && IsText(file) ? typeof(TextAsset) : Mapped(file) ?? typeof(GameObject);
            return LoadAs(path, last, file, type);
        }

        static bool IsText(string f) { return textExt.Contains(Path.GetExtension(f).ToLowerInvariant()); }

        static Type Mapped(string f)
        {
            string n;
            return f != null && extType.TryGetValue(Path.GetExtension(f).ToLowerInvariant(), out n) ? typeof(Object).Assembly.GetType("UnityEngine." + n) : null;
        }

        static Object LoadAs(string path, string name, string file, Type type)
        {
            string key = path.ToLowerInvariant() + "|" + type.FullName;
            Object o;
            if (cache.TryGetValue(key, out o) && !o.destroyed) return o;
            if (type == typeof(TextAsset))
            {
                if (file == null || !IsText(file)) return null;
                o = new TextAsset(File.ReadAllBytes(file), name);
            }
            else if (type == typeof(GameObject))
            {
                var g = new GameObject(name, true, true, false);
                if (file != null && Path.GetExtension(file).ToLowerInvariant() == ".prefab") Engine.Declare(g, file);
                o = g;
            }
            else if (typeof(Component).IsAssignableFrom(type))
            {
                var prefab = (GameObject)LoadAs(path, name, file, typeof(GameObject));
                o = prefab.GetComponent(type);
            }
            else
            {
                // Assets of other types, such as textures, clips and materials, are built empty
                // here even when no file exists, unlike Unity, which returns null for a missing
                // asset and fills a found one with its data.
                try { o = (Object)Activator.CreateInstance(type, true); } catch (Exception) { return null; }
                o.objName = name;
            }
            if (o != null) cache[key] = o;
            return o;
        }

        internal static string Folder(string rel)
        {
            string d = Engine.ResourcesPath;
            if (d == null || !Directory.Exists(d)) return null;
            foreach (var part in rel.Split('/'))
            {
                if (part.Length == 0) continue;
                string next = Path.Combine(d, part);
                if (!Directory.Exists(next))
                    next = Directory.GetDirectories(d).FirstOrDefault(x => string.Equals(Path.GetFileName(x), part, StringComparison.OrdinalIgnoreCase));
                if (next == null) return null;
                d = next;
            }
            return d;
        }

        public static Object[] LoadAll(string path) { return LoadAll(path, typeof(Object)); }
        public static T[] LoadAll<T>(string path) where T : Object { return LoadAll(path, typeof(T)).Cast<T>().ToArray(); }

        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            var type = systemTypeInstance ?? typeof(Object);
            path = (path ?? "").Replace('\\', '/').Trim('/');
            var res = new List<Object>();
            string dir = Folder(path);
            if (dir != null)
                foreach (var f in Directory.GetFiles(dir).Where(x => !x.EndsWith(".meta")).OrderBy(x => x, StringComparer.Ordinal))
                {
                    string name = Path.GetFileNameWithoutExtension(f), sub = path.Length == 0 ? name : path + "/" + name;
                    Type m = IsText(f) ? typeof(TextAsset) : Mapped(f), kind;
                    if (m == null) kind = type == typeof(Object) ? typeof(GameObject) : type;
                    else if (type.IsAssignableFrom(m)) kind = m;
                    else if (m == typeof(GameObject) && typeof(Component).IsAssignableFrom(type)) kind = type;
                    else if (type.Name == "Sprite" && m.Name == "Texture2D") kind = type;
                    else continue;
                    var o = LoadAs(sub, name, f, kind);
                    if (o != null) res.Add(o);
                }
            var arr = (Object[])Array.CreateInstance(type, res.Count);
            res.CopyTo(arr);
            return arr;
        }

        public static ResourceRequest LoadAsync(string path) { return LoadAsync(path, typeof(Object)); }
        public static ResourceRequest LoadAsync<T>(string path) where T : Object { return LoadAsync(path, typeof(T)); }

        public static ResourceRequest LoadAsync(string path, Type type)
        {
            var r = new ResourceRequest { path = path, type = type };
            Engine.requests.Add(r);
            return r;
        }

        /// <summary>
        /// Nothing is unloaded in this stub and the returned operation is already done, unlike
        /// Unity, which frees unreferenced assets asynchronously.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true, progress = 1f }; }
    }

    public static class PlayerPrefs
    {
        sealed class Store
        {
            public Dictionary<string, int> ints = new Dictionary<string, int>();
            public Dictionary<string, float> floats = new Dictionary<string, float>();
            public Dictionary<string, string> strings = new Dictionary<string, string>();
        }

        static Store store;
        static string file;
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true, WriteIndented = true, NumberHandling = JsonNumberHandling.AllowNamedFloatingPointLiterals };

        static Store S
        {
            get
            {
                if (store != null) return store;
                file = Path.Combine(Engine.DataPath, "PlayerPrefs.json");
                try { if (File.Exists(file)) store = JsonSerializer.Deserialize<Store>(File.ReadAllText(file), options); }
                catch (Exception e) { Debug.LogException(e); }
                return store ?? (store = new Store());
            }
        }

        internal static void Reload() { store = null; }

        static void Write()
        {
            string tmp = file + ".tmp";
            File.WriteAllText(tmp, JsonSerializer.Serialize(S, options));
            File.Move(tmp, file, true);
        }

        static void Drop(string key) { S.ints.Remove(key); S.floats.Remove(key); S.strings.Remove(key); }

        /// <summary>
        /// Each setter writes the whole file at once in this stub, unlike Unity, which keeps
        /// changes in memory until Save is called or the application quits.
        /// </summary>
        public static void SetInt(string key, int value) { Drop(key); S.ints[key] = value; Write(); }
        public static void SetFloat(string key, float value) { Drop(key); S.floats[key] = value; Write(); }
        public static void SetString(string key, string value) { Drop(key); S.strings[key] = value ?? ""; Write(); }
        public static int GetInt(string key, int defaultValue = 0) { int v; return S.ints.TryGetValue(key, out v) ? v : defaultValue; }
        public static float GetFloat(string key, float defaultValue = 0f) { float v; return S.floats.TryGetValue(key, out v) ? v : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { string v; return S.strings.TryGetValue(key, out v) ? v : defaultValue; }
        public static bool HasKey(string key) { return S.ints.ContainsKey(key) || S.floats.ContainsKey(key) || S.strings.ContainsKey(key); }
        public static void DeleteKey(string key) { Drop(key); Write(); }
        public static void DeleteAll() { S.ints.Clear(); S.floats.Clear(); S.strings.Clear(); Write(); }
        public static void Save() { Write(); }
    }
}

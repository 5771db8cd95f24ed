// Stand-in for what Unity's prefab assets hold (the engine is not available here): a prefab's placeholder file
// under src/Resources (Name.prefab, a small JSON) declares what the game's scripts count, name or probe for.
//   { "tag": "Player", "layer": 8, "active": false, "scripts": ["FireArm"], "childCount": 3,
//     "fields": { "ChapterView.missions": 7, "UIShopView.content": "Content", "X.prefab": "@Prefabs/UI/Other", "X.speed": 2 },
//     "children": { "Content": { "position": [0, 1.5, 0], ... } }, "animator": { ... } }
// A number on an array field makes that many elements (child objects "field0".., declared or not, for objects
// and components; blank assets otherwise); a string on an object field (or a list of them on an array) names an
// object of the prefab by path, or, after '@', a resource. A field of an engine component
// ("CapsuleCollider.center": {"x": 0, "y": 1, "z": 0}) adds that component if the object lacks it.
// "position" is the object's local position; "animator" declares its Animator's states (see Animation.cs).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public static partial class Engine
    {
        static readonly JsonDocumentOptions declOptions = new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true };

        /// A game script: a class of the game's own code, not of the engine or a library stand-in.
        internal static bool GameScript(Type t) { return t.Assembly != typeof(Engine).Assembly; }

        /// Whether a probe may grow a component of this type on the placeholder object g.
        internal static bool Grows(GameObject g, Type t) { return g.placeholder && CanAdd(t) && !(g.declared && GameScript(t)); }

        /// An object of a level scene built in code whose content is art (a HUD, a camera rig), as the scene's prefab
        /// instance holds it: engine components, children and engine-typed serialized fields grow on it as on a declared
        /// prefab; game scripts are only those added to it.
        public static GameObject SceneObject(string name, Transform parent = null)
        {
            var g = new GameObject(name, true, true, parent == null) { declared = true };
            if (parent != null) g.tr.SetParent(parent, false);
            return g;
        }

        internal static void Declare(GameObject root, string file)
        {
            string json = File.ReadAllText(file);
            if (json.Trim().Length == 0) return;
            JsonElement node;
            try { node = JsonDocument.Parse(json, declOptions).RootElement.Clone(); }
            catch (JsonException e) { Debug.LogError("Prefab " + file + ": " + e.Message); return; }
            var made = new List<KeyValuePair<GameObject, JsonElement>>();
            Build(root, node, made);
            // Fields name objects anywhere in the prefab, so they are set once the whole tree exists.
            foreach (var kv in made)
            {
                JsonElement fields;
                if (kv.Value.TryGetProperty("fields", out fields))
                    foreach (var f in fields.EnumerateObject()) SetDeclared(root, kv.Key, f.Name, f.Value);
            }
            foreach (var kv in made) foreach (var c in kv.Key.comps.ToArray()) if (!(c is Transform)) Fill(c);
        }

        static void Build(GameObject g, JsonElement node, List<KeyValuePair<GameObject, JsonElement>> made)
        {
            g.declared = true;
            g.decl = node;
            made.Add(new KeyValuePair<GameObject, JsonElement>(g, node));
            JsonElement v;
            if (node.TryGetProperty("tag", out v)) g.tag = v.GetString();
            if (node.TryGetProperty("layer", out v)) g.layer = v.GetInt32();
            if (node.TryGetProperty("active", out v)) g.selfActive = v.GetBoolean();
            if (node.TryGetProperty("position", out v)) g.tr.localPosition = new Vector3(v[0].GetSingle(), v[1].GetSingle(), v[2].GetSingle());
            if (node.TryGetProperty("children", out v))
                foreach (var k in v.EnumerateObject()) Build(PlaceholderChild(g, k.Name), k.Value, made);
            if (node.TryGetProperty("childCount", out v))
            {
                while (g.tr.kids.Count < v.GetInt32()) PlaceholderChild(g, "Child" + g.tr.kids.Count);
                g.fixedKids = true;
            }
            if (node.TryGetProperty("scripts", out v))
                foreach (var s in v.EnumerateArray())
                {
                    var t = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(s.GetString())).FirstOrDefault(x => x != null);
                    if (t == null) Debug.LogError("Prefab " + g.name + ": no script " + s.GetString());
                    else AddComponent(g, t, false);
                }
        }

        static void SetDeclared(GameObject root, GameObject g, string key, JsonElement v)
        {
            int dot = key.LastIndexOf('.');
            string type = key.Substring(0, dot);
            var c = g.GetComponent(type);
            var engineType = c == null ? typeof(Engine).Assembly.GetTypes().FirstOrDefault(t => t.Name == type && CanAdd(t)) : null;
            if (engineType != null) c = g.GetComponent(engineType);
            FieldInfo f = null;
            for (var k = c?.GetType(); f == null && k != null; k = k.BaseType) f = k.GetField(key.Substring(dot + 1), Members);
            if (f == null) { Debug.LogError("Prefab " + root.name + ": no field " + key); return; }
            var t = f.FieldType;
            var item = t.IsArray ? t.GetElementType() : ListItem(t);
            if (item != null && typeof(Object).IsAssignableFrom(item) && v.ValueKind != JsonValueKind.Object)
            {
                var paths = v.ValueKind == JsonValueKind.Array ? v.EnumerateArray().Select(x => x.GetString()).ToArray() : null;
                var a = Array.CreateInstance(item, paths != null ? paths.Length : v.GetInt32());
                for (int i = 0; i < a.Length; i++) a.SetValue(paths != null ? Ref(root, paths[i], item) : Element(g, item, f.Name + i), i);
                f.SetValue(c, t.IsArray ? a : Activator.CreateInstance(t, a));
            }
            else if (typeof(Object).IsAssignableFrom(t) && v.ValueKind == JsonValueKind.String) f.SetValue(c, Ref(root, v.GetString(), t));
            else f.SetValue(c, Convert(v, t));
        }

        /// An object of the prefab by path from its root, or a resource after '@'.
        static Object Ref(GameObject root, string path, Type t)
        {
            if (path.StartsWith("@")) return Resources.Load(path.Substring(1), t == typeof(Object) ? typeof(GameObject) : t);
            var target = root.tr.Find(path).go;
            return t == typeof(GameObject) ? target : target.GetComponent(t);
        }

        static object Element(GameObject g, Type t, string name)
        {
            if (t == typeof(GameObject)) return g.tr.Find(name).go;
            if (typeof(Component).IsAssignableFrom(t)) return g.tr.Find(name).go.GetComponent(t);
            return Blank(t, name);
        }
    }
}

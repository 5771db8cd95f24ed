// Stand-in for Unity's object life cycle, Instantiate copying and serialized field values (the engine is not available here).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.Json;

namespace UnityEngine
{
    public static partial class Engine
    {
        internal sealed class Msgs { public MethodInfo Awake, OnEnable, Start, Update, LateUpdate, FixedUpdate, OnDisable, OnDestroy; }

        const BindingFlags Members = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        static readonly Dictionary<Type, Msgs> msgs = new Dictionary<Type, Msgs>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        static readonly Dictionary<Type, (FieldInfo f, bool ser)[]> fieldCache = new Dictionary<Type, (FieldInfo, bool)[]>();
        static readonly Dictionary<Type, Type[]> required = new Dictionary<Type, Type[]>();
        static readonly JsonSerializerOptions jsonFields = new JsonSerializerOptions { IncludeFields = true };
        static int fillDepth;

        // Messages are found by name on the class hierarchy, any visibility.
        internal static MethodInfo FindMethod(Type t, string name, int argc)
        {
            var key = (t, name, argc);
            MethodInfo r, fallback = null;
            if (methods.TryGetValue(key, out r)) return r;
            for (var k = t; k != null && r == null; k = k.BaseType)
                foreach (var m in k.GetMethods(Members))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition) continue;
                    int n = m.GetParameters().Length;
                    if (n == argc) { r = m; break; }
                    if (n <= 1 && fallback == null) fallback = m;
                }
            return methods[key] = r ?? fallback;
        }

        static MethodInfo Msg(Type t, string n)
        {
            var m = FindMethod(t, n, 0);
            return m != null && m.GetParameters().Length == 0 ? m : null;
        }

        internal static Msgs M(MonoBehaviour b)
        {
            var t = b.GetType();
            Msgs m;
            if (!msgs.TryGetValue(t, out m))
                msgs[t] = m = new Msgs
                {
                    Awake = Msg(t, "Awake"), OnEnable = Msg(t, "OnEnable"), Start = Msg(t, "Start"), Update = Msg(t, "Update"),
                    LateUpdate = Msg(t, "LateUpdate"), FixedUpdate = Msg(t, "FixedUpdate"), OnDisable = Msg(t, "OnDisable"), OnDestroy = Msg(t, "OnDestroy")
                };
            return m;
        }

        static object CallNoArgs(object target, MethodInfo m)
        {
            if (m == null) return null;
            try { return m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, null, null); }
            catch (Exception e) { Debug.LogException(e); return null; }
        }

        internal static object Call(object target, MethodInfo m, object arg)
        {
            try
            {
                var ps = m.GetParameters();
                object[] a = null;
                if (ps.Length == 1)
                {
                    var pt = ps[0].ParameterType;
                    a = new[] { arg ?? (pt.IsValueType ? Activator.CreateInstance(pt) : null) };
                }
                else if (ps.Length > 1) throw new ArgumentException("Method " + m.Name + " takes " + ps.Length + " arguments");
                return m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, a, null);
            }
            catch (Exception e) { Debug.LogException(e); return null; }
        }

        internal static bool Send(GameObject g, string name, object value)
        {
            bool any = false;
            foreach (var c in g.comps.ToArray())
            {
                // Behaviours on an inactive object still get the message here, unlike Unity's
                // SendMessage, which does not send to inactive objects; on an inactive object only
                // a coroutine that the method returns is left unstarted.
                if (!(c is MonoBehaviour b) || b.destroyed) continue;
                var m = FindMethod(b.GetType(), name, value == null ? 0 : 1);
                if (m == null) continue;
                any = true;
                if (Call(b, m, value) is IEnumerator e && g.activeInHierarchy) StartCoroutine(b, e, name);
            }
            return any;
        }

        // Life cycle: Awake when the object is first active, OnEnable/OnDisable as the behaviour goes live or not.
        // While the host builds a scene, the messages wait until all of its objects exist, as in a loaded scene.
        static List<MonoBehaviour> deferred;

        internal static void Sync(MonoBehaviour b)
        {
            if (b.destroyed || b.go == null) return;
            if (deferred != null) { if (!deferred.Contains(b)) deferred.Add(b); return; }
            var g = b.go;
            if (!b.awoken && g.activeInHierarchy)
            {
                b.awoken = true;
                CallNoArgs(b, M(b).Awake);
                if (b.destroyed) return;
            }
            bool on = b.isEnabled && g.activeInHierarchy;
            if (on && !b.live)
            {
                b.live = true;
                CallNoArgs(b, M(b).OnEnable);
                if (!b.started && !b.startQueued) { b.startQueued = true; startQueue.Add(b); }
            }
            else if (!on && b.live)
            {
                b.live = false;
                CallNoArgs(b, M(b).OnDisable);
            }
            if (!g.activeInHierarchy) StopCoroutines(b, c => true);
        }

        internal static void Subtree(GameObject g, List<GameObject> list)
        {
            list.Add(g);
            foreach (var k in g.tr.kids.ToArray()) Subtree(k.go, list);
        }

        internal static void RefreshTree(GameObject g)
        {
            var list = new List<GameObject>();
            Subtree(g, list);
            foreach (var x in list)
                foreach (var c in x.comps.ToArray())
                    if (c is MonoBehaviour b) Sync(b);
        }

        internal static List<GameObject> ActiveObjects(bool inactive = false)
        {
            var list = new List<GameObject>();
            foreach (var r in roots.ToArray()) if (!r.destroyed && (inactive || r.selfActive)) AddActive(r, list, inactive);
            return list;
        }

        static void AddActive(GameObject g, List<GameObject> list, bool inactive)
        {
            list.Add(g);
            foreach (var k in g.tr.kids) if (!k.go.destroyed && (inactive || k.go.selfActive)) AddActive(k.go, list, inactive);
        }

        internal static IEnumerable<Object> FindAll(Type type, bool inactive = false)
        {
            foreach (var g in ActiveObjects(inactive))
            {
                if (type.IsInstanceOfType(g)) yield return g;
                foreach (var c in g.comps.ToArray()) if (!c.destroyed && type.IsInstanceOfType(c)) yield return c;
            }
        }

        internal static bool CanAdd(Type t)
        {
            return typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && !t.ContainsGenericParameters
                && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour);
        }

        internal static Component AddComponent(GameObject g, Type t, bool fill = true)
        {
            if (t == null || !CanAdd(t)) { Debug.LogError("AddComponent asking for invalid type '" + t + "'"); return null; }
            if (typeof(Transform).IsAssignableFrom(t)) { if (t == typeof(RectTransform)) MakeRect(g); return g.tr; }
            foreach (var req in Required(t))
                if (!g.comps.Any(c => !c.destroyed && req.IsInstanceOfType(c)) && CanAdd(req)) AddComponent(g, req);
            Component n;
            try { n = (Component)Activator.CreateInstance(t, true); }
            catch (Exception e) { Debug.LogException(e.InnerException ?? e); return null; }
            n.go = g;
            g.comps.Add(n);
            Defaults(n, 0);
            if (g.placeholder && fill) Fill(n);
            ApplySettings(n);
            if (n is MonoBehaviour b) { behaviours.Add(b); Sync(b); }
            return n;
        }

        static Type[] Required(Type t)
        {
            Type[] r;
            if (required.TryGetValue(t, out r)) return r;
            var l = new List<Type>();
            for (var k = t; k != null; k = k.BaseType)
                foreach (var a in k.GetCustomAttributesData())
                    if (a.AttributeType.Name == "RequireComponent")
                        foreach (var arg in a.ConstructorArguments) if (arg.Value is Type rt) l.Add(rt);
            return required[t] = l.ToArray();
        }

        internal static void MakeRect(GameObject g)
        {
            var old = g.tr;
            if (old is RectTransform) return;
            var r = new RectTransform { go = g };
            r.CopyFrom(old);
            r.parentT = old.parentT;
            if (old.parentT != null) old.parentT.kids[old.parentT.kids.IndexOf(old)] = r;
            foreach (var k in old.kids) { k.parentT = r; r.kids.Add(k); }
            old.kids.Clear();
            g.comps[g.comps.IndexOf(old)] = r;
            g.tr = r;
            old.destroyed = true;
        }

        internal static GameObject PlaceholderChild(GameObject parent, string name)
        {
            var g = new GameObject(name, true, true, false);
            g.declared = parent.declared;
            g.tr.parentT = parent.tr;
            parent.tr.kids.Add(g.tr);
            return g;
        }

        internal static void DestroyNow(Object o)
        {
            if (!Object.Alive(o)) return;
            if (o is GameObject g)
            {
                var list = new List<GameObject>();
                Subtree(g, list);
                foreach (var x in list)
                    foreach (var c in x.comps.ToArray())
                        if (c is MonoBehaviour b && b.live) { b.live = false; CallNoArgs(b, M(b).OnDisable); }
                foreach (var x in list)
                    foreach (var c in x.comps.ToArray())
                        if (c is MonoBehaviour b && b.awoken && !b.destroyed) CallNoArgs(b, M(b).OnDestroy);
                foreach (var x in list) { x.destroyed = true; foreach (var c in x.comps) Kill(c); }
                if (g.tr.parentT != null) g.tr.parentT.kids.Remove(g.tr); else roots.Remove(g);
            }
            else if (o is Component c)
            {
                if (c is Transform) { Debug.LogError("Can't destroy Transform component of '" + c.name + "'."); return; }
                if (c is MonoBehaviour b)
                {
                    if (b.live) { b.live = false; CallNoArgs(b, M(b).OnDisable); }
                    if (b.awoken && !b.destroyed) CallNoArgs(b, M(b).OnDestroy);
                }
                Kill(c);
                c.go?.comps.Remove(c);
            }
            else o.destroyed = true;
        }

        static void Kill(Component c)
        {
            c.destroyed = true;
            if (c is MonoBehaviour b) { StopCoroutines(b, x => true); CancelInvokes(b, null); }
        }

        // Instantiate: a deep copy of the hierarchy; references into it point to the copies.
        internal static Object Clone(Object original, Transform parent, bool worldSpace, bool hasPose, Vector3 pos, Quaternion rot)
        {
            if (!Object.Alive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            var src = original as GameObject ?? (original as Component)?.go;
            if (src == null) return original.CloneAsset();
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            var made = new List<KeyValuePair<Component, Component>>();
            var g = CloneTree(src, map, made);
            foreach (var kv in made) CopyFields(kv.Key, kv.Value, map);
            g.objName = src.objName + "(Clone)";
            if (parent != null) { g.tr.parentT = parent; parent.kids.Add(g.tr); }
            else { g.inScene = true; roots.Add(g); }
            if (hasPose) { g.tr.position = pos; g.tr.rotation = rot; }
            else if (parent == null ? src.tr.parentT != null : worldSpace) { g.tr.position = src.tr.position; g.tr.rotation = src.tr.rotation; }
            foreach (var kv in made)
            {
                Defaults(kv.Value, 0);
                // Settings are applied again to every cloned component, so a setting for its type
                // overrides the value just copied from the original, unlike Unity, where an
                // instance keeps the serialized values of the object it was instantiated from.
                ApplySettings(kv.Value);
                if (kv.Value is MonoBehaviour b) behaviours.Add(b);
            }
            RefreshTree(g);
            return original is Component oc ? (Object)map[oc] : g;
        }

        static GameObject CloneTree(GameObject s, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> made)
        {
            var g = new GameObject(s.objName, s.tr is RectTransform, s.placeholder, false);
            g.selfActive = s.selfActive;
            g.declared = s.declared;
            g.decl = s.decl;
            g.fixedKids = s.fixedKids;
            g.tag = s.tag;
            g.layer = s.layer;
            g.tr.CopyFrom(s.tr);
            map[s] = g;
            map[s.tr] = g.tr;
            foreach (var c in s.comps)
            {
                if (c is Transform || c.destroyed) continue;
                Component n;
                try { n = (Component)Activator.CreateInstance(c.GetType(), true); }
                catch (Exception e) { Debug.LogException(e.InnerException ?? e); continue; }
                n.go = g;
                g.comps.Add(n);
                if (c is Behaviour sb) ((Behaviour)n).isEnabled = sb.isEnabled;
                map[c] = n;
                made.Add(new KeyValuePair<Component, Component>(c, n));
            }
            foreach (var k in s.tr.kids)
            {
                if (k.go.destroyed) continue;
                var kc = CloneTree(k.go, map, made);
                kc.tr.parentT = g.tr;
                g.tr.kids.Add(kc.tr);
            }
            return g;
        }

        // Serialized fields: public or [SerializeField], not static/readonly/[NonSerialized].
        static (FieldInfo f, bool ser)[] Fields(Type t)
        {
            (FieldInfo, bool)[] r;
            if (fieldCache.TryGetValue(t, out r)) return r;
            var l = new List<(FieldInfo, bool)>();
            for (var k = t; k != null && k != typeof(object) && k != typeof(Object) && k != typeof(Component) && k != typeof(Behaviour)
                 && k != typeof(MonoBehaviour) && k != typeof(Transform); k = k.BaseType)
                foreach (var f in k.GetFields(Members))
                    l.Add((f, !f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.CustomAttributes.Any(a => a.AttributeType.Name == "SerializeField"))));
            return fieldCache[t] = l.ToArray();
        }

        static bool SerializableClass(Type t)
        {
            return t.IsClass && !t.IsAbstract && !t.IsArray && t != typeof(string) && !t.ContainsGenericParameters
                && (t.Attributes & TypeAttributes.Serializable) != 0 && !typeof(Object).IsAssignableFrom(t)
                && !typeof(Delegate).IsAssignableFrom(t) && !(t.Namespace ?? "").StartsWith("System");
        }

        static Type ListItem(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null; }

        static object New(Type t)
        {
            try { return Activator.CreateInstance(t, true); }
            catch (Exception) { return RuntimeHelpers.GetUninitializedObject(t); }
        }

        // Unity's serializer never leaves a serialized string, array, list or [Serializable] class null.
        static void Defaults(object o, int depth)
        {
            foreach (var (f, ser) in Fields(o.GetType()))
            {
                if (!ser) continue;
                var t = f.FieldType;
                var v = f.GetValue(o);
                if (v != null)
                {
                    // Nested serializable classes are filled only down to depth 7 here, where
                    // Unity's serializer goes down to a depth of 10.
                    if (depth < 7 && SerializableClass(v.GetType())) Defaults(v, depth + 1);
                    continue;
                }
                if (t == typeof(string)) v = "";
                else if (t.IsArray && t.GetArrayRank() == 1) v = Array.CreateInstance(t.GetElementType(), 0);
                else if (ListItem(t) != null) v = Activator.CreateInstance(t);
                else if (depth < 7 && SerializableClass(t)) { v = New(t); Defaults(v, depth + 1); }
                if (v != null) f.SetValue(o, v);
            }
        }

        // A component added to a placeholder object gets blank placeholders for its null Object fields.
        static void Fill(Component c)
        {
            if (fillDepth >= 2) return;
            fillDepth++;
            try
            {
                foreach (var (f, ser) in Fields(c.GetType()))
                {
                    var t = f.FieldType;
                    if (!ser || !typeof(Object).IsAssignableFrom(t) || t == typeof(Object) || f.GetValue(c) != null) continue;
                    Object v = null;
                    // Unity never assigns an unset reference by itself; here a GameObject field
                    // takes the object that Find returns for the field's name, a component field
                    // takes that object's component when Grows allows it, and any other concrete
                    // asset type gets a blank named after the field.
                    if (t == typeof(GameObject)) v = c.go.tr.Find(f.Name).go;
                    else if (typeof(Component).IsAssignableFrom(t)) { if (Grows(c.go, t)) v = c.go.tr.Find(f.Name).go.GetComponent(t); }
                    else if (!t.IsAbstract) v = Blank(t, f.Name);
                    if (v != null) f.SetValue(c, v);
                }
            }
            finally { fillDepth--; }
        }

        /// A blank asset of type t named name (null where t can't be made).
        static Object Blank(Type t, string name)
        {
            try { var o = (Object)Activator.CreateInstance(t, true); o.objName = name; return o; }
            catch (Exception) { return null; }
        }

        // Like Unity, only serialized fields are copied; the others keep what the constructor gave them.
        static void CopyFields(object s, object d, Dictionary<Object, Object> map)
        {
            object r;
            foreach (var (f, ser) in Fields(s.GetType()))
                if (ser && Copy(f.GetValue(s), map, 0, out r)) f.SetValue(d, r);
        }

        static Object Remap(Object o, Dictionary<Object, Object> map)
        {
            Object n;
            return map.TryGetValue(o, out n) ? n : o;
        }

        static bool Copy(object v, Dictionary<Object, Object> map, int depth, out object r)
        {
            r = v;
            if (v == null || v is string) return true;
            if (v is Object o) { r = Remap(o, map); return true; }
            var t = v.GetType();
            if (t.IsValueType) return true;
            // Past depth 7 this returns false, so a field keeps the clone's constructor value and
            // an array or list item keeps the original's reference, whereas Unity copies
            // serialized nesting down to 10 levels.
            if (depth >= 7) return false;
            object e;
            if (v is Array a && t.GetArrayRank() == 1)
            {
                var n = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) { var x = a.GetValue(i); n.SetValue(Copy(x, map, depth + 1, out e) ? e : x, i); }
                r = n;
                return true;
            }
            if (ListItem(t) != null)
            {
                var n = (IList)Activator.CreateInstance(t);
                foreach (var x in (IList)v) n.Add(Copy(x, map, depth + 1, out e) ? e : x);
                r = n;
                return true;
            }
            if (!SerializableClass(t)) return false;
            var inst = New(t);
            foreach (var (f, ser) in Fields(t))
                if (ser && Copy(f.GetValue(v), map, depth + 1, out e)) f.SetValue(inst, e);
            r = inst;
            return true;
        }

        // Settings {"TypeName.fieldName": value} stand in for the values Unity would load from prefab and scene data.
        static void ApplySettings(Component c)
        {
            if (settings.Count == 0) return;
            foreach (var kv in settings)
            {
                int dot = kv.Key.LastIndexOf('.');
                if (dot <= 0) continue;
                string tn = kv.Key.Substring(0, dot), fn = kv.Key.Substring(dot + 1);
                for (var t = c.GetType(); t != null && t != typeof(Component); t = t.BaseType)
                    if (t.Name == tn || (t.FullName ?? "").Replace('+', '.') == tn) { SetMember(c, t, fn, kv.Value); break; }
            }
        }

        static void SetMember(object o, Type t, string name, JsonElement v)
        {
            try
            {
                for (var k = t; k != null; k = k.BaseType)
                {
                    // Settings reach a field of any visibility, serialized or not and readonly or
                    // not, and any writable property, not only the serialized fields that Unity's
                    // scene and prefab data restore; the first match walking from t toward its
                    // base types wins.
                    var f = k.GetField(name, Members);
                    if (f != null) { f.SetValue(o, Convert(v, f.FieldType)); return; }
                    var p = k.GetProperty(name, Members);
                    if (p != null && p.CanWrite) { p.SetValue(o, Convert(v, p.PropertyType)); return; }
                }
                Debug.LogWarning("Setting " + t.Name + "." + name + ": no such field");
            }
            catch (Exception e) { Debug.LogError("Setting " + t.Name + "." + name + ": " + e.Message); }
        }

        static object Convert(JsonElement v, Type t)
        {
            if (v.ValueKind == JsonValueKind.Null) return null;
            if (t == typeof(string)) return v.ValueKind == JsonValueKind.String ? v.GetString() : v.GetRawText();
            if (t.IsEnum) return v.ValueKind == JsonValueKind.Number ? Enum.ToObject(t, v.GetInt64()) : Enum.Parse(t, v.GetString(), true);
            if (t == typeof(bool)) return v.ValueKind == JsonValueKind.String ? bool.Parse(v.GetString()) : v.GetBoolean();
            if (t.IsPrimitive || t == typeof(decimal))
                return System.Convert.ChangeType(v.ValueKind == JsonValueKind.String ? (object)v.GetString() : v.GetDecimal(), t, CultureInfo.InvariantCulture);
            var item = t.IsArray ? t.GetElementType() : ListItem(t);
            if (item != null && v.ValueKind == JsonValueKind.Array)
            {
                var items = v.EnumerateArray().Select(x => Convert(x, item)).ToList();
                if (t.IsArray)
                {
                    var a = Array.CreateInstance(item, items.Count);
                    for (int i = 0; i < items.Count; i++) a.SetValue(items[i], i);
                    return a;
                }
                var l = (IList)Activator.CreateInstance(t);
                foreach (var x in items) l.Add(x);
                return l;
            }
            return JsonSerializer.Deserialize(v.GetRawText(), t, jsonFields);
        }
    }
}

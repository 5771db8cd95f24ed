// Stand-in for Unity's UnityEngine.GameObject (the engine is not available here).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> comps = new List<Component>();
        internal Transform tr;
        internal bool selfActive = true, inScene, placeholder, dontDestroy, declared, fixedKids;
        internal System.Text.Json.JsonElement decl;
        string tagName = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false, false, true) { }

        public GameObject(string name, params Type[] components) : this(name, false, false, true)
        {
            if (components != null) foreach (var t in components) AddComponent(t);
        }

        internal GameObject(string name, bool rect, bool placeholder, bool inScene)
        {
            objName = name ?? "";
            this.placeholder = placeholder;
            tr = rect ? new RectTransform() : new Transform();
            tr.go = this;
            comps.Add(tr);
            if (inScene) { this.inScene = true; Engine.roots.Add(this); }
        }

        void Check() { if (destroyed) throw new MissingReferenceException("The object of type 'GameObject' has been destroyed but you are still trying to access it."); }

        public Transform transform { get { Check(); return tr; } }
        public GameObject gameObject { get { return this; } }
        public string tag { get { return tagName; } set { tagName = value ?? "Untagged"; } }
        public int layer { get; set; }
        public SceneManagement.Scene scene { get { return tr.root.go.inScene ? Engine.active : default(SceneManagement.Scene); } }
        public bool activeSelf { get { return selfActive; } }
        public bool activeInHierarchy { get { return selfActive && !destroyed && (tr.parentT != null ? tr.parentT.go.activeInHierarchy : inScene); } }
        internal bool ActiveChain { get { return selfActive && (tr.parentT == null || tr.parentT.go.ActiveChain); } }
        public bool active { get { return activeInHierarchy; } set { SetActive(value); } }
        /// <summary>
        /// CompareTag accepts any string here, while Unity reports an error for a tag that is not
        /// defined.
        /// </summary>
        public bool CompareTag(string tag) { return tagName == tag; }

        public void SetActive(bool value)
        {
            Check();
            if (selfActive == value) return;
            selfActive = value;
            Engine.RefreshTree(this);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type componentType) { Check(); return Engine.AddComponent(this, componentType); }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

        public Component GetComponent(Type type)
        {
            Check();
            foreach (var c in comps) if (!c.destroyed && type.IsInstanceOfType(c)) return c;
            // Unlike Unity, whose GetComponent returns null when no component matches, this stub
            // adds and returns a new component whenever Engine.Grows approves the type.
            return Engine.Grows(this, type) ? Engine.AddComponent(this, type) : null;
        }

        public Component GetComponent(string type)
        {
            foreach (var c in comps) if (!c.destroyed && (c.GetType().Name == type || c.GetType().FullName == type)) return c;
            return null;
        }

        public T[] GetComponents<T>() { return Cast<T>(Collect(typeof(T), false, true)); }
        public Component[] GetComponents(Type type) { return Collect(type, false, true).ToArray(); }
        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool includeInactive) { return (T)(object)GetComponentInChildren(typeof(T), includeInactive); }

        public Component GetComponentInChildren(Type type, bool includeInactive = false)
        {
            var l = Collect(type, true, includeInactive, true);
            if (l.Count > 0) return l[0];
            // Unity returns null here when nothing matches, but this stub may instead add the
            // component to a placeholder child made by Engine.PlaceholderChild.
            return Engine.Grows(this, type) ? Engine.AddComponent(Engine.PlaceholderChild(this, type.Name), type) : null;
        }

        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return Cast<T>(Collect(typeof(T), true, includeInactive)); }
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) { return Collect(type, true, includeInactive).ToArray(); }
        public T GetComponentInParent<T>() { return (T)(object)GetComponentInParent(typeof(T)); }

        public Component GetComponentInParent(Type type)
        {
            // This stub searches parents whether or not they are active, while Unity's
            // GetComponentInParent without includeInactive skips inactive objects.
            for (var t = transform; t != null; t = t.parentT)
                foreach (var c in t.go.comps) if (!c.destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }

        static T[] Cast<T>(List<Component> l)
        {
            var a = new T[l.Count];
            for (int i = 0; i < a.Length; i++) a[i] = (T)(object)l[i];
            return a;
        }

        List<Component> Collect(Type type, bool children, bool includeInactive, bool firstOnly = false)
        {
            Check();
            var res = new List<Component>();
            Walk(this, type, children, includeInactive, firstOnly, res);
            return res;
        }

        static void Walk(GameObject g, Type type, bool children, bool all, bool firstOnly, List<Component> res)
        {
            if (!all && !g.ActiveChain) return;
            foreach (var c in g.comps)
                if (!c.destroyed && type.IsInstanceOfType(c)) { res.Add(c); if (firstOnly) return; }
            if (!children) return;
            foreach (var k in g.tr.kids.ToArray())
            {
                if (k.destroyed) continue;
                Walk(k.go, type, true, all, firstOnly, res);
                if (firstOnly && res.Count > 0) return;
            }
        }

        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            if (!Engine.Send(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool any = false;
            var list = new List<GameObject>();
            Engine.Subtree(this, list);
            foreach (var g in list) if (g.activeInHierarchy) any |= Engine.Send(g, methodName, value);
            if (!any && options == SendMessageOptions.RequireReceiver) Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
        }

        public static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            bool anchored = name[0] == '/';
            var parts = name.Trim('/').Split('/');
            foreach (var g in Engine.ActiveObjects())
            {
                if (g.objName != parts[parts.Length - 1]) continue;
                var t = g.tr;
                int i = parts.Length - 2;
                for (; i >= 0; i--)
                {
                    t = t.parentT;
                    if (t == null || t.go.objName != parts[i]) break;
                }
                if (i < 0 && (!anchored || t.parentT == null)) return g;
            }
            return null;
        }

        public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            // A tag that is not defined simply matches nothing and gives null in this stub,
            // whereas Unity throws for an undefined tag.
            foreach (var g in Engine.ActiveObjects()) if (g.tagName == tag) return g;
            return null;
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            var l = new List<GameObject>();
            foreach (var g in Engine.ActiveObjects()) if (g.tagName == tag) l.Add(g);
            return l.ToArray();
        }

        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            var g = new GameObject(type.ToString());
            string collider = type == PrimitiveType.Sphere ? "SphereCollider" : type == PrimitiveType.Capsule ? "CapsuleCollider"
                : type == PrimitiveType.Cube ? "BoxCollider" : "MeshCollider";
            foreach (var n in new[] { "MeshFilter", "MeshRenderer", collider })
            {
                var t = typeof(Object).Assembly.GetType("UnityEngine." + n);
                if (t != null && CanAddType(t)) g.AddComponent(t);
            }
            return g;
        }

        static bool CanAddType(Type t) { return typeof(Component).IsAssignableFrom(t) && !t.IsAbstract; }
    }
}

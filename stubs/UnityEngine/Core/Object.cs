// Stand-in for Unity's UnityEngine.Object, Component, Behaviour and MonoBehaviour (the engine is not available here).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class MissingReferenceException : Exception
    {
        public MissingReferenceException() { }
        public MissingReferenceException(string message) : base(message) { }
    }

    public class MissingComponentException : Exception
    {
        public MissingComponentException() { }
        public MissingComponentException(string message) : base(message) { }
    }

    public class Object
    {
        static int lastId;
        internal int id = ++lastId;
        internal bool destroyed;
        internal string objName = "";

        public string name
        {
            get { var c = this as Component; return c != null && c.go != null ? c.go.objName : objName; }
            set { var c = this as Component; if (c != null && c.go != null) c.go.objName = value; else objName = value; }
        }

        public int GetInstanceID() { return id; }
        public override int GetHashCode() { return id; }
        public override bool Equals(object other) { return other is Object o ? this == o : other == null && destroyed; }
        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        internal static bool Alive(Object o) { return (object)o != null && !o.destroyed; }
        public static implicit operator bool(Object o) { return Alive(o); }

        public static bool operator ==(Object a, Object b)
        {
            bool an = (object)a == null, bn = (object)b == null;
            if (an || bn) return (an || a.destroyed) && (bn || b.destroyed);
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        internal Object CloneAsset()
        {
            var copy = (Object)MemberwiseClone();
            copy.id = ++lastId;
            copy.destroyed = false;
            copy.objName = objName + "(Clone)";
            return copy;
        }

        public static Object Instantiate(Object original) { return Engine.Clone(original, null, false, false, default, default); }
        public static Object Instantiate(Object original, Transform parent) { return Engine.Clone(original, parent, false, false, default, default); }
        public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace) { return Engine.Clone(original, parent, instantiateInWorldSpace, false, default, default); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Engine.Clone(original, null, true, true, position, rotation); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) { return Engine.Clone(original, parent, true, true, position, rotation); }
        public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Instantiate((Object)original, parent); }
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object { return (T)Instantiate((Object)original, parent, worldPositionStays); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Instantiate((Object)original, position, rotation); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object { return (T)Instantiate((Object)original, position, rotation, parent); }

        public static void Destroy(Object obj, float t = 0f) { if (Alive(obj)) Engine.MarkForDestroy(obj, t); }
        public static void DestroyObject(Object obj, float t = 0f) { Destroy(obj, t); }
        /// <summary>
        /// allowDestroyingAssets is ignored, so this stub destroys any live object, whereas Unity
        /// refuses to destroy an asset unless the flag is true.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets = false) { if (Alive(obj)) Engine.DestroyNow(obj); }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject g = target as GameObject ?? (target as Component)?.go;
            if (g == null) return;
            while (g.tr.parentT != null) g = g.tr.parentT.go;
            g.dontDestroy = true;
        }

        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
        public static T[] FindObjectsOfType<T>() where T : Object { return (T[])FindObjectsOfType(typeof(T)); }
        public static Object FindObjectOfType(Type type) { foreach (Object o in Engine.FindAll(type)) return o; return null; }

        public static Object[] FindObjectsOfType(Type type)
        {
            var list = new List<Object>(Engine.FindAll(type));
            var arr = (Object[])Array.CreateInstance(type, list.Count);
            list.CopyTo(arr);
            return arr;
        }
    }

    public class Component : Object
    {
        internal GameObject go;

        void Check() { if (destroyed) throw new MissingReferenceException("The object of type '" + GetType().Name + "' has been destroyed but you are still trying to access it."); }
        public GameObject gameObject { get { Check(); return go; } }
        public Transform transform { get { Check(); return go?.tr; } }
        public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
        public bool CompareTag(string tag) { return gameObject.tag == tag; }

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public Component GetComponent(Type type) { return gameObject.GetComponent(type); }
        public Component GetComponent(string type) { return gameObject.GetComponent(type); }
        public T[] GetComponents<T>() { return gameObject.GetComponents<T>(); }
        public Component[] GetComponents(Type type) { return gameObject.GetComponents(type); }
        public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive) { return gameObject.GetComponentInChildren<T>(includeInactive); }
        public Component GetComponentInChildren(Type type) { return gameObject.GetComponentInChildren(type); }
        public T[] GetComponentsInChildren<T>() { return gameObject.GetComponentsInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return gameObject.GetComponentsInChildren<T>(includeInactive); }
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) { return gameObject.GetComponentsInChildren(type, includeInactive); }
        public T GetComponentInParent<T>() { return gameObject.GetComponentInParent<T>(); }
        public Component GetComponentInParent(Type type) { return gameObject.GetComponentInParent(type); }

        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { gameObject.SendMessage(methodName, value, options); }
        public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { gameObject.BroadcastMessage(methodName, value, options); }
    }

    public class Behaviour : Component
    {
        internal bool isEnabled = true;

        public bool enabled
        {
            get { return isEnabled; }
            set { if (isEnabled == value) return; isEnabled = value; if (this is MonoBehaviour mb) Engine.Sync(mb); }
        }

        public bool isActiveAndEnabled { get { return isEnabled && !destroyed && go != null && go.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, live, started, startQueued;

        public static void print(object message) { Debug.Log(message); }

        public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine, null); }
        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            var m = Engine.FindMethod(GetType(), methodName, value == null ? 0 : 1);
            if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
            var e = Engine.Call(this, m, value) as IEnumerator;
            return e == null ? null : Engine.StartCoroutine(this, e, methodName);
        }

        public void StopCoroutine(IEnumerator routine) { Engine.StopCoroutines(this, c => routine != null && ReferenceEquals(c.root, routine)); }
        public void StopCoroutine(Coroutine routine) { Engine.StopCoroutines(this, c => ReferenceEquals(c, routine)); }
        public void StopCoroutine(string methodName) { Engine.StopCoroutines(this, c => c.method == methodName); }
        public void StopAllCoroutines() { Engine.StopCoroutines(this, c => true); }

        public void Invoke(string methodName, float time) { Engine.AddInvoke(this, methodName, time, -1f); }
        public void InvokeRepeating(string methodName, float time, float repeatRate) { Engine.AddInvoke(this, methodName, time, repeatRate); }
        public void CancelInvoke() { Engine.CancelInvokes(this, null); }
        public void CancelInvoke(string methodName) { Engine.CancelInvokes(this, methodName); }
    }
}

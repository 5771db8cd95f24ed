// Stand-in for Unity's UnityEngine.Transform and RectTransform (the engine is not available here); the math is real.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Vector3 lp = Vector3.zero, ls = Vector3.one;
        internal Quaternion lr = Quaternion.identity;
        internal Transform parentT;
        internal readonly List<Transform> kids = new List<Transform>();

        internal Transform() { }

        public Vector3 localPosition { get { return lp; } set { lp = value; } }
        public Quaternion localRotation { get { return lr; } set { lr = value; } }
        public Vector3 localScale { get { return ls; } set { ls = value; } }
        public Vector3 localEulerAngles { get { return lr.eulerAngles; } set { lr = Quaternion.Euler(value); } }

        public Vector3 position
        {
            get { return parentT != null ? parentT.TransformPoint(lp) : lp; }
            set { lp = parentT != null ? parentT.InverseTransformPoint(value) : value; }
        }

        public Quaternion rotation
        {
            get { return parentT != null ? parentT.rotation * lr : lr; }
            set { lr = parentT != null ? Inv(parentT.rotation) * value : value; }
        }

        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        public Vector3 lossyScale { get { return parentT != null ? Mul(parentT.lossyScale, ls) : ls; } }
        public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation(value, Vector3.up); } }
        public Vector3 right { get { return rotation * Vector3.right; } }
        public Vector3 up { get { return rotation * Vector3.up; } }

        public Matrix4x4 localToWorldMatrix
        {
            get
            {
                var m = Matrix4x4.TRS(lp, lr, ls);
                return parentT != null ? parentT.localToWorldMatrix * m : m;
            }
        }

        public Matrix4x4 worldToLocalMatrix { get { return localToWorldMatrix.inverse; } }

        public Vector3 TransformPoint(Vector3 p)
        {
            var v = lr * Mul(ls, p) + lp;
            return parentT != null ? parentT.TransformPoint(v) : v;
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            var v = parentT != null ? parentT.InverseTransformPoint(p) : p;
            return Div(Inv(lr) * (v - lp), ls);
        }

        public Vector3 TransformDirection(Vector3 d) { return rotation * d; }
        public Vector3 InverseTransformDirection(Vector3 d) { return Inv(rotation) * d; }
        public Vector3 TransformVector(Vector3 v) { return TransformPoint(v) - TransformPoint(Vector3.zero); }
        public Vector3 InverseTransformVector(Vector3 v) { return InverseTransformPoint(v) - InverseTransformPoint(Vector3.zero); }

        public void LookAt(Transform target) { LookAt(target.position, Vector3.up); }
        public void LookAt(Transform target, Vector3 worldUp) { LookAt(target.position, worldUp); }
        public void LookAt(Vector3 worldPosition) { LookAt(worldPosition, Vector3.up); }

        public void LookAt(Vector3 worldPosition, Vector3 worldUp)
        {
            var d = worldPosition - position;
            if (d.sqrMagnitude > 1e-10f) rotation = Quaternion.LookRotation(d, worldUp);
        }

        public void Rotate(Vector3 eulers) { Rotate(eulers, Space.Self); }
        public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z), Space.Self); }
        public void Rotate(float x, float y, float z, Space relativeTo) { Rotate(new Vector3(x, y, z), relativeTo); }
        public void Rotate(Vector3 eulers, Space relativeTo) { Turn(Quaternion.Euler(eulers), relativeTo); }
        public void Rotate(Vector3 axis, float angle) { Rotate(axis, angle, Space.Self); }
        public void Rotate(Vector3 axis, float angle, Space relativeTo) { Turn(Quaternion.AngleAxis(angle, axis), relativeTo); }

        void Turn(Quaternion q, Space relativeTo)
        {
            if (relativeTo == Space.Self) lr = lr * q;
            else rotation = q * rotation;
        }

        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            var q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point);
            rotation = q * rotation;
        }

        public void Translate(Vector3 translation) { Translate(translation, Space.Self); }
        public void Translate(float x, float y, float z) { Translate(new Vector3(x, y, z), Space.Self); }
        public void Translate(Vector3 translation, Space relativeTo) { position = position + (relativeTo == Space.Self ? TransformDirection(translation) : translation); }

        public Transform parent { get { return parentT; } set { SetParent(value, true); } }
        public Transform root { get { var t = this; while (t.parentT != null) t = t.parentT; return t; } }
        public int childCount { get { return kids.Count; } }

        public Transform GetChild(int index)
        {
            // On a placeholder object without a declared childCount, this stub grows blank
            // children up to the index, so an index past the end gives a new child, unlike Unity,
            // which throws for an index out of range.
            if (go.placeholder && !go.fixedKids) while (kids.Count <= index) Engine.PlaceholderChild(go, "Child" + kids.Count);
            if (index < 0 || index >= kids.Count) throw new UnityException("Transform child out of bounds");
            return kids[index];
        }

        public Transform Find(string n)
        {
            var t = this;
            foreach (var part in n.Split('/'))
            {
                if (part.Length == 0) continue;
                Transform next = null;
                foreach (var k in t.kids) if (k.go.objName == part) { next = k; break; }
                if (next == null)
                {
                    // Under a placeholder object, a missing name makes a new child of that name in
                    // this stub, unlike Unity, where Find returns null when no child matches.
                    if (!t.go.placeholder) return null;
                    next = Engine.PlaceholderChild(t.go, part).tr;
                }
                t = next;
            }
            return t;
        }

        public Transform FindChild(string n) { return Find(n); }
        public bool IsChildOf(Transform p) { for (var t = this; t != null; t = t.parentT) if (t == p) return true; return false; }

        public void SetParent(Transform p) { SetParent(p, true); }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == parentT) return;
            for (var t = p; t != null; t = t.parentT) if (t == this) return;
            Vector3 wp = default, wsc = default;
            Quaternion wr = default;
            if (worldPositionStays) { wp = position; wr = rotation; wsc = lossyScale; }
            bool scene = root.go.inScene;
            if (parentT != null) parentT.kids.Remove(this); else Engine.roots.Remove(go);
            parentT = p;
            if (p != null) p.kids.Add(this);
            else { go.inScene = scene; if (scene) Engine.roots.Add(go); }
            if (worldPositionStays)
            {
                position = wp; rotation = wr;
                ls = p != null ? Div(wsc, p.lossyScale) : wsc;
            }
            Engine.RefreshTree(go);
        }

        public void DetachChildren() { foreach (var k in kids.ToArray()) k.SetParent(null, true); }
        public int GetSiblingIndex() { return parentT != null ? parentT.kids.IndexOf(this) : Engine.roots.IndexOf(go); }

        public void SetSiblingIndex(int index)
        {
            var list = parentT != null ? parentT.kids : null;
            // Root objects keep their place in this stub, unlike Unity, where SetSiblingIndex also
            // reorders the top-level objects of a scene.
            if (list == null) return;
            list.Remove(this);
            list.Insert(Math.Max(0, Math.Min(index, list.Count)), this);
        }

        public void SetAsFirstSibling() { SetSiblingIndex(0); }
        public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }
        public IEnumerator GetEnumerator() { return kids.ToArray().GetEnumerator(); }

        internal virtual void CopyFrom(Transform o) { lp = o.lp; lr = o.lr; ls = o.ls; }

        internal static Vector3 Mul(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }
        static float D(float a, float b) { return b == 0f ? 0f : a / b; }
        internal static Vector3 Div(Vector3 a, Vector3 b) { return new Vector3(D(a.x, b.x), D(a.y, b.y), D(a.z, b.z)); }
        static Quaternion Inv(Quaternion q) { return Quaternion.Inverse(q); }
    }

    public class UnityException : Exception
    {
        public UnityException(string message) : base(message) { }
    }

    public sealed class RectTransform : Transform
    {
        Vector2 min = new Vector2(0.5f, 0.5f), max = new Vector2(0.5f, 0.5f), piv = new Vector2(0.5f, 0.5f), size = new Vector2(100f, 100f);

        public Vector2 anchorMin { get { return min; } set { var a = anchoredPosition; min = value; anchoredPosition = a; } }
        public Vector2 anchorMax { get { return max; } set { var a = anchoredPosition; max = value; anchoredPosition = a; } }
        public Vector2 pivot { get { return piv; } set { piv = value; } }
        public Vector2 sizeDelta { get { return size; } set { size = value; } }

        Vector2 AnchorReference()
        {
            var p = parentT as RectTransform;
            if (p == null) return new Vector2(0f, 0f);
            var r = p.rect;
            return new Vector2(r.x + r.width * (min.x + (max.x - min.x) * piv.x), r.y + r.height * (min.y + (max.y - min.y) * piv.y));
        }

        public Vector2 anchoredPosition
        {
            get { var a = AnchorReference(); return new Vector2(lp.x - a.x, lp.y - a.y); }
            set { var a = AnchorReference(); lp = new Vector3(value.x + a.x, value.y + a.y, lp.z); }
        }

        public Vector3 anchoredPosition3D
        {
            get { var a = anchoredPosition; return new Vector3(a.x, a.y, lp.z); }
            set { anchoredPosition = new Vector2(value.x, value.y); lp = new Vector3(lp.x, lp.y, value.z); }
        }

        public Rect rect
        {
            get
            {
                float w = size.x, h = size.y;
                var p = parentT as RectTransform;
                if (p != null)
                {
                    var pr = p.rect;
                    w += pr.width * (max.x - min.x);
                    h += pr.height * (max.y - min.y);
                }
                return new Rect(-piv.x * w, -piv.y * h, w, h);
            }
        }

        public Vector2 offsetMin
        {
            get { var a = anchoredPosition; return new Vector2(a.x - size.x * piv.x, a.y - size.y * piv.y); }
            set
            {
                var o = offsetMin; float dx = value.x - o.x, dy = value.y - o.y;
                var a = anchoredPosition;
                size = new Vector2(size.x - dx, size.y - dy);
                anchoredPosition = new Vector2(a.x + dx * (1f - piv.x), a.y + dy * (1f - piv.y));
            }
        }

        public Vector2 offsetMax
        {
            get { var a = anchoredPosition; return new Vector2(a.x + size.x * (1f - piv.x), a.y + size.y * (1f - piv.y)); }
            set
            {
                var o = offsetMax; float dx = value.x - o.x, dy = value.y - o.y;
                var a = anchoredPosition;
                size = new Vector2(size.x + dx, size.y + dy);
                anchoredPosition = new Vector2(a.x + dx * piv.x, a.y + dy * piv.y);
            }
        }

        internal override void CopyFrom(Transform o)
        {
            base.CopyFrom(o);
            if (o is RectTransform r) { min = r.min; max = r.max; piv = r.piv; size = r.size; }
        }
    }
}

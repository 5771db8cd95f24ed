// Stand-in for Unity's physics (colliders, rigidbodies, Physics queries); the engine is not available here: queries test the
// world bounds of the enabled colliders on active objects, and trigger colliders send OnTriggerEnter / Stay / Exit.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum QueryTriggerInteraction { UseGlobal = 0, Ignore = 1, Collide = 2 }

    public class Collider : Component
    {
        private bool m_Enabled = true;
        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
        public bool isTrigger;

        public Bounds bounds { get { return WorldBounds(transform, new Bounds(LocalCenter, LocalSize)); } }
        protected virtual Vector3 LocalCenter { get { return Vector3.zero; } }
        protected virtual Vector3 LocalSize { get { return Vector3.one; } }

        internal static Bounds WorldBounds(Transform t, Bounds local)
        {
            Matrix4x4 w = t.localToWorldMatrix;
            Bounds b = new Bounds(w.MultiplyPoint3x4(local.min), Vector3.zero);
            for (int i = 1; i < 8; i++)
                b.Encapsulate(w.MultiplyPoint3x4(new Vector3((i & 1) == 0 ? local.min.x : local.max.x,
                    (i & 2) == 0 ? local.min.y : local.max.y, (i & 4) == 0 ? local.min.z : local.max.z)));
            return b;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
        protected override Vector3 LocalCenter { get { return center; } }
        protected override Vector3 LocalSize { get { return size; } }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        public float height = 2f;
        protected override Vector3 LocalCenter { get { return center; } }
        protected override Vector3 LocalSize { get { return new Vector3(2f * radius, Mathf.Max(height, 2f * radius), 2f * radius); } }
    }

    public class Collider2D : Behaviour { }
    public class PolygonCollider2D : Collider2D { }

    public class Rigidbody : Component { }

    public class Rigidbody2D : Component
    {
        public float gravityScale = 1f;
        public void AddRelativeForce(Vector2 relativeForce) { }
    }

    public class Collision
    {
        public Collider collider { get; internal set; }
        public GameObject gameObject { get { return collider != null ? collider.gameObject : null; } }
        public Transform transform { get { return collider != null ? collider.transform : null; } }
    }

    public static class Physics
    {
        private const int DefaultRaycastLayers = -5;
        private static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        { RaycastHit hitInfo; return Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask, queryTriggerInteraction); }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        { return Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask, queryTriggerInteraction); }

        // The nearest hit; a collider that the ray starts inside is not hit, as in Unity.
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            hitInfo = Cast(ray, 0f, maxDistance, layerMask, queryTriggerInteraction).FirstOrDefault();
            return hitInfo.collider != null;
        }

        public static bool Linecast(Vector3 start, Vector3 end, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        { RaycastHit hitInfo; return Linecast(start, end, out hitInfo, layerMask, queryTriggerInteraction); }

        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        { return Raycast(new Ray(start, end - start), out hitInfo, (end - start).magnitude, layerMask, queryTriggerInteraction); }

        public static RaycastHit[] SphereCastAll(Vector3 origin, float radius, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        { return SphereCastAll(new Ray(origin, direction), radius, maxDistance, layerMask, queryTriggerInteraction); }

        // Every collider the swept sphere touches, nearest first; one it overlaps at the start is hit at distance 0,
        // point zero and normal against the sweep, as in Unity.
        public static RaycastHit[] SphereCastAll(Ray ray, float radius, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        { return Cast(ray, Mathf.Max(radius, 0f), maxDistance, layerMask, queryTriggerInteraction).ToArray(); }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = -1, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        { return Colliders(layerMask, queryTriggerInteraction).Where(c => c.bounds.SqrDistance(position) <= radius * radius).ToArray(); }

        // The enabled colliders on active objects of the scene that the mask and the trigger rule admit (UseGlobal hits
        // triggers, as Unity's default queriesHitTriggers).
        static IEnumerable<Collider> Colliders(int layerMask, QueryTriggerInteraction query)
        {
            foreach (Collider c in Engine.FindAll(typeof(Collider)))
                if (c.enabled && (layerMask & (1 << c.gameObject.layer)) != 0 && !(c.isTrigger && query == QueryTriggerInteraction.Ignore))
                    yield return c;
        }

        static IEnumerable<RaycastHit> Cast(Ray ray, float radius, float maxDistance, int layerMask, QueryTriggerInteraction query)
        {
            var hits = new List<RaycastHit>();
            foreach (var c in Colliders(layerMask, query))
            {
                Bounds b = c.bounds;
                float t;
                if (radius > 0f && b.SqrDistance(ray.origin) <= radius * radius)
                    hits.Add(new RaycastHit { collider = c, distance = 0f, point = Vector3.zero, normal = -ray.direction });
                else if (ray.direction != Vector3.zero && !b.Contains(ray.origin) && Sweep(b, ray, radius, maxDistance, out t))
                {
                    Vector3 p = b.ClosestPoint(ray.GetPoint(t));
                    hits.Add(new RaycastHit { collider = c, distance = t, point = radius > 0f ? p : ray.GetPoint(t), normal = Normal(b, p) });
                }
            }
            return hits.OrderBy(h => h.distance);
        }

        // The first distance within maxDistance at which a sphere of radius moved along the ray touches the box: where
        // the ray enters the box grown by radius (for a ray, radius 0, that is the answer); then, as the distance to the
        // box is convex along the ray, its least value is searched, and back from there the point where it is radius.
        static bool Sweep(Bounds b, Ray ray, float radius, float maxDistance, out float t)
        {
            Bounds grown = b;
            grown.Expand(2f * radius);
            float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
            t = 0f;
            for (int i = 0; i < 3; i++)
            {
                float o = ray.origin[i], d = ray.direction[i], lo = grown.min[i], hi = grown.max[i];
                if (Mathf.Abs(d) < 1e-8f) { if (o < lo || o > hi) return false; continue; }
                float t1 = (lo - o) / d, t2 = (hi - o) / d;
                enter = Mathf.Max(enter, Mathf.Min(t1, t2));
                exit = Mathf.Min(exit, Mathf.Max(t1, t2));
            }
            float near = Mathf.Max(enter, 0f), far = Mathf.Min(exit, maxDistance);
            if (near > far) return false;
            t = near;
            if (radius == 0f) return true;
            float a = near, z = far, r2 = radius * radius;
            for (int k = 0; k < 60; k++)
            {
                float m1 = a + (z - a) / 3f, m2 = z - (z - a) / 3f;
                if (b.SqrDistance(ray.GetPoint(m1)) <= b.SqrDistance(ray.GetPoint(m2))) z = m2; else a = m1;
            }
            if (b.SqrDistance(ray.GetPoint(z)) > r2) return false;
            a = near;
            for (int k = 0; k < 40; k++)
            {
                float m = (a + z) / 2f;
                if (b.SqrDistance(ray.GetPoint(m)) <= r2) z = m; else a = m;
            }
            t = z;
            return true;
        }

        // The outward normal of the box face that the point lies on.
        static Vector3 Normal(Bounds b, Vector3 p)
        {
            Vector3 n = Vector3.zero;
            float best = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                float dLo = Mathf.Abs(p[i] - b.min[i]), dHi = Mathf.Abs(b.max[i] - p[i]);
                if (Mathf.Min(dLo, dHi) < best) { best = Mathf.Min(dLo, dHi); n = Vector3.zero; n[i] = dLo < dHi ? -1f : 1f; }
            }
            return n;
        }

        // Each fixed step: a collider whose bounds came to meet a trigger collider's bounds sends OnTriggerEnter, one
        // that still meets it OnTriggerStay, one that left OnTriggerExit, to the scripts of both objects with the other
        // collider. No Rigidbody is asked for (the game's objects carry none); a collider that is destroyed, disabled or
        // deactivated while inside sends no exit, as in Unity.
        internal static void Step()
        {
            var all = Colliders(-1, QueryTriggerInteraction.Collide).ToArray();
            var box = all.Select(c => c.bounds).ToArray();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < all.Length; i++)
                for (int j = i + 1; j < all.Length; j++)
                    if ((all[i].isTrigger || all[j].isTrigger) && all[i].gameObject != all[j].gameObject && box[i].Intersects(box[j]))
                        now.Add(all[i].GetInstanceID() < all[j].GetInstanceID() ? (all[i], all[j]) : (all[j], all[i]));
            foreach (var p in now) Notify(p, touching.Remove(p) ? "OnTriggerStay" : "OnTriggerEnter");
            foreach (var p in touching) if (all.Contains(p.Item1) && all.Contains(p.Item2)) Notify(p, "OnTriggerExit");
            touching = now;
        }

        static void Notify((Collider, Collider) pair, string message)
        {
            if (pair.Item1.destroyed || pair.Item2.destroyed) return;
            Engine.Send(pair.Item1.gameObject, message, pair.Item2);
            Engine.Send(pair.Item2.gameObject, message, pair.Item1);
        }
    }

    public static class Physics2D
    {
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = -5)
        { return default(RaycastHit2D); }
    }
}

// Stand-in for Unity's physics (colliders, rigidbodies, Physics queries); the engine is not available here: queries report no hit.
namespace UnityEngine
{
    public enum QueryTriggerInteraction { UseGlobal = 0, Ignore = 1, Collide = 2 }

    public class Collider : Component
    {
        private bool m_Enabled = true;
        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }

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

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        { return false; }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        { hitInfo = default(RaycastHit); return false; }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        { hitInfo = default(RaycastHit); return false; }

        public static bool Linecast(Vector3 start, Vector3 end, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        { return false; }

        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        { hitInfo = default(RaycastHit); return false; }

        public static RaycastHit[] SphereCastAll(Vector3 origin, float radius, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        { return new RaycastHit[0]; }

        public static RaycastHit[] SphereCastAll(Ray ray, float radius, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        { return new RaycastHit[0]; }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = -1, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        { return new Collider[0]; }
    }

    public static class Physics2D
    {
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = -5)
        { return default(RaycastHit2D); }
    }
}

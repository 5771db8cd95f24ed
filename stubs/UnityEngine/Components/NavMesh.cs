// Stand-in for Unity's navigation (NavMesh, NavMeshAgent, NavMeshPath); the engine is not available here: every point is on the mesh and a path is the straight line.
namespace UnityEngine
{
    public enum NavMeshPathStatus { PathComplete = 0, PathPartial = 1, PathInvalid = 2 }

    public struct NavMeshHit
    {
        public Vector3 position;
        public bool hit;
    }

    public class NavMeshPath
    {
        private Vector3[] m_Corners = new Vector3[0];
        public Vector3[] corners { get { return (Vector3[])m_Corners.Clone(); } internal set { m_Corners = value; } }
        public NavMeshPathStatus status { get; internal set; } = NavMeshPathStatus.PathInvalid;
    }

    public static class NavMesh
    {
        public const int AllAreas = -1;

        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            hit = new NavMeshHit { position = sourcePosition, hit = true };
            return true;
        }

        public static bool CalculatePath(Vector3 sourcePosition, Vector3 targetPosition, int areaMask, NavMeshPath path)
        {
            path.corners = new[] { sourcePosition, targetPosition };
            path.status = NavMeshPathStatus.PathComplete;
            return true;
        }
    }

    public class NavMeshObstacle : Behaviour { }

    public class NavMeshAgent : Behaviour
    {
        private Vector3 m_Destination;

        public float speed = 3.5f;
        public float angularSpeed = 120f;
        public float acceleration = 8f;
        public float stoppingDistance;
        public bool hasPath { get; private set; }
        public bool pathPending { get { return false; } }
        /// <summary>
        /// Velocity stays zero and assignments are dropped, and nothing moves the transform, so in
        /// this stub the agent changes place only by Warp or a direct change to its transform,
        /// unlike Unity's agent, which steers toward its destination each frame.
        /// </summary>
        public Vector3 velocity { get { return Vector3.zero; } set { } }
        public Vector3 desiredVelocity { get { return Vector3.zero; } }
        /// <summary>
        /// Straight-line distance to the destination, where Unity measures along the path's
        /// corners.
        /// </summary>
        public float remainingDistance { get { return hasPath ? Vector3.Distance(transform.position, m_Destination) : 0f; } }

        public bool SetDestination(Vector3 target)
        {
            m_Destination = target;
            hasPath = true;
            return true;
        }

        public bool CalculatePath(Vector3 targetPosition, NavMeshPath path)
        {
            return NavMesh.CalculatePath(transform.position, targetPosition, NavMesh.AllAreas, path);
        }

        public bool SetPath(NavMeshPath path)
        {
            Vector3[] c = path.corners;
            if (path.status == NavMeshPathStatus.PathInvalid || c.Length == 0) { ResetPath(); return false; }
            return SetDestination(c[c.Length - 1]);
        }

        public void ResetPath() { hasPath = false; }

        public bool Warp(Vector3 newPosition)
        {
            transform.position = newPosition;
            hasPath = false;
            return true;
        }
    }
}

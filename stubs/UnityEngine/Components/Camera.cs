// Stand-in for Unity's Camera, Canvas, CanvasGroup, GUI and Gizmos; the engine is not available here: a simple perspective projection, nothing is drawn.
namespace UnityEngine
{
    public enum RenderMode { ScreenSpaceOverlay = 0, ScreenSpaceCamera = 1, WorldSpace = 2 }

    public class Camera : Behaviour
    {
        /// <summary>
        /// Field of view is fixed at 60 degrees; Unity's camera uses its settable fieldOfView,
        /// which starts at 60.
        /// </summary>
        private const float FieldOfView = 60f;

        public RenderTexture targetTexture;

        /// <summary>
        /// When no enabled, active camera is tagged MainCamera, this falls back to the first camera
        /// found, unlike Unity, which then returns null.
        /// </summary>
        public static Camera main
        {
            get
            {
                Camera first = null;
                foreach (Camera c in Object.FindObjectsOfType<Camera>())
                {
                    if (c.enabled && c.gameObject.activeInHierarchy && c.CompareTag("MainCamera")) return c;
                    if (first == null) first = c;
                }
                return first;
            }
        }

        private static float Aspect { get { return Screen.height > 0 ? (float)Screen.width / Screen.height : 1f; } }
        private static float TanHalf { get { return Mathf.Tan(FieldOfView * 0.5f * Mathf.Deg2Rad); } }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float z = Mathf.Abs(local.z) < 1e-6f ? 1e-6f : local.z;
            return new Vector3(0.5f + 0.5f * local.x / (z * TanHalf * Aspect), 0.5f + 0.5f * local.y / (z * TanHalf), local.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = WorldToViewportPoint(position);
            return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            Vector3 local = new Vector3((position.x * 2f - 1f) * position.z * TanHalf * Aspect, (position.y * 2f - 1f) * position.z * TanHalf, position.z);
            return transform.position + transform.rotation * local;
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return ViewportToWorldPoint(new Vector3(position.x / Mathf.Max(1, Screen.width), position.y / Mathf.Max(1, Screen.height), position.z));
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 far = ScreenToWorldPoint(new Vector3(position.x, position.y, 1f));
            return new Ray(transform.position, far - transform.position);
        }

        /// <summary>
        /// Does nothing, unlike Unity, which renders the camera's view into its target.
        /// </summary>
        public void Render() { }
    }

    public class Canvas : Behaviour
    {
        public RenderMode renderMode = RenderMode.ScreenSpaceOverlay;
        public float planeDistance = 100f;
        public int sortingOrder;
        private Camera m_WorldCamera;

        public Camera worldCamera { get { return m_WorldCamera; } set { m_WorldCamera = value; } }
        public Rect pixelRect { get { return new Rect(0f, 0f, Screen.width, Screen.height); } }
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
    }

    public class GUIStyle { }

    public static class GUI
    {
        public static void Box(Rect position, string text) { }
    }

    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static void DrawCube(Vector3 center, Vector3 size) { }
    }
}

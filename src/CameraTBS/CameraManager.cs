/*
 * Holds the turn-based camera rig's references and tuning values and publishes them through a
 * static instance set in Start. The rig is read from the hierarchy. This object's transform is the
 * focus, its first child carries the main Camera, and that camera's first child carries the
 * virtual Camera, so this order of children must be kept. Other code reads the serialized limits
 * through the read-only properties. It calls GetCameraPosition to place the camera for a distance
 * and PushRayCastAllSide to test for nearby objects on the chosen layers.
 */
using UnityEngine;

namespace CameraTBS
{
    public class CameraManager : MonoBehaviour
    {
        private Player nextTurnPlayer;

        [SerializeField]
        private GameObject virtualFocusPrefab;

        public Transform VirtualFocusAttack { get; private set; }
        public Camera VirtualCameraAttack { get; private set; }

        [SerializeField, Header("Const:")]
        private float minShowDistance;

        [SerializeField]
        private Vector2 rangeAngleThirdPersonEvent;

        public Transform focus { get; private set; }
        public Camera camera { get; private set; }
        public Camera virtualCamera { get; private set; }

        [Header("Ray Cast:")]
        [SerializeField]
        private float rayCastDistance = 1.5f;
        [SerializeField]
        private LayerMask rayCastLayerMask;

        public Vector3 StickDirection { get; private set; }

        public float DesiredCameraDistance { get; private set; }

        /// <summary>
        /// Assigned in Start, so it is null for code that reads it before this component's Start
        /// has run.
        /// </summary>
        public static CameraManager instance { get; set; }

        public Vector2 RangeAngleThirdPersonEvent { get { return rangeAngleThirdPersonEvent; } }
        public LayerMask RayCastLayerMask { get { return rayCastLayerMask; } }
        public float RaycastDistance { get { return rayCastDistance; } }

        public float MinShowDistance { get { return minShowDistance; } }

        void Start()
        {
            instance = this;

            focus = transform;
            camera = focus.GetChild(0).GetComponent<Camera>();
            virtualCamera = camera.transform.GetChild(0).GetComponent<Camera>();
        }

        /// <summary>
        /// Casts four horizontal rays of length rayCastDistance from the target along world
        /// forward, back, right and left, and returns true at the first hit on rayCastLayerMask. A
        /// null target gives false. Each direction expression reduces to a unit axis, so position +
        /// forward - position is (0, 0, 1).
        /// </summary>
        public bool PushRayCastAllSide(Transform target)
        {
            if (target == null) return false;

            // Draws the four probe directions, each one unit long, in the Scene view.
            Debug.DrawRay(target.position, target.position + Vector3.forward - target.position, Color.green);
            Debug.DrawRay(target.position, target.position - Vector3.forward - target.position, Color.green);
            Debug.DrawRay(target.position, target.position + Vector3.right - target.position, Color.magenta);
            Debug.DrawRay(target.position, target.position - Vector3.right - target.position, Color.magenta);

            if (Physics.Raycast(target.position, target.position + Vector3.forward - target.position, rayCastDistance, (int)rayCastLayerMask))
                return true;
            if (Physics.Raycast(target.position, target.position - Vector3.forward - target.position, rayCastDistance, (int)rayCastLayerMask))
                return true;
            if (Physics.Raycast(target.position, target.position + Vector3.right - target.position, rayCastDistance, (int)rayCastLayerMask))
                return true;
            if (Physics.Raycast(target.position, target.position - Vector3.right - target.position, rayCastDistance, (int)rayCastLayerMask))
                return true;

            return false;
        }

        /// <summary>
        /// Get the local camera position for the given distance to the focus.
        /// </summary>
        public Vector3 GetCameraPosition(float distance)
        {
            // Places the camera half the distance back on both x and z and the full distance up,
            // so distance 10 gives (-5, 10, -5).
            float y = distance / -2f;
            return new Vector3(y, distance, y);
        }
    }
}

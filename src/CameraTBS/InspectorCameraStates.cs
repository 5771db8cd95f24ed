/*
 * Collects the Inspector-tuned settings for the camera states and publishes them through a static
 * instance set in Awake. On Awake it reads the display diagonal from GlobalData and turns it into
 * a size factor. It multiplies the default, scale and dynamic-scale distance settings by that
 * factor, so larger screens get larger camera distances. The other settings, including
 * tpCameraDistance, are used as set in the Inspector. Code that reads these values, such as
 * CameraState.Enter, relies on this Awake having run first.
 */
using UnityEngine;

namespace CameraTBS
{
    public class InspectorCameraStates : MonoBehaviour
    {
        /// <summary>
        /// Serialized so the value read in Awake can be seen in the Inspector; any value typed
        /// there is replaced in Awake.
        /// </summary>
        [SerializeField, Header("Diagonal: ")]
        private float currentDiagonal;
        [SerializeField]
        private float minDiagonal = 5.5f;
        [SerializeField]
        private float maxDiagonal = 9.7f;

        /// <summary>
        /// Overwritten in Awake with the factor chosen for the current diagonal.
        /// </summary>
        [SerializeField]
        private float diagonalCurrentFactor = 1f;
        [SerializeField]
        private float diagonalMinFactor = 1f;
        [SerializeField]
        private float diagonalMaxFactor = 1.3f;

        [Space(4), Header("DefaultState:")]
        public CameraAngleSettings defaultStateCameraAngle;
        public CameraDistanceSettings defaultStateCameraDistance;

        /// <summary>
        /// position
        /// </summary>
        [Header("MoveState:")]
        public CameraFocusPositionSettigs moveStateFocusPosition;

        /// <summary>
        /// euliareAngle
        /// </summary>
        [Header("Rotation90State:")]
        public CameraFocusRotationSettings rotation90StateFocusRotation;

        /// <summary>
        /// euliareAngle
        /// </summary>
        [Header("RotationDynamicAngleState:")]
        public CameraFocusRotationSettings rotationDesiredAngleStateFocusRotation;

        /// <summary>
        /// Distance from the camera to the focus.
        /// </summary>
        [Header("ScaleState:")]
        public CameraDistanceSettings scaleStateCameraDistance;
        [Header("ScaleDynamicState:")]
        public CameraDistanceSettings scaledynamicCameraDistance;

        /// <summary>
        /// position
        /// </summary>
        [Header("ShowState:")]
        public CameraFocusPositionSettigs showStateFocusPosition;
        [Header("ShowScreenState:")]
        public CameraFocusPositionSettigs showScreenStateFocusPosition;
        [Header("LookAtState:")]
        public CameraFocusPositionSettigs lookatStateFocusPosition;

        [Header("SakeState:")]
        public CameraShakeSettings shake;
        [Header("ThirdPersonCameraState:")]
        public CameraFocusPositionSettigs tpFocusPosition;
        public CameraDistanceSettings tpCameraDistance;

        public static InspectorCameraStates instance { get; set; }

        void Awake()
        {
            instance = this;
            currentDiagonal = GlobalData.CurrentDiagonalDisplay;

            Log.Write("Current Diagonal: " + currentDiagonal);

            // At or below minDiagonal the factor is 1 rather than diagonalMinFactor; with the
            // default values both are 1.
            if (currentDiagonal <= minDiagonal)
            {
                diagonalCurrentFactor = 1f;
            }
            else if (currentDiagonal > minDiagonal && currentDiagonal < maxDiagonal)
            {
                // Between the limits the factor goes linearly from diagonalMinFactor to
                // diagonalMaxFactor; for example 8 inches gives 1 + 0.3 × 2.5 / 4.2 ≈ 1.18.
                var percentDiagonalMax = (currentDiagonal - minDiagonal) / (maxDiagonal - minDiagonal);
                diagonalCurrentFactor = Mathf.Lerp(diagonalMinFactor, diagonalMaxFactor, percentDiagonalMax);
            }
            else
            {
                // At or above maxDiagonal the factor is capped, so 10 inches gives 1.3 with the
                // defaults.
                diagonalCurrentFactor = diagonalMaxFactor;
            }
            Log.Write("Diagonal Facttor: " + diagonalCurrentFactor);

            MultiplicationDiagonalFactory(ref defaultStateCameraDistance);
            MultiplicationDiagonalFactory(ref scaleStateCameraDistance);
            MultiplicationDiagonalFactory(ref scaledynamicCameraDistance);
        }

        /// <summary>
        /// Scales the target distance and both limits together, so for factor 1.3 a 10 to 20 range
        /// with target 15 becomes 13 to 26 with target 19.5. It runs once per Awake, so the
        /// Inspector values act as the values for the smallest screens.
        /// </summary>
        void MultiplicationDiagonalFactory(ref CameraDistanceSettings settings)
        {
            settings.desiredDistance *= diagonalCurrentFactor;
            settings.min_max_Distance.x *= diagonalCurrentFactor;
            settings.min_max_Distance.y *= diagonalCurrentFactor;
        }
    }
}

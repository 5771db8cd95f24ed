using UnityEngine;

namespace CameraTBS
{
    /// <summary>
    /// Tilt of the camera under its root, as euler angles. While CameraSettings.lerpCameraAngle is
    /// on, currentAngle moves toward desiredAngle by speedChangeAngle of the gap each frame and
    /// snaps once within stopLerpAngle degrees.
    /// </summary>
    [System.Serializable]
    public struct CameraAngleSettings
    {
        public Vector3 currentAngle;
        public Vector3 desiredAngle;
        public float speedChangeAngle;
        public float stopLerpAngle;
    }
}

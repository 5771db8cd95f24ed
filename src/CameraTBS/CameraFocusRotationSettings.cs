using UnityEngine;

namespace CameraTBS
{
    /// <summary>
    /// Turn of the camera root around the focus, as euler angles; the yaw is not wrapped, so a
    /// step of +90 from 350 goes to 440. While CameraSettings.lerpRotation is on, currentAngle
    /// moves toward desiredAngle by speedChangeAngle of the gap each frame and snaps once within
    /// stopLerpDistance degrees.
    /// </summary>
    [System.Serializable]
    public struct CameraFocusRotationSettings
    {
        public Vector3 currentAngle;
        public Vector3 desiredAngle;
        public float speedChangeAngle;
        public float stopLerpDistance;
    }
}

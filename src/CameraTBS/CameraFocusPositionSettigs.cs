using UnityEngine;

namespace CameraTBS
{
    /// <summary>
    /// World position of the point the camera looks at. While CameraSettings.lerpMove is on,
    /// currentPosition moves toward desiredPosition by speedChangePosition times speedMove of the
    /// gap each frame and snaps once within stopLerpDistance.
    /// </summary>
    [System.Serializable]
    public struct CameraFocusPositionSettigs
    {
        public Vector3 currentPosition;
        public Vector3 desiredPosition;
        public float speedMove;
        public float speedChangePosition;
        public float stopLerpDistance;
    }
}

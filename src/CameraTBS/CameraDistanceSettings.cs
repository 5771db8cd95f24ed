using UnityEngine;

namespace CameraTBS
{
    /// <summary>
    /// Distance from the camera to the focus, kept within min_max_Distance (x min, y max). While
    /// CameraSettings.lerpScale is on, currentDistance moves toward desiredDistance by
    /// speedChangeDistance of the gap each frame and snaps once within stopLerpDistance.
    /// </summary>
    [System.Serializable]
    public struct CameraDistanceSettings
    {
        public float currentDistance;
        public float desiredDistance;
        public float speedChangeDistance;
        public float stopLerpDistance;
        public Vector2 min_max_Distance;
    }
}

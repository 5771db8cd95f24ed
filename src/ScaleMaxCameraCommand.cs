/*
 * Zooms fully out. It sets the distance range to 6–12 and targets the maximum of 12. It replaces
 * the whole desired camera angle with (50,50,0) and starts both lerps at speed 0.1 with a stop
 * threshold of 0.1.
 */
using UnityEngine;

public class ScaleMaxCameraCommand : BaseCommand
{
    #region init
    private const float SPEED_CHANGE_DISTANCE = 0.1f;
    private const float STOP_LERP_DISTANCE = 0.1f;

    [Inject]
    public CameraSettings cameraSettings { get; private set; }
    private Vector2 MIN_MAX = new Vector2(6, 12);
    private Vector3 ANGLE = new Vector3(50, 50, 0);
    #endregion

    #region methods
    public override void Execute()
    {
        cameraSettings.distance.min_max_Distance = MIN_MAX;
        cameraSettings.distance.speedChangeDistance = SPEED_CHANGE_DISTANCE;
        cameraSettings.distance.desiredDistance = MIN_MAX.y;
        cameraSettings.distance.stopLerpDistance = STOP_LERP_DISTANCE;
        cameraSettings.lerpScale = true;

        // The whole vector is replaced, yaw included, while ScaleCameraCommand changes only the
        // pitch.
        cameraSettings.cameraAngle.desiredAngle = ANGLE;
        cameraSettings.cameraAngle.speedChangeAngle = SPEED_CHANGE_DISTANCE;
        cameraSettings.cameraAngle.stopLerpAngle = STOP_LERP_DISTANCE;
        cameraSettings.lerpCameraAngle = true;
    }
    #endregion
}

/*
 * Zooms the camera by the float offset in the event and tilts its pitch to match the zoom level,
 * then starts both the distance lerp and the angle lerp.
 */
using UnityEngine;

public class ScaleCameraCommand : BaseCommand
{
    #region init
    [Inject]
    public CameraSettings cameraSettings { get; private set; }

    private const float SPEED_CHANGE_DISTANCE = 0.05f;
    private const float STOP_LERP_DISTANCE = 0.1f;

    private float distance;
    
    private Vector2 MIN_MAX = new Vector2(6, 12);
    private Vector3 MIN_ANGLE = new Vector3(40, 50, 0);
    private Vector3 MAX_ANGLE = new Vector3(50, 50, 0);

    private Vector3 angleEuler;
    #endregion

    #region methods
    public override void Execute()
    {
        if (eventData.data == null)
            return;

        Distance();
    }

    private void Distance()
    {
        distance = (float)eventData.data;
        distance = cameraSettings.distance.currentDistance + distance;
        // The clamp uses the limits already held in the settings, before MIN_MAX overwrites them
        // below, so a changed range only applies from the next call.
        distance = Mathf.Clamp(distance, cameraSettings.distance.min_max_Distance.x, cameraSettings.distance.min_max_Distance.y);

        cameraSettings.distance.speedChangeDistance = SPEED_CHANGE_DISTANCE;
        cameraSettings.distance.min_max_Distance = MIN_MAX;
        cameraSettings.distance.desiredDistance = distance;
        cameraSettings.lerpScale = true;

        // Pitch follows the current distance, not the new target, as a share of the 12 maximum. At
        // distance 9 the share is 75 percent, which is 7.5 of the 10-degree range, giving a pitch
        // of 47.5. Across 6 to 12 the pitch runs from 45 to 50.
        float percent = cameraSettings.distance.currentDistance * 100 / MIN_MAX.y;
        float rangeAngle = MAX_ANGLE.x - MIN_ANGLE.x;
        float percentAngle = (rangeAngle * percent) / 100;
        cameraSettings.cameraAngle.desiredAngle.x = MIN_ANGLE.x + percentAngle;
        cameraSettings.cameraAngle.desiredAngle.x = Mathf.Clamp(cameraSettings.cameraAngle.desiredAngle.x, MIN_ANGLE.x, MAX_ANGLE.x);

        // The distance speed and stop constants are reused for the angle lerp.
        cameraSettings.cameraAngle.speedChangeAngle = SPEED_CHANGE_DISTANCE;
        cameraSettings.cameraAngle.stopLerpAngle = STOP_LERP_DISTANCE;
        cameraSettings.lerpCameraAngle = true;
    }
    #endregion
}

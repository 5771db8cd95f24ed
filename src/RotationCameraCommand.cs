/*
 * Adds the event's float to the desired yaw and starts the rotation lerp with a fixed speed and
 * stop distance; for example, 90 on a desired angle of (50,0,0) gives (50,90,0).
 */
using UnityEngine;

public class RotationCameraCommand : BaseCommand
{
    #region init
    [Inject]
    public CameraSettings cameraSetting { get; private set; }

    private const float SPEED_CHANGE_ROTATION = 0.12f;
    private const float STOP_LERP_DISTANCE = 0.1f;

    private float angle;
    private Vector3 CAMERA_ANGLE = new Vector3(50, 50, 0);
    #endregion

    #region methods
    public override void Execute()
    {
        if (eventData.data == null)
            return;
        // The data must be a boxed float; any other type makes this cast throw.
        angle = (float)eventData.data;
        cameraSetting.rotation.speedChangeAngle = SPEED_CHANGE_ROTATION;
        cameraSetting.rotation.stopLerpDistance = STOP_LERP_DISTANCE;
        cameraSetting.rotation.desiredAngle += new Vector3(0, angle, 0);

        cameraSetting.lerpRotation = true;
    }

    #endregion
}

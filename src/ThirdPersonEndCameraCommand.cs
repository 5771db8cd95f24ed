/*
 * Returns the camera angle, rotation and distance to the values held in the late fields of the
 * shared settings.
 */
using UnityEngine;

public class ThirdPersonEndCameraCommand : BaseCommand
{
    [Inject]
    public CameraSettings cameraSettings { get; private set; }

    public override void Execute()
    {
        cameraSettings.cameraAngle = cameraSettings.lateCameraAngle;
        cameraSettings.rotation = cameraSettings.lateRotation;
        cameraSettings.distance = cameraSettings.lateDistance;
    }
}

using UnityEngine;

public class MoveCameraCommand : BaseCommand
{
    private const float SPEED_MOVE = 1f;
    private const float SPEED_CHANGE_POSITION = 0.3f;

    [Inject]
    public CameraSettings cameraSettings { get; private set; }

    /// <summary>
    /// Data is a boxed Vector3 pan step on the ground plane, x to the right of the screen and z up
    /// it. The step is turned by the camera's yaw (root turn plus tilt yaw) and added to the
    /// desired focus, and the focus lerps after it.
    /// </summary>
    public override void Execute()
    {
        if (eventData.data == null)
            return;

        Vector3 step = (Vector3)eventData.data;
        float yaw = cameraSettings.rotation.currentAngle.y + cameraSettings.cameraAngle.currentAngle.y;

        cameraSettings.focus.speedMove = SPEED_MOVE;
        cameraSettings.focus.speedChangePosition = SPEED_CHANGE_POSITION;
        cameraSettings.focus.desiredPosition += Quaternion.Euler(0, yaw, 0) * step;
        cameraSettings.lerpMove = true;
    }
}

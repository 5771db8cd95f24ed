/*
 * Jumps the camera focus straight to the Vector3 in the event, with no animation, by setting both
 * current and desired position and turning the move lerp off; null data does nothing.
 */
using UnityEngine;

public class ShowPositionCameraCommand : BaseCommand
{
    #region init
    [Inject]
    public CameraSettings cameraSettings { get; private set; }

    private Vector3 position;
    #endregion

    #region methods
    public override void Execute()
    {
        if (eventData.data == null) return;
        position = (Vector3)eventData.data;
        cameraSettings.focus.desiredPosition = position;
        cameraSettings.focus.currentPosition = position;
        cameraSettings.lerpMove = false;
    }
    #endregion
}

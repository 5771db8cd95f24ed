/*
 * Ends following by turning off the focus lerp, clearing the followed target and recording the
 * event type in CameraSettings.
 */
using UnityEngine;

public class FollowObjectEndCameraCommand : BaseCommand
{
    [Inject]
    public CameraSettings cameraSettings { get; private set; }

    public override void Execute()
    {
        cameraSettings.lerpMove = false;
        cameraSettings.target = null;
        cameraSettings.eventGlobal = (EventGlobal)eventData.type;
    }
}

/*
 * Starts following the Transform passed as event data by storing it as the CameraSettings target,
 * setting fixed move speeds and turning on lerpMove; null data is ignored.
 * FollowObjectEndCameraCommand undoes these settings.
 */
using UnityEngine;

public class FollowObjectStartCameraCommand : BaseCommand
{
    private const float SPEED_MOVE = 1f;
    private const float SPEED_CHANGE_POSITION = 0.3f;

    private Transform target;

    [Inject]
    public CameraSettings cameraSettings { get; private set; }

    public override void Execute()
    {
        if (eventData.data == null)
        {
            return;
        }
        target = (Transform)eventData.data;

        cameraSettings.focus.speedMove = SPEED_MOVE;
        cameraSettings.focus.speedChangePosition = SPEED_CHANGE_POSITION;
        cameraSettings.lerpMove = true;
        cameraSettings.target = target;
        cameraSettings.eventGlobal = (EventGlobal)eventData.type;
    }
}

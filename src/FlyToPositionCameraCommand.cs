/*
 * Starts a smooth focus move to the position carried by a CameraToPositionModel by setting the
 * target and lerp parameters in CameraSettings and turning on lerpMove. When the model has a
 * callback, it is stored with the event type and E_CameraCallback is dispatched.
 */
using UnityEngine;

public class FlyToPositionCameraCommand : BaseCommand
{
    private const float SPEED_MOVE = 1f;
    private const float SPEED_CHANGE_POSITION = 40f;
    private const float STOP_LERP_DISTANCE = 0.3f;
    private const float T_MAX = 0.6f;
    private const float STOP_LERP_MIN = 0.15f;

    private CameraToPositionModel model;

    [Inject]
    public CameraSettings cameraSettings { get; private set; }

    public override void Execute()
    {
        if (eventData.data == null)
        {
            return;
        }
        model = (CameraToPositionModel)eventData.data;

        cameraSettings.focus.speedMove = SPEED_MOVE;
        cameraSettings.focus.desiredPosition = model.position;
        float dictanceMove = Vector3.Distance(cameraSettings.focus.currentPosition, cameraSettings.focus.desiredPosition);

        // Both values scale with the travel distance: 10 units gives a stop distance of 0.1,
        // raised to 0.15, and a change speed of 0.25. 50 units gives 0.5 and 1.25, and the latter
        // is capped at 0.6.
        float lerpDistance = dictanceMove / 100f;
        cameraSettings.focus.stopLerpDistance = lerpDistance < STOP_LERP_MIN ? STOP_LERP_MIN : lerpDistance;
        float speedChange = dictanceMove / SPEED_CHANGE_POSITION;
        cameraSettings.focus.speedChangePosition = speedChange > T_MAX ? T_MAX : speedChange;
        cameraSettings.lerpMove = true;

        if (model.callback != null)
        {
            cameraSettings.callbackMove = model.callback;
            cameraSettings.eventGlobal = (EventGlobal)eventData.type;
            dispatcher.Dispatch(EventGlobal.E_CameraCallback);
        }
    }
}

/*
 * Moves the camera focus to a model's position only when that position lies outside the central
 * part of the camera's view. Otherwise it runs the callback at once and pins the focus where it
 * is. The move uses the same speed, stop distance and callback dispatch as
 * FlyToPositionCameraCommand. It needs cameraSettings.cameraObj, which FindCameraCommand sets.
 */
using UnityEngine;

public class FlyToPositionIfNoOnScreenCommand : BaseCommand
{
    private const float SPEED_MOVE = 1f;
    private const float SPEED_CHANGE_POSITION = 40f;
    private const float STOP_LERP_DISTANCE = 0.3f;
    private const float T_MAX = 0.6f;
    private const float STOP_LERP_MIN = 0.15f;
    private CameraToPositionModel model;
    private Vector2 constrainScreenX = new Vector2(0.05f, 0.95f);
    private Vector2 constrainScreenY = new Vector2(0.05f, 0.95f);

    [Inject]
    public CameraSettings cameraSettings { get; private set; }

    public override void Execute()
    {
        if (eventData.data == null)
        {
            return;
        }
        model = (CameraToPositionModel)eventData.data;

        if (PositionNotVisibleOnScreen(model.position) == false)
        {
            if (model.callback != null)
            {
                model.callback();
            }
            // Setting the desired position to the current one leaves the focus nowhere to travel.
            cameraSettings.focus.desiredPosition = cameraSettings.focus.currentPosition;
            return;
        }

        cameraSettings.focus.desiredPosition = model.position;
        cameraSettings.focus.speedMove = SPEED_MOVE;
        float dictanceMove = Vector3.Distance(cameraSettings.focus.currentPosition, cameraSettings.focus.desiredPosition);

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

    /// <summary>
    /// Viewport coordinates run from 0 to 1 across the view. A point counts as hidden when x or y
    /// falls outside 0.05 to 0.95, so x = 0.03 or y = 0.97 triggers the move.
    /// </summary>
    private bool PositionNotVisibleOnScreen(Vector3 position)
    {
        var posOnScreen = cameraSettings.cameraObj.WorldToViewportPoint(position);
        return (posOnScreen.x < constrainScreenX.x || posOnScreen.x > constrainScreenX.y || posOnScreen.y < constrainScreenY.x || posOnScreen.y > constrainScreenY.y);
    }
}

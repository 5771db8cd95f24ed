/*
 * Makes the camera follow the model's target transform. It calls CurrentToLate first, then sets
 * the target, turns off the move, rotation and scale lerps, and copies the savePosition choice. A
 * missing model or target does nothing.
 */
using UnityEngine;
using strange.extensions.command.api;
using strange.extensions.command.impl;

public class ThirdPersonStartCameraCommand : BaseCommand
{
    [Inject]
    public CameraSettings cameraSettings { get; private set; }

    public override void Execute()
    {
        CameraThirdPersonStartModel model = eventData.data as CameraThirdPersonStartModel;

        if (model == null || model.target == null)
            return;

        cameraSettings.CurrentToLate();
        cameraSettings.target = model.target;
        cameraSettings.lerpMove = false;
        cameraSettings.lerpRotation = false;
        cameraSettings.lerpScale = false;
        cameraSettings.saveThriedCameraPosition = model.savePosition;
    }
}

/*
 * Stores the type of the triggering event in the camera settings as an EventGlobal, then
 * dispatches E_CameraUpdateSettings.
 */
using UnityEngine;
using strange.extensions.dispatcher.api;

public class UpdateCameraSettingsComman : BaseCommand
{
    [Inject]
    public CameraSettings cameraSettings { get; private set; }

    public override void Execute()
    {
        cameraSettings.eventGlobal = (EventGlobal)eventData.type;
        dispatcher.Dispatch(EventGlobal.E_CameraUpdateSettings);
    }
}

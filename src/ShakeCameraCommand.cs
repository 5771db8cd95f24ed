/*
 * Starts a 0.3-second camera shake of magnitude 0.05 on the X and Z axes by setting fields in the
 * shared camera settings.
 */
using UnityEngine;

public class ShakeCameraCommand : BaseCommand
{
    #region init
    [Inject]
    public CameraSettings cameraModel { get; private set; }
    #endregion

    #region methods
    public override void Execute()
    {
        cameraModel.shake = true;
        cameraModel.shakeDuration = 0.3f;
        cameraModel.shakeMagnitude = 0.05f;
        cameraModel.shakeX = true;
        cameraModel.shakeZ = true;
    }
    #endregion
}

using UnityEngine;

public class AttackPlayerCameraCommand : BaseCommand
{
    private const float SPEED_CHANGE_ROTATION = 0.12f;

    [Inject]
    public CameraSettings cameraSettings { get; private set; }

    /// <summary>
    /// Turns the camera root by whole quarter turns so that the camera looks from the attacker's
    /// side toward the target. Skipped when the shoulder shot already showed the attack.
    /// </summary>
    public override void Execute()
    {
        CameraAttackModel model = eventData.data as CameraAttackModel;
        if (model == null || model.doneThirdCameraShot || model.playersPos == null || model.targetsPos == null ||
            model.playersPos.Length == 0 || model.targetsPos.Length == 0)
        {
            return;
        }

        Vector3 toTarget = model.targetsPos[0] - model.playersPos[0];
        if (toTarget.x == 0 && toTarget.z == 0)
        {
            return;
        }

        // The camera looks along the root yaw plus its own tilt yaw; the root turn is snapped to
        // the quarter turn nearest the wanted one, the way the camera is always kept.
        float wantedYaw = Mathf.Atan2(toTarget.x, toTarget.z) * Mathf.Rad2Deg - cameraSettings.cameraAngle.desiredAngle.y;
        float turn = Mathf.Round(Mathf.DeltaAngle(cameraSettings.rotation.desiredAngle.y, wantedYaw) / 90f) * 90f;

        cameraSettings.rotation.speedChangeAngle = SPEED_CHANGE_ROTATION;
        cameraSettings.rotation.desiredAngle += new Vector3(0, turn, 0);
        cameraSettings.lerpRotation = true;
    }
}

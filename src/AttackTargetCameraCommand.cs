using UnityEngine;

public class AttackTargetCameraCommand : BaseCommand
{
    private const float SPEED_MOVE = 1f;
    private const float SPEED_CHANGE_POSITION = 0.3f;

    [Inject]
    public CameraSettings cameraSettings { get; private set; }

    /// <summary>
    /// Flies the focus to the middle between attacker and target so both are in view, then lets
    /// the attack go on through model.callback. After a shoulder shot nothing is done, as
    /// ThirdShotAttackCameraCommand already ran the callback.
    /// </summary>
    public override void Execute()
    {
        CameraAttackModel model = eventData.data as CameraAttackModel;
        if (model == null || model.doneThirdCameraShot)
        {
            return;
        }

        if (model.playersPos != null && model.targetsPos != null && model.playersPos.Length > 0 && model.targetsPos.Length > 0)
        {
            cameraSettings.focus.speedMove = SPEED_MOVE;
            cameraSettings.focus.speedChangePosition = SPEED_CHANGE_POSITION;
            cameraSettings.focus.desiredPosition = (model.playersPos[0] + model.targetsPos[0]) / 2f;
            cameraSettings.lerpMove = true;
        }

        if (model.callback != null)
        {
            model.callback();
        }
    }
}

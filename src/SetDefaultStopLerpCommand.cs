/*
 * Closes an attack camera sequence. If there is no model, or its third-person shot was not done,
 * it restores the default lerp stop. Otherwise it unblocks the tile canvas, shows the cursor on
 * the active tile and ends third-person view.
 */
using UnityEngine;

public class SetDefaultStopLerpCommand : BaseCommand
{
    private CameraAttackModel model;

    #region methods
    public override void Execute()
    {
        Log.Write("SetDefaultStopLerpCommand", "color=green");
        model = eventData.data as CameraAttackModel;
        if (model == null || (model != null && !model.doneThirdCameraShot))
        {
            dispatcher.Dispatch(EventGlobal.E_CameraSetDefaultStopLerp);
        }
        else
        {
            // Undoes the block that ThirdShotAttackCameraCommand sets when it starts the shot.
            MapManager.instance.tileCursor.BlockShowCanvas = false;
            MapManager.instance.tileCursor.SetData(ActivePanelController.instance.activeTile, true);
            dispatcher.Dispatch(EventGlobal.E_CameraThirdPersonEnd);
        }
    }
    #endregion
}

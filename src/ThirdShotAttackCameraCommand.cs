/*
 * Starts an over-the-shoulder camera for an attack by a Player-tagged attacker with no thisAI, but
 * only if the view from the right shoulder is clear. If it is clear, the command is retained and
 * dispatches a third-person start with savePosition set. It then marks the model done, blocks tile
 * canvases and runs the callback. WaitAttack releases the command once the attacker's Attack flag
 * is true and waitEndThirdShotCamera seconds have passed.
 */
using UnityEngine;
using System.Collections;

public class ThirdShotAttackCameraCommand : BaseCommand
{
    [Inject]
    public CameraSettings cameraSettings { get; private set; }

    [Inject]
    public IExecutor coroutineExecutor { get; private set; }

    private CameraAttackModel model;

    public override void Execute()
    {
        Log.Write("ThirdShotAttackCameraCommand", "color=green");
        model = eventData.data as CameraAttackModel;
        // Any missing piece or failed condition skips the shot and leaves the model unmarked.
        if(model == null || model.player == null || model.target == null ||
            !model.thirdCameraShot || model.player.tag != "Player" || model.player.thisAI != null)
        {
            return;
        }
        var itemPosition = model.player.itemsPosition;
        if (itemPosition != null && itemPosition.rightShoulder != null)
        {
            if (!Collision(itemPosition.rightShoulder,model.player,model.target))
            {
                // Retained before the dispatch so the command outlives Execute until WaitAttack
                // releases it.
                Retain();
                CameraThirdPersonStartModel cameraModel = new CameraThirdPersonStartModel(itemPosition.rightShoulder);
                cameraModel.savePosition = true;
                dispatcher.Dispatch(EventGlobal.E_CameraThirdPersonStart, cameraModel);
                // With this flag set, SetDefaultStopLerpCommand takes the third-person-end branch
                // when it gets the same model.
                model.doneThirdCameraShot = true;
                //chan show canvas tren tile
                MapManager.instance.tileCursor.BlockShowCanvas = true;
                coroutineExecutor.Execute(WaitAttack());
                if (model.callback != null)
                {
                    model.callback();
                }
            }
        }
    }

    private IEnumerator WaitAttack()
    {
        // The flag is checked once per frame, and the fixed delay only starts after Attack turns
        // true.
        while(!model.player.Attack)
        {
            yield return null;
        }
        yield return new WaitForSeconds(model.waitEndThirdShotCamera);
        Log.Write("WaitAttack End", "color=green");
        Release();
    }

    /// <summary>
    /// Returns true if the shot is blocked: the lines from both hit positions to the shoulder, or
    /// four 2-unit probes around it, strike something on these layers.
    /// </summary>
    private bool Collision(Transform point, Player player, Player target)
    {
        Debug.DrawRay(point.position, -point.forward);
        Debug.DrawRay(point.position, point.forward);
        Debug.DrawRay(point.position, -point.right);
        Debug.DrawRay(point.position, point.right);
        Debug.DrawLine(point.position, player.HitPosition.position);
        Debug.DrawLine(point.position, target.HitPosition.position);

        int layerToCollide = LayerMask.GetMask("Passage", "player", "Default");

        RaycastHit hit;
        GameObject myPlayer = null;
        if (TurnManager.instance.GetCurrPlayer() != null)
        {
            myPlayer = TurnManager.instance.GetCurrPlayer().gameObject;
        }

        // A line hit on the current player's own object is not a blocker; any other hit is.
        if (Physics.Linecast(player.HitPosition.position, point.position,out hit, layerToCollide))
        {
            if(TurnManager.instance != null && myPlayer != hit.transform.gameObject)
            {
                return true;
            }
        }

        if (Physics.Linecast(target.HitPosition.position, point.position, out hit, layerToCollide))
        {
            if (TurnManager.instance != null && myPlayer != hit.transform.gameObject)
            {
                return true;
            }
        }

        // The probes short-circuit, so hit holds the first one that struck, and a hit on the
        // current player is allowed.
        if (Physics.Raycast(point.position, point.forward, out hit, 2f, layerToCollide) ||
            Physics.Raycast(point.position, -point.forward, out hit, 2f, layerToCollide) ||
            Physics.Raycast(point.position, point.right, out hit, 2f, layerToCollide) ||
            Physics.Raycast(point.position, -point.right, out hit, 2f, layerToCollide))
        {
            if (TurnManager.instance != null && myPlayer == hit.transform.gameObject)
            {
                return false;
            }
            return true;
        }
  
        return false;
    }
}

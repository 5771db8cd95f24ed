/*
 * Finds the Dialog nearest to the current player that has at least one bot, asks the camera to fly
 * to it with an E_CameraFlyToPosition event, and keeps the command alive until the camera reports
 * arrival. The arrival callback clears the wait flag, and the Wait coroutine checks that flag
 * every 0.1 seconds, then releases the command.
 */
using UnityEngine;
using System.Collections;

public class CameraFlyToTerminalCommand : BaseCommand
{
    #region init
    [Inject]
    public IExecutor coroutineExecutor { get; private set; }

    private CameraToPositionModel modelCamera;
    private bool wait = true;
    #endregion

    #region methods
    public override void Execute()
    {
        Dialog[] dialogs = GameObject.FindObjectsOfType<Dialog>();
        if (dialogs!=null && dialogs.Length > 0 && TurnManager.instance!=null)
        {
            Player player = TurnManager.instance.GetCurrPlayer();
            if (player != null)
            {
                Dialog terminal = null;
                float distance = 0;
                // A value of -1 means no candidate has been chosen yet, so the next non-null
                // dialog is always tested.
                float dt = -1;
                for (int i = 0; i < dialogs.Length; i++)
                {
                    if (dialogs[i] != null)
                    {
                        distance = Vector3.Distance(player.transform.position, dialogs[i].transform.position);
                        // Distance is tested before bots, so a dialog without bots is skipped and
                        // does not block farther ones.
                        if (distance < dt || dt == -1)
                        {
                            if (dialogs[i].Bots != null && dialogs[i].Bots.Count > 0)
                            {
                                dt = distance;
                                terminal = dialogs[i];
                            }
                        }
                    }
                }
                if (terminal != null)
                {
                    modelCamera = new CameraToPositionModel(terminal.transform.position, () =>
                    {
                        wait = false;
                    });
                    dispatcher.Dispatch(EventGlobal.E_CameraFlyToPosition, modelCamera);
                    // Retain keeps the command alive after Execute returns; Wait calls Release
                    // once the callback has fired.
                    Retain();
                    coroutineExecutor.Execute(Wait());
                }
            }
        }
    }

    private IEnumerator Wait()
    {
        while (wait)
        {
            yield return new WaitForSeconds(0.1f);
        }
        Release();
    }
    #endregion
}

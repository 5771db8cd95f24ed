/*
 * Turns off the parallel-world camera effect and destroys every object tagged Aura. If the current
 * player is the main player, it then sends that player to the HP screen effect again.
 */
using UnityEngine;

public class ParallelWorldDisableVfxCamera : BaseCommand
{
    public override void Execute()
    {
        dispatcher.Dispatch(EventGlobal.E_CameraDisableCameraParallelWorld);

        GameObject[] auras = GameObject.FindGameObjectsWithTag("Aura");

        foreach (GameObject aura in auras)
        {
            MonoBehaviour.Destroy(aura);
        }

        if (TurnManager.instance.GetCurrPlayer().gameObject == TurnManager.instance.GetMainPlayer())
        {
            dispatcher.Dispatch(EventGlobal.E_HpScreenEffectSetData, TurnManager.instance.GetCurrPlayer());
        }
    }
}

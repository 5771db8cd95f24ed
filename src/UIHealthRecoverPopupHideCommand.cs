/*
 * Finds the active health recovery popup, disables its Canvas so it vanishes at once, and destroys
 * it; a missing popup only logs through Debug.LogError.
 */
using UnityEngine;

public class UIHealthRecoverPopupHideCommand : BaseCommand
{
    public override void Execute()
    {
        GameObject o = GameObject.Find("UIHealthRecoveryPopUp");
        if (o == null)
        {
            Debug.LogError("GameObject.Find UIHealthRecoveryPopUp == NULL");
            return;
        }
        o.GetComponent<Canvas>().enabled = false;
        Component.Destroy(o);
    }
}

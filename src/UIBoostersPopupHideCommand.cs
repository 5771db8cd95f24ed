using UnityEngine;

/// <summary>
/// Closes the boosters popup, found by the name the show command gives it.
/// </summary>
public class UIBoostersPopupHideCommand : BaseCommand
{
    public override void Execute()
    {
        GameObject o = GameObject.Find("UIBoostersPopUp");
        if (o == null)
        {
            Log.Error("GameObject.Find UIBoostersPopUp == NULL");
            return;
        }
        // Destroy only takes effect at the end of the frame, so the canvas is disabled first.
        o.GetComponent<Canvas>().enabled = false;
        Component.Destroy(o);
        Log.Write("UIBoostersPopupHideCommand");
    }
}

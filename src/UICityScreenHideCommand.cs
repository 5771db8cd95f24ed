/*
 * Disables the city screen's Canvas so it disappears this frame, then destroys the object, which
 * Unity removes at the end of the frame.
 */
using UnityEngine;

public class UICityScreenHideCommand : BaseCommand
{
    public override void Execute()
    {
        GameObject o = GameObject.Find("UICityScreen");
        if (o == null)
        {
            Log.Error("GameObject.Find UICityScreen == NULL");
            return;
        }
        o.GetComponent<Canvas>().enabled = false;
        Component.Destroy(o);
        o = null;
        
    }


}

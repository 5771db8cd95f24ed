/*
 * Disables the defeat screen's Canvas for an immediate hide and destroys the object, reporting a
 * missing screen through Debug.LogError.
 */
using UnityEngine;

public class UIDefeatHideCommand : BaseCommand
{
    public override void Execute()
    {
        GameObject o = GameObject.Find("UIDefeat");
        if (o == null)
        {
            Debug.LogError("GameObject.Find UIDefeat == NULL");
            return;
        }
        o.GetComponent<Canvas>().enabled = false;
        Component.Destroy(o);
    }


}

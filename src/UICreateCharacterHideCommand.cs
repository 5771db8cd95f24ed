/*
 * Looks up the active character creation object, disables its Canvas for an immediate hide and
 * destroys it, logging an error when none is found.
 */
using UnityEngine;

public class UICreateCharacterHideCommand : BaseCommand
{
    public override void Execute()
    {
        GameObject o = GameObject.Find("UICreateCharacter");
        if (o == null)
        {
            Log.Error("GameObject.Find UICreateCharacter == NULL");
            return;
        }
        o.GetComponent<Canvas>().enabled = false;
        Component.Destroy(o);
        o = null;
        
    }


}

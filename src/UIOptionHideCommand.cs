/*
 * Disables and destroys the option screen. If the event carries a payload, it then dispatches that
 * payload as a new event. When the screen is not found, the command returns before the dispatch.
 */
using UnityEngine;

public class UIOptionHideCommand : BaseCommand
{
    public override void Execute()
    {
        GameObject o = GameObject.Find("UIOptionScreen");
        if (o == null)
        {
            Log.Error("GameObject.Find UIOptionscreen == NULL");
            return;
        }
        o.GetComponent<Canvas>().enabled = false;
        Component.Destroy(o);
        o = null;

        if (eventData.data != null)
        {
            // The payload itself is used as the event key, so callers choose which event follows
            // closing the options.
            dispatcher.Dispatch(eventData.data);
        }
        
    }
}

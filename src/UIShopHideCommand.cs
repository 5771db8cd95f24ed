/*
 * Disables and destroys the active UIShop object, logging an error when it is absent; the closing
 * log line is written on both paths.
 */
using UnityEngine;

public class UIShopHideCommand : BaseCommand
{
    public override void Execute()
    {
        GameObject o = GameObject.Find("UIShop");
        if (o == null)
        {
            Log.Error("GameObject.Find UIShop == NULL");
        }
        else
        {
            o.GetComponent<Canvas>().enabled = false;
            Component.Destroy(o);
            o = null;
        }
        
        Log.Write("UIShopHideCommand");
    }

}

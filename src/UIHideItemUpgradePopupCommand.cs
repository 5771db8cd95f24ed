/*
 * Disables and destroys the active UIItenUpgradePopUp object, the name the show command assigns,
 * and logs through Debug.LogError if it is absent.
 */
using UnityEngine;

public class UIHideItemUpgradePopupCommand : BaseCommand
{
    public override void Execute()
    {
        
        GameObject o = GameObject.Find("UIItenUpgradePopUp");
        if (o == null)
        {
            Debug.LogError("GameObject.Find UIItenUpgradePopUp == NULL");
            return;
        }
        o.GetComponent<Canvas>().enabled = false;
        Component.Destroy(o);
        
    }    
}

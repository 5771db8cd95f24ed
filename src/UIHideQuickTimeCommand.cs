/*
 * Closes the mini-game. It first calls MakeCantShowBoosters on the menu and reactivates the menu,
 * then disables and destroys the ParalelWorlsMiniGame object. The menu steps come before the
 * lookup, so they run even when the mini-game is not found.
 */
using UnityEngine;
using strange.extensions.mediation.api;

public class UIHideQuickTimeCommand : BaseCommand
{
    public override void Execute()
    {
        MenuView.instance.MakeCantShowBoosters();
        MenuView.instance.gameObject.SetActive(true);
        
        GameObject UIQuickTimeScreen = GameObject.Find("ParalelWorlsMiniGame");
        if (UIQuickTimeScreen == null)
        {
            Log.Error("GameObject.Find ParalelWorlsMiniGame == NULL");
            return;
        }
        UIQuickTimeScreen.GetComponent<Canvas>().enabled = false;
        Component.Destroy(UIQuickTimeScreen);
        UIQuickTimeScreen = null;
        
    }


}

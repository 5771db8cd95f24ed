/*
 * Instantiates a new credits panel on every call, with no check for an existing one. It names the
 * panel UICredits, moves it to the first sibling position and triggers the AWAKE mediation event
 * on its view; a failed load only logs.
 */
using UnityEngine;
using System;

public class UICreditsShowCommand : BaseCommand
{       
    public override void Execute()
    {                
        UnityEngine.Object prefab = Resources.Load("Prefabs/UI/UICredits", typeof(GameObject));
        if (prefab == null)
        {
            Log.Error("Resources.Load  prefab == NULL");
        }
        else
        {
            var tipsGameObject = Instantiate(prefab, Vector3.zero, Quaternion.identity) as GameObject;
            tipsGameObject.transform.position = Vector3.one;
            tipsGameObject.name = "UICredits";
            // SetAsFirstSibling moves it to index 0 among its siblings at the root of the
            // hierarchy.
            tipsGameObject.transform.SetAsFirstSibling();
            
            UICreditsView view = tipsGameObject.GetComponent<UICreditsView>();
            if (view)
            {
                // Unlike most show commands here, mediationBinder is not checked for null before
                // this call.
                mediationBinder.Trigger(strange.extensions.mediation.api.MediationEvent.AWAKE, view);
            }
            else
            {
                Log.Error("View == NULL");
            }
        }
        Log.Write("PopUpShowCommand");
    }


}

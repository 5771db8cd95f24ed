/*
 * Creates a new popup on every call, named UICanvasPopUp and placed first among root siblings. Its
 * view receives the AWAKE mediation event and then is initialised from the PopUpModel payload. A
 * null payload or a missing view only logs.
 */
using UnityEngine;
using System;
using strange.extensions.mediation.api;

public class UIPopUpShowCommand : BaseCommand
{       
    public override void Execute()
    {                
        UnityEngine.Object prefab = Resources.Load("Prefabs/UI/UICanvasPopUp", typeof(GameObject));
        if (prefab == null)
        {
            Log.Error("Resources.Load  prefab == NULL");
        }
        else
        {
            var tipsGameObject = Instantiate(prefab, Vector3.zero, Quaternion.identity) as GameObject;
            tipsGameObject.transform.position = Vector3.one;
            tipsGameObject.name = "UICanvasPopUp";
            tipsGameObject.transform.SetAsFirstSibling();
            
            UIPopUpView view = tipsGameObject.GetComponent<UIPopUpView>();
            if (view)
            {
                mediationBinder.Trigger(MediationEvent.AWAKE, view);
                // A direct cast: a payload of another type throws InvalidCastException, and only a
                // null payload reaches the else branch.
                PopUpModel model = (PopUpModel) eventData.data;
                if (model != null)
                {
                    view.InitPopUp(model);
                }
                else
                {
                    Log.Error("eventData.data == NULL");
                }
            }
            else
            {
                Log.Error("View == NULL");
            }
        }
        Log.Write("PopUpShowCommand");
    }


}

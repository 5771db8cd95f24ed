using UnityEngine;
using strange.extensions.mediation.api;

/// <summary>
/// Opens the boosters popup on the interface camera and hands it the UIBoostersPopupModel payload,
/// whose action loads the level once the popup is done.
/// </summary>
public class UIBoostersPopupShowCommand : BaseCommand
{
    public override void Execute()
    {
        UnityEngine.Object prefab = Resources.Load("Prefabs/UI/UIBoostersPopUp", typeof(GameObject));
        if (prefab == null)
        {
            Log.Error("Resources.Load  prefab == NULL");
            return;
        }

        var boostersGo = Instantiate(prefab, Vector3.zero, Quaternion.identity) as GameObject;
        boostersGo.transform.position = Vector3.one;
        // The hide command finds the popup by this name.
        boostersGo.name = "UIBoostersPopUp";

        if (GameObject.Find("UIMain Camera") != null && GameObject.Find("UIMain Camera").GetComponent<Camera>() != null)
        {
            boostersGo.GetComponent<Canvas>().worldCamera = GameObject.Find("UIMain Camera").GetComponent<Camera>();
        }

        UIBoostersPopUpView view = boostersGo.GetComponent<UIBoostersPopUpView>();
        if (view)
        {
            // Init runs before the mediator wakes, because LoadView wires the buttons to the
            // level-load action that Init stores.
            view.Init((UIBoostersPopupModel) eventData.data);
            mediationBinder.Trigger(MediationEvent.AWAKE, view);
        }
        else
        {
            Log.Error("View == NULL");
        }
        Log.Write("UIBoostersPopupShowCommand");
    }
}

/*
 * Shows the option screen. A new instance is loaded from Resources, named, its Canvas kept in the
 * static field and bound to the UI camera. Its view then gets the AWAKE mediation event and the
 * previous screen state from the payload. An existing instance only has its stored Canvas
 * re-enabled, so the payload is not read then.
 */
using UnityEngine;
using System;
using strange.extensions.mediation.api;

public class UIOptionShowCommand : BaseCommand
{    
	public static Canvas convas = null;    
    public override void Execute()
    {
        GameObject UIOption = GameObject.Find("UIOptionScreen");

        if (UIOption == null)
        {
            UnityEngine.Object prefab = Resources.Load("Prefabs/UI/UIOptionScreen", typeof(GameObject));
            if (prefab == null)
            {
                Log.Error("Resources.Load  prefab == NULL");
                return;
            }
            
            var optionGO = Instantiate(prefab, Vector3.zero, Quaternion.identity) as GameObject;
            optionGO.transform.position = Vector3.one;
            optionGO.name = "UIOptionScreen";
            
            convas = optionGO.GetComponent<Canvas>();

            if (GameObject.Find("UIMain Camera") != null && GameObject.Find("UIMain Camera").GetComponent<Camera>() != null)
            {
                convas.worldCamera = GameObject.Find("UIMain Camera").GetComponent<Camera>();
            }
            
            if (mediationBinder != null)
            {
                UIOptionView _view = optionGO.GetComponent<UIOptionView>();
                if (_view)
                {

                    // Fetches the same component again, so view and _view refer to the same
                    // UIOptionView.
                    UIOptionView view = optionGO.GetComponent<UIOptionView>();
                    if (view)
                    {
                        // Here AWAKE fires before lastscreen is assigned, the reverse of the
                        // character creation command's order.
                        mediationBinder.Trigger(MediationEvent.AWAKE, view);
                        if (eventData.data != null)
                        {
                            // A non-null payload must be a UIOptionModel; the as cast gives null
                            // for other types, and the next line reads a field from it.
                            UIOptionModel model = eventData.data as UIOptionModel;
                            view.lastscreen = model._lastScreenState;
                        }
                        else
                        {
                            Log.Write("eventData.data == null");
                        }
                    }
                    else
                    {
                        Log.Error("View == NULL");
                    }                    
                }
                else
                {
                    Log.Error("UIOptionView == NULL");
                }

            }
        }
        else
        {
            if (convas != null)
            {
                convas.enabled = true;
            }
            else
            {
                Log.Error("convas Option == NULL");
            }
        }

    }
}

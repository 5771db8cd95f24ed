/*
 * Shows the character creation screen. On first show it instantiates the prefab, keeps its Canvas
 * statically, binds the UI camera, and copies the previous screen state from the event payload
 * into the view. It then triggers the AWAKE mediation event and dispatches the character creation
 * tutorial event. When the object already exists, only the stored Canvas is re-enabled, so the
 * payload is not read on that path.
 */
using UnityEngine;
using System;
using strange.extensions.mediation.api;

public class UICreateCharacterShowCommand : BaseCommand
{
	public static Canvas convas = null;
    
    public override void Execute()
    {                
        GameObject UICreateCharacter = GameObject.Find("UICreateCharacter");
        if (UICreateCharacter == null)
        {
            UnityEngine.Object prefab = Resources.Load("Prefabs/UI/UICreateCharacter", typeof(GameObject));
            if (prefab == null)
            {
                Log.Error("Resources.Load  prefab == NULL");
                return;
            }
            
            var createCharacterGo = Instantiate(prefab, Vector3.zero, Quaternion.identity) as GameObject;
            createCharacterGo.transform.position = Vector3.one;
            createCharacterGo.name = "UICreateCharacter";
            
            convas = createCharacterGo.GetComponent<Canvas>();

            if (GameObject.Find("UIMain Camera") != null && GameObject.Find("UIMain Camera").GetComponent<Camera>() != null)
            {
                convas.worldCamera = GameObject.Find("UIMain Camera").GetComponent<Camera>();
            }
            
            if (mediationBinder != null)
            {
                // All view setup below runs only when a mediation binder is present.
                UICreateCharacterView _view = createCharacterGo.GetComponent<UICreateCharacterView>();
                if (_view)
                {
                    if (eventData.data != null)
                    {
                        // A non-null payload must be a UICreateCharacterModel: the as cast gives
                        // null for any other type, and the next line reads a field from it.
                        UICreateCharacterModel model = eventData.data as UICreateCharacterModel;
                        _view.lastscreen = model._lastScreenState;
                    }
                    else
                    {
                        Log.Write("eventData.data == null");
                    }

                    // AWAKE is triggered after lastscreen is set, so anything reacting to the
                    // event already sees the value.
                    mediationBinder.Trigger(MediationEvent.AWAKE, _view);
                    dispatcher.Dispatch(EventGlobal.E_TutorialCreateCharacter, new UITutorialModel("TutorialCreateCharacter", 12));
                }
                else
                {
                    Log.Error("UICreateCharacterView == NULL");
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
                Log.Error("convas UICreateCharacter == NULL");
            }
        }

    }
}

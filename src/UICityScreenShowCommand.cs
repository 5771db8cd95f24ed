/*
 * Shows the city screen, starting the main menu music only when a new instance must be created. A
 * new instance is loaded from Resources, named, its Canvas kept in the static field and bound to
 * the UI camera, and a tutorial event is dispatched once its view is found. An existing instance
 * only has its stored Canvas re-enabled.
 */
using UnityEngine;
using System;
using strange.extensions.mediation.api;

public class UICityScreenShowCommand : BaseCommand
{
	public static Canvas convas = null;
    
    public override void Execute()
    {        
        GameObject UICityScreen = GameObject.Find("UICityScreen");
        if (UICityScreen == null)
        {
            // Called before the prefab load, so the music starts even if loading fails and the
            // command returns early.
            SFXManager.PlayBGM("Music_main_menu");

            UnityEngine.Object prefab = Resources.Load("Prefabs/UI/UICityScreen", typeof(GameObject));
            if (prefab == null)
            {
                Log.Error("Resources.Load  prefab == NULL");
                return;
            }
            
            var cityScreenGo = Instantiate(prefab, Vector3.zero, Quaternion.identity) as GameObject;
            cityScreenGo.transform.position = Vector3.one;
            cityScreenGo.name = "UICityScreen";
            
            convas = cityScreenGo.GetComponent<Canvas>();

            if (GameObject.Find("UIMain Camera") != null && GameObject.Find("UIMain Camera").GetComponent<Camera>() != null)
            {
                convas.worldCamera = GameObject.Find("UIMain Camera").GetComponent<Camera>();
            }
            
            if (mediationBinder != null)
            {
                UICityScreenView view = cityScreenGo.GetComponent<UICityScreenView>();
                if (view)
                {
                    // Dispatched only on creation; re-enabling an existing screen does not repeat
                    // the tutorial event.
                    dispatcher.Dispatch(EventGlobal.E_TutorialCity, new UITutorialModel("TutorialCity", 13));
                }
                else
                {
                    Log.Error("ViewUISelectMission == NULL");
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
                Log.Error("convas UICityScreen == NULL");
            }
        }

    }
}

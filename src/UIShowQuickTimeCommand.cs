/*
 * On creation, Init runs only when a mediation binder exists and the payload is non-null. Unlike
 * most screens here, no camera is assigned to the Canvas. The re-show branch reuses the static
 * Canvas, logging when it was never stored.
 */
using UnityEngine;
using System;
using strange.extensions.mediation.api;

/// <summary>
/// Hides the main menu and opens the mini-game, initialising it with the skill payload each time
/// it is opened.
/// </summary>
public class UIShowQuickTimeCommand : BaseCommand
{       
	public static Canvas convas = null;
    
    public override void Execute()
    {
        // Runs first, so the menu stays deactivated even when the prefab fails to load and the
        // command returns.
        MenuView.instance.gameObject.SetActive(false);

        GameObject UIQuickTimeScreen = GameObject.Find("ParalelWorlsMiniGame");
        if (UIQuickTimeScreen == null)
        {
            UnityEngine.Object prefab = Resources.Load("Prefabs/UI/ParalelWorlsMiniGame", typeof(GameObject));
            if (prefab == null)
            {
                Log.Error("Resources.Load  prefab == NULL");
                return;
            }

            var miniGameGo = Instantiate(prefab, Vector3.zero, Quaternion.identity) as GameObject;
            miniGameGo.transform.position = Vector3.one;
            miniGameGo.name = "ParalelWorlsMiniGame";
            
            // Kept statically for the re-show branch, which re-enables this Canvas when the object
            // already exists.
            convas = miniGameGo.GetComponent<Canvas>();
            
            if (mediationBinder != null)
            {
                UIQuickTimeView view = miniGameGo.GetComponent<UIQuickTimeView>();
                if (view)
                {
                    if (eventData.data != null)
                    {
                        // The as cast passes null to Init when the payload is not an ActiveSkill.
                        view.Init(eventData.data as ActiveSkill);
                    }                    
                }
                else
                {
                    Log.Error(" UIBorderScreenView == NULL");
                }
            }
        }
        else
        {
            // Re-showing an existing mini-game calls Init again with the new skill payload.
            UIQuickTimeView existingView = UIQuickTimeScreen.GetComponent<UIQuickTimeView>();
            // This path does not check mediationBinder, unlike the creation branch.
            if (existingView && eventData.data != null)
            {
                existingView.Init(eventData.data as ActiveSkill);
            }
            if (convas != null)
            {
                convas.enabled = true;
            }
            else
            {
                Log.Error("convas  ParalelWorlsMiniGame == NULL");
            }
        }
    }
}

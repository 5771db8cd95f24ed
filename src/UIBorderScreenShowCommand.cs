/*
 * Shows the border screen. When no active object named UIBorderScreen exists, it loads the prefab
 * from Resources, instantiates it, names it, stores its Canvas in the static field and hands that
 * Canvas the UI camera. When one exists, it re-enables the stored Canvas. The view component is
 * only checked for presence.
 */
using UnityEngine;
using System;
public class UIBorderScreenShowCommand : BaseCommand
{
	/// <summary>
	/// Static, so a later run that finds the existing object can reach the Canvas created by an
	/// earlier run; it stays null if the object came from elsewhere.
	/// </summary>
	public static Canvas convas = null;
    
    public override void Execute()
    {        
        GameObject UIBorderScreen = GameObject.Find("UIBorderScreen");
        if (UIBorderScreen == null)
        {
            UnityEngine.Object prefab = Resources.Load("Prefabs/UI/UIBorderScreen", typeof(GameObject));
            if (prefab == null)
            {
                Log.Error("Resources.Load  prefab == NULL");
                return;
            }
            
            var boarderGo = Instantiate(prefab, Vector3.zero, Quaternion.identity) as GameObject;
            boarderGo.transform.position = Vector3.one;
            // The fixed name is what the Find at the top matches on later calls.
            boarderGo.name = "UIBorderScreen";
            
            convas = boarderGo.GetComponent<Canvas>();

            // The camera is assigned only when an active UIMain Camera object carries a Camera;
            // otherwise the prefab's setting stays.
            if (GameObject.Find("UIMain Camera") != null && GameObject.Find("UIMain Camera").GetComponent<Camera>() != null)
            {
                convas.worldCamera = GameObject.Find("UIMain Camera").GetComponent<Camera>();
            }
            
            if (mediationBinder != null)
            {
                UIBorderScreenView view = boarderGo.GetComponent<UIBorderScreenView>();
                if (!view)
                {
                    Log.Error(" UIBorderScreenView == NULL");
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
                Log.Error("convas  UIBorderScreen == NULL");
            }
        }

    }
}

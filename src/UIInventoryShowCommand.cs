/*
 * Shows the inventory screen, logging at start and end. With no active object named UIInventory,
 * it loads the prefab, names the instance, stores its Canvas statically and binds the UI camera.
 * Otherwise it re-enables the stored Canvas. A failed prefab load logs an error but does not
 * return, so the closing log line still runs.
 */
using UnityEngine;
using System;

public class UIInventoryShowCommand : BaseCommand
{
	/// <summary>
	/// Shared across executions: written when an instance is created, read when a later call finds
	/// that instance already active.
	/// </summary>
	public static Canvas convas = null;
    
    public override void Execute()
    {
        Log.Write("UIInventoryShowCommand Start");

        GameObject o = GameObject.Find("UIInventory");
        if (o == null)
        {
            UnityEngine.Object prefab = Resources.Load("Prefabs/UI/UIInventory", typeof(GameObject));
            if (prefab == null)
            {
                Log.Error("Resources.Load  prefab == NULL");
            }
            else
            {
                var tipsGameObject = Instantiate(prefab, Vector3.zero, Quaternion.identity) as GameObject;
                tipsGameObject.transform.position = Vector3.one;
                tipsGameObject.name = "UIInventory";
                // Stored before the camera check so the re-enable path works even when no UI
                // camera exists.
                convas = tipsGameObject.GetComponent<Canvas>();

                if (GameObject.Find("UIMain Camera") != null && GameObject.Find("UIMain Camera").GetComponent<Camera>() != null)
                {
                    convas.worldCamera = GameObject.Find("UIMain Camera").GetComponent<Camera>();
                }

                if (mediationBinder != null)
                {
                    // Fetched only to verify the prefab has UIInventoryView; an empty branch means
                    // presence is all that is checked.
                    UIInventoryView viewMakerInit = tipsGameObject.GetComponent<UIInventoryView>();
                    if (viewMakerInit)
                    {
                    }
                    else
                    {
                        Log.Error("ViewUIUIShop == NULL");
                    }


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
                Log.Error("convas UIInventory == NULL");
            }
        }

        Log.Write("UIInventory");
    }
}

/*
 * Shows the daily mission screen. It creates the screen from the Resources prefab when no object
 * of that name is active, and otherwise re-enables the Canvas kept from the last creation. A new
 * instance is named, its Canvas stored in the static field and bound to the UI camera, and its
 * view is only checked for presence. A failed prefab load logs and falls through instead of
 * returning, so both log lines are written on every path.
 */
using UnityEngine;
using System;

public class UIDailyMissionShowCommand : BaseCommand
{
    /// <summary>
    /// Static, so the re-enable branch of a later call reaches the Canvas created by an earlier
    /// one; it stays null if a same-named object was made elsewhere.
    /// </summary>
    public static Canvas convas = null;
    public override void Execute()
    {
        Log.Write("UIDailyMissionShowCommand Start");

         GameObject UIDailyMission = GameObject.Find("UIDailyMission");
        if (UIDailyMission == null)
        {
            UnityEngine.Object prefab = Resources.Load("Prefabs/UI/UIDailyMission", typeof(GameObject));
            if (prefab == null)
            {
                Log.Error("Resources.Load  prefab == NULL");
            }
            else
            {
                var tipsGameObject = Instantiate(prefab, Vector3.zero, Quaternion.identity) as GameObject;
                // The prefab is instantiated at the origin and then moved to (1,1,1).
                tipsGameObject.transform.position = Vector3.one;
                tipsGameObject.name = "UIDailyMission";
                convas = tipsGameObject.GetComponent<Canvas>();

                if (GameObject.Find("UIMain Camera") != null && GameObject.Find("UIMain Camera").GetComponent<Camera>() != null)
                {
                    convas.worldCamera = GameObject.Find("UIMain Camera").GetComponent<Camera>();
                }

                if (mediationBinder != null)
                {
                    UIDailyMissionView view = tipsGameObject.GetComponent<UIDailyMissionView>();
                    if (!view)
                    {
                        Log.Error("ViewUIDailyMission == NULL");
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
                Log.Error("convas UIDailyMission == NULL");
            }
        }

        Log.Write("UIDailyMission");
    }
}

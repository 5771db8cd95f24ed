/*
 * Creates the iCloud object from its prefab when no object named iCloud exists, placing it at (1,
 * 1, 1). Otherwise it only logs.
 */
using System;
using UnityEngine;
using strange.extensions.command.impl;
public class StartInit : BaseCommand
{
    public StartInit()
    {
    }

    public override void Execute()
    {
        UnityEngine.Object iCloudManager = GameObject.Find("iCloud");
        if (!iCloudManager)
        {
            UnityEngine.Object obj = Resources.Load("Prefabs/iCloud", typeof(GameObject));
            if (!obj)
            {
                Log.Error("Resources.Load  prefab == NULL");
            }
            else
            {
                GameObject clone = UnityEngine.Object.Instantiate(obj, Vector3.zero, Quaternion.identity) as GameObject;
                clone.transform.position = Vector3.one;
                // The clone is renamed because Instantiate appends (Clone), and the Find above
                // needs the exact name on later runs.
                clone.name = "iCloud";
            }
        }
        else
        {
            Log.Error("iCloud Inited");
        }

        
    }
}

/*
 * Finds the active daily mission screen, disables its Canvas and destroys it. A missing screen is
 * logged as an error, and the closing log line is written either way.
 */
using UnityEngine;
using System;

public class UIDailyMissionHideCommand : BaseCommand
{
    public override void Execute()
    {
        GameObject o = GameObject.Find("UIDailyMission");

        if (o == null)
        {
            Log.Error("GameObject.Find UIDailyMission == NULL");
        }
        else
        {
            o.GetComponent<Canvas>().enabled = false;
            UnityEngine.Object.Destroy(o);
            o = null;
        }

        Log.Write("UIDailyMissionHideCommand");
    }
}

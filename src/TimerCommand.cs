/*
 * Instantiates the Timer UI prefab when no object named Timer is found, or when one is found but
 * no CustomTimerView exists in the scene. Both branches place the clone at (1, 1, 1) and rename it
 * Timer. When a mediation binder is set, they also check the clone for a CustomTimerView.
 */
using System;
using UnityEngine;
using strange.extensions.command.impl;

public class TimerCommand : BaseCommand
{
    public TimerCommand()
    {
    }

    public override void Execute()
    {
        UnityEngine.Object timer = GameObject.Find("Timer");
        if (!timer)
        {
            UnityEngine.Object obj = Resources.Load("Prefabs/UI/Timer", typeof(GameObject));
            if (!obj)
            {
                Log.Error("Resources.Load  prefab == NULL");
            }
            else
            {
                GameObject clone = UnityEngine.Object.Instantiate(obj, Vector3.zero, Quaternion.identity) as GameObject;
                clone.transform.position = Vector3.one;
                // The exact name lets the GameObject.Find above detect this clone next time,
                // because Instantiate appends (Clone).
                clone.name = "Timer";
                Log.Write(clone.name + " is name of instanced timer!");

                if (mediationBinder != null)
                {
                    CustomTimerView aimView = clone.GetComponent<CustomTimerView>();
                    // A clone without the view logs an error and ends the command, but the clone
                    // stays in the scene.
                    if (!aimView) { Log.Error("View== NULL"); return; }
                }
            }
        }
        else
        {
			// FindObjectOfType only sees active objects, so a Timer whose view is inactive also
			// gets a new clone.
			CustomTimerView custim = UnityEngine.Object.FindObjectOfType<CustomTimerView>();
            if (custim == null)
            {
                UnityEngine.Object obj = Resources.Load("Prefabs/UI/Timer", typeof(GameObject));
                if (!obj)
                {
                    Log.Error("Resources.Load  prefab == NULL");
                }
                else
                {
                    GameObject clone = UnityEngine.Object.Instantiate(obj, Vector3.zero, Quaternion.identity) as GameObject;
                    clone.transform.position = Vector3.one;
                    clone.name = "Timer";
                    Log.Write(clone.name + " is name of instanced timer!");

                    if (mediationBinder != null)
                    {
                        CustomTimerView aimView = clone.GetComponent<CustomTimerView>();
                        if (!aimView) { Log.Error("View== NULL"); return; }
                    }
                }
            }

        }
        
    }
}

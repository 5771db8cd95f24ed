/*
 * Re-enables the Canvas on MainCanvas that UIHideHUDCommand disabled. A missing object or canvas
 * leaves things as they are.
 */
using strange.extensions.command.impl;
using UnityEngine;

public class UIShowHUDCommand : BaseCommand
{
	public UIShowHUDCommand ()
    {
    }

	public override void Execute ()
    {
		GameObject go = GameObject.Find ("MainCanvas");
		if (go != null) {
			Canvas canvas = go.GetComponent<Canvas> ();
			if (canvas != null && canvas.enabled == false) {
				canvas.enabled = true;
			}
		}
    }
}

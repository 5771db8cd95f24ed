/*
 * Hides the whole HUD by disabling the Canvas on the object named MainCanvas. The object itself
 * stays active, so UIShowHUDCommand can still find it and re-enable the canvas.
 */
using strange.extensions.command.impl;
using UnityEngine;

public class UIHideHUDCommand : BaseCommand
{
	public UIHideHUDCommand ()
    {
    }

	public override void Execute ()
    {
		GameObject go = GameObject.Find ("MainCanvas");
		if (go != null) {
			Canvas canvas = go.GetComponent<Canvas> ();
			if (canvas != null && canvas.enabled == true) {
				canvas.enabled = false;
			}
		}
    }
}

/*
 * Turns off the active panel's lep flower flag and its arrow; with no panel instance, nothing
 * happens.
 */
using strange.extensions.command.impl;
using UnityEngine;

public class HideLepFlowerCommand : BaseCommand 
{
	public override void Execute ()
	{
		if (ActivePanelController.instance != null)
		{
			ActivePanelController.instance.EnableLepFlower = false;
			ActivePanelController.instance.DisableArrow();
		}
	}
}

/*
 * Shows the active panel's tooltip with the text of a ClampingLepModel taken from the event. It
 * places the tooltip at the Eyes child of the model's lepGO and blocks game control. It also sets
 * clampingLep on the Lep component of the panel's Midbutton.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIShowClampingLepCommand : BaseCommand
{
	public override void Execute()
	{
		if(eventData.data == null)
			return;
		
		var model = eventData.data as ClampingLepModel;
		// Continues only when the cast succeeds, lepGO, the panel instance and its tooltip are all
		// present, and the text is non-empty. Otherwise the command does nothing.
		if(model != null && model.lepGO != null && ActivePanelController.instance != null && ActivePanelController.instance.toolTip != null && !string.IsNullOrEmpty(model.text))
		{
			var tooltip = ActivePanelController.instance.toolTip;
			if(tooltip != null)
			{
				var text = tooltip.GetComponentInChildren<Text>();
				if(text != null)
					text.text = model.text;
				if(ActivePanelController.instance.Midbutton != null)
				{
					var lep = ActivePanelController.instance.Midbutton.GetComponent<Lep>();
					if(lep != null)
						lep.clampingLep = true;
				}
				Transform eyes = null;
				// The Midbutton has Eyes as a direct child, while any other object is searched
				// under Background then Eyes.
				if(model.lepGO == ActivePanelController.instance.Midbutton)
				{
					 eyes = model.lepGO.transform.FindChild("Eyes");
				}
				else
				{
					var trans = model.lepGO.transform.FindChild("Background");
					if(trans != null)
						eyes = trans.FindChild("Eyes");		
				}
				// Without an Eyes transform the tooltip stays hidden and control is not blocked,
				// even though the text and clampingLep flag have already been set.
				if(eyes != null)
				{
					tooltip.gameObject.SetActive(true);
					tooltip.transform.position = eyes.transform.position;
					GameManager.blockControl = true;
				}
			}
		}
	}
}

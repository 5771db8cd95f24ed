using UnityEngine;

/// <summary>
/// Starts a tutorial step, or ends its chain at once when the step's PlayerPrefs key marks it done.
/// A step with blockControll blocks the controls until UITutorialTapToScreen finishes it.
/// </summary>
public class UITutorialPlayCommand : BaseCommand
{
	public override void Execute()
	{
		UITutorialModel model = eventData.data as UITutorialModel;
		if (PlayerPrefs.GetInt(model.PlayerPrefs, 0) == 1)
		{
			Fail();
			return;
		}
		Log.Write("Tutorial " + model.PlayerPrefs + " step " + model.step);

		if (model.blockControll && ControlBlocker.instance != null)
			ControlBlocker.instance.tutorialBlock = true;
	}
}

/*
 * Dispatches E_TutorialTimeEvent with a UITutorialModel built from the TutorialTimeEvent key and
 * the argument 10.
 */
using strange.extensions.command.impl;

public class DispatchTutorialTimeEvent : BaseCommand
{
	public override void Execute()
	{
		UITutorialModel model = new UITutorialModel("TutorialTimeEvent", 10);
		dispatcher.Dispatch(EventGlobal.E_TutorialTimeEvent, model);
	}
}

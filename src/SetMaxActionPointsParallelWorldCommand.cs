/*
 * Sets the menu view's parallel world points to 12, and does nothing when there is no menu view.
 */
using strange.extensions.command.impl;

public class SetMaxActionPointsParallelWorldCommand : BaseCommand
{
    public SetMaxActionPointsParallelWorldCommand()
    {
    }

    public override void Execute()
    {
		if (MenuView.instance != null)
		{
			MenuView.instance.UpdateParalelWorldPoints(12);
		}
    }
}

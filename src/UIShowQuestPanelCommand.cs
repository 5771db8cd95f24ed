/*
 * Reactivates the quest panel, one of the elements HideHUDElementsCommand hides, when the menu
 * view and the panel exist.
 */
using strange.extensions.command.impl;

public class UIShowQuestPanelCommand : BaseCommand
{
    public UIShowQuestPanelCommand()
    {
    }

    public override void Execute()
    {
        if (MenuView.instance != null && MenuView.instance.QuestPanel != null)
        {
            MenuView.instance.QuestPanel.SetActive(true);
        }
    }
}

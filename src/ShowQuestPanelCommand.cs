/*
 * Runs the quest manager's quest panel animation as a coroutine through the injected executor.
 * Nothing happens without a quest manager.
 */
using strange.extensions.command.impl;

public class ShowQuestPanelCommand : BaseCommand
{
    [Inject]
    public IExecutor coroutineExecutor { get; private set; }

    public ShowQuestPanelCommand()
    {
    }

    public override void Execute()
    {
        if (QuestManager.instance != null)
        {
            coroutineExecutor.Execute(QuestManager.instance.AniamateQuestPanel());
        }
    }
}

/*
 * Switches the text language to the one in the options model payload. A missing model or an empty
 * language leaves the current language in place.
 */
using strange.extensions.command.impl;

public class SetLanguageCommand : BaseCommand
{
    public SetLanguageCommand()
    {
    }

    public override void Execute()
    {
        UpdateOptionsScreenModel model = eventData.data as UpdateOptionsScreenModel;

        if (model == null || string.IsNullOrEmpty(model.language))
            return;

        texts.SetLanguage(model.language);
    }
}

/*
 * Reloads localization for the current language, bracketed by Retain and Release calls.
 */
using UnityEngine;

public class ReinitLocalizationCommand : BaseCommand
{
    public override void Execute()
    {
        Retain();

        string lang = LocalizationManager.instance.GetLanguage();
        LocalizationManager.instance.LocalizationReinit(null, lang);

        Release();
    }
}

/*
 * Caps the full-screen width at 1280 and keeps the aspect ratio with integer math; for example,
 * 1920x1080 becomes 1280x720.
 */
using UnityEngine;

public class ChangeResolutionCommand : BaseCommand
{
    public override void Execute()
    {
        if (Screen.currentResolution.width > 1280)
        {
            Screen.SetResolution(1280, 1280 * Screen.currentResolution.height / Screen.currentResolution.width, true);
        }
    }
}

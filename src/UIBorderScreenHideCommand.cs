using UnityEngine;

/// <summary>
/// Hides the border screen by disabling the canvas that UIBorderScreenShowCommand keeps. The object
/// stays in the scene, so the next show only enables the canvas again.
/// </summary>
public class UIBorderScreenHideCommand : BaseCommand
{
    public override void Execute()
    {
        if (GameObject.Find("UIBorderScreen") == null)
        {
            Log.Error("GameObject.Find UIBorderScreen == NULL");
            return;
        }

        if (UIBorderScreenShowCommand.convas != null)
        {
            UIBorderScreenShowCommand.convas.enabled = false;
        }
        else
        {
            Log.Error("convas  UIBorderScreen == NULL");
        }
    }
}

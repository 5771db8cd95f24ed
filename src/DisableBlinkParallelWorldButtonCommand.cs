/*
 * Returns the "Parallel World" button to its idle look. It sets the state to None, clears the
 * Animator's "EnableParalWorlBlink" flag, dims the icon to half alpha and hides the glow. Only
 * alpha changes; each graphic keeps its RGB.
 */
using strange.extensions.command.impl;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Отключает мигание кнопки "Параллельный мир"
/// </summary>
public class DisableBlinkParallelWorldButtonCommand : BaseCommand
{
    private MenuView menuView;

    public override void Execute()
    {
        if (MenuView.instance != null)
        {
            menuView = MenuView.instance;
            menuView.paralelWorlButtonState = MenuView.ParalelWorldButtonState.None;
            menuView.ParalelWorldButton.GetComponent<Animator>().SetBool("EnableParalWorlBlink", false);

            menuView.paralelWorldIcon.color = new Color(menuView.paralelWorldIcon.color.r, menuView.paralelWorldIcon.color.g, menuView.paralelWorldIcon.color.b, 0.5f);
            // The glow is reset to full alpha before it is hidden, whereas the enable command
            // shows it at zero alpha.
            menuView.paralelWorldButtonGlow.color = new Color(menuView.paralelWorldButtonGlow.color.r, menuView.paralelWorldButtonGlow.color.g, menuView.paralelWorldButtonGlow.color.b, 1f);
            menuView.paralelWorldButtonGlow.gameObject.SetActive(false);
		}
        else
        {
            Log.Error(("MenuView.instance == null"));
        }
    }
}

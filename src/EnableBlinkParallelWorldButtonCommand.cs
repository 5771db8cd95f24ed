/*
 * Puts the "Parallel World" button into its ready state: ReadyToStart, a fully opaque icon, the
 * glow shown at zero alpha, and the Animator's "EnableParalWorlBlink" flag set to true. It mirrors
 * the disable command step by step. If MenuView is absent, it only logs an error.
 */
using strange.extensions.command.impl;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Включает мигание кнопки "Параллельный мир"
/// </summary>
public class EnableBlinkParallelWorldButtonCommand : BaseCommand
{
    private MenuView menuView;

    public override void Execute()
    {
        if (MenuView.instance != null)
        {
            menuView = MenuView.instance;
            menuView.paralelWorlButtonState = MenuView.ParalelWorldButtonState.ReadyToStart;

            menuView.paralelWorldIcon.color = new Color(menuView.paralelWorldIcon.color.r, menuView.paralelWorldIcon.color.g, menuView.paralelWorldIcon.color.b, 1f);
			menuView.paralelWorldButtonGlow.gameObject.SetActive(true);
			menuView.paralelWorldButtonGlow.color = new Color(menuView.paralelWorldButtonGlow.color.r, menuView.paralelWorldButtonGlow.color.g, menuView.paralelWorldButtonGlow.color.b, 0f);
            menuView.ParalelWorldButton.GetComponent<Animator>().SetBool("EnableParalWorlBlink", true);
		}
        else
        {
            Log.Error(("MenuView.instance == null"));
        }
    }
}

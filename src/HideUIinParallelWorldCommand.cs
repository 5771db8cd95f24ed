/*
 * Hides the in-game HUD for the parallel world: the user, weapon, quest and enemy panels, the
 * helper bar, the active panel's Cap and the boosters. It then turns on a raycast blocker; nothing
 * here restores them.
 */
using strange.extensions.command.impl;
using UnityEngine;

/// <summary>
/// Прячет нафиг весь интерфейс
/// </summary>
public class HideUIinParallelWorldCommand : BaseCommand
{
    private MenuView menuView;

    public override void Execute()
    {
        if (MenuView.instance != null)
        {
            menuView = MenuView.instance;
            menuView.UserBar.SetActive(false);
		// HelperBar is the only element checked for null; the others must exist.
		if (menuView.HelperBar != null)
			{
                menuView.HelperBar.SetActive(false);
            }
            menuView.WeapponPanel.gameObject.SetActive(false);
            menuView.QuestPanel.gameObject.SetActive(false);

			ActivePanelController.instance.Cap.SetActive(false);
            menuView.EnemyPanel.SetActive(false);
            menuView.ParallelWorldReycastBlocker.SetActive(true);
            menuView.HideBoosters();
		}
        else
        {
            Log.Error("MenuView.instance == null");
        }
    }
}

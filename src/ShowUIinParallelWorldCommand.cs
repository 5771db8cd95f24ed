/*
 * Shows the battle HUD panels and lifts the parallel world raycast blocker. It also resets the
 * parallel world button to its default icon, colours, empty progress and zero points.
 */
using UnityEngine;
using strange.extensions.command.impl;

public class ShowUIinParallelWorldCommand : BaseCommand
{
	private MenuView menuView;

	public ShowUIinParallelWorldCommand ()
	{
	}

	public override void Execute ()
	{
		if (MenuView.instance != null)
		{
			this.menuView = MenuView.instance;

			this.menuView.FlowerPanel.SetActive (true);
			this.menuView.UserBar.SetActive (true);
			this.menuView.ShowHelperBarFaded ();
			this.menuView.ShowBoosters ();
			this.menuView.WeapponPanel.gameObject.SetActive (true);
			this.menuView.QuestPanel.gameObject.SetActive (true);

			ActivePanelController.instance.Cap.SetActive (true);

			this.menuView.EnemyPanel.SetActive (true);

			this.menuView.ParallelWorldReycastBlocker.SetActive (false);

			// If this icon fails to load, the button keeps its previous sprite.
			Sprite lepIcon = Resources.Load<Sprite> ("Textures/UI/ParallelWorld/parallel_world_icon_aura_seizure");
			if (lepIcon != null) {
				this.menuView.paralelWorldIcon.sprite = lepIcon;
			}
			// Cyan minus 0.5 alpha gives (0, 1, 1, 0.5), a half-transparent cyan.
			this.menuView.paralelWorldIcon.color = Color.cyan - new Color (0.0f, 0, 0, 0.5f);
			this.menuView.paralelWorldPointGlow.color = Color.white;
			this.menuView.paralelworldPointsProgress.color = Color.cyan;
			this.menuView.paralelWorldPointGlow.fillAmount = 0.0f;
			this.menuView.paralelworldPointsProgress.fillAmount = 0.0f;
			this.menuView.paralelWorlButtonState = MenuView.ParalelWorldButtonState.None;
			// Both counters return to 0, so quick-time points start a fresh count toward 12.
			this.menuView.paraleleWorldPoints = 0;
			this.menuView.paraleleWorldQuickTimePoints = 0;

		}
		else
		{
			Log.Error ("MenuView.instance == null");
		}
	}
}

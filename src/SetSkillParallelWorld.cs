/*
 * Saves the current player's three skill cooldowns to PlayerPrefs and replaces the skills with the
 * three parallel world ones at zero cooldown. It then enables parallel world on the active panel
 * and opens its flower panel for the selected tile's hold.
 */
using strange.extensions.command.impl;

public class SetSkillParallelWorld : BaseCommand
{
	public SetSkillParallelWorld ()
    {
    }

	public override void Execute ()
    {
        Player player = TurnManager.instance.GetCurrPlayer();
        if (player == null)
            return;

		// Each cooldown is saved before its slot is replaced, because the new skill starts at 0.
		// SetSkillClassCommand reads these keys back.
		UnityEngine.PlayerPrefs.SetInt ("Skill1Cooldown", player.playerSkills[0].cooldown);
        player.playerSkills[0] = new PlayerSkill(new Pw_T1_Lep(player),0);
		UnityEngine.PlayerPrefs.SetInt ("Skill2Cooldown", player.playerSkills[1].cooldown);
        player.playerSkills[1] = new PlayerSkill(new Pw_T2_Lep(player),0);
		UnityEngine.PlayerPrefs.SetInt ("Skill3Cooldown", player.playerSkills[2].cooldown);
        player.playerSkills[2] = new PlayerSkill(new Pw_T3_Lep(player),0);
		UnityEngine.PlayerPrefs.Save ();

        // Enemy is the hold used when no tile is selected.
        TileHold tileHold = TileHold.Enemy;
        if (ActivePanelController.instance != null)
        {
            if (ActivePanelController.instance.activeTile != null)
            {
                tileHold = ActivePanelController.instance.activeTile._tileHold;
            }
            Lep midButton = ActivePanelController.instance.Midbutton.GetComponent<Lep>();
            if (midButton != null)
            {
                midButton.descriptionKey = null;
                midButton.clampingLep = false;
            }
            
			ActivePanelController.instance.EnableParallelWorld = true;
            CoroutineExecutor.instance.Execute(ActivePanelController.instance.ShowFlowerPanel(tileHold));
            ActivePanelController.instance.DisableArrow();
        }

       

    }
}

/*
 * Rebuilds the current player's three skills from the character build model. Each skill gets back
 * the cooldown that SetSkillParallelWorld stored in PlayerPrefs. The active panel is then reset
 * and its tile lowered.
 */
using strange.extensions.command.impl;

public class SetSkillClassCommand : BaseCommand
{
	public SetSkillClassCommand ()
    {
    }
	[Inject]
	public CharacterBuildModel charBuildModel{ get; private set;}

	public override void Execute ()
    {
        Player player = TurnManager.instance.GetCurrPlayer();
        if (player == null)
            return;

		// Each skill takes its saved cooldown, or 0 if none was stored. For example, a slot-one
		// cooldown of 2 saved on entering parallel world comes back as 2.
		player.playerSkills [0] = new PlayerSkill (EnemyData.GetSkillByName(charBuildModel.skill1, player), UnityEngine.PlayerPrefs.GetInt("Skill1Cooldown", 0));

		bool warrior_t2_1_active = false;

		// While any Warrior_T2_1_Buff is on the player, slot two is rebuilt as its toggle-off
		// skill instead of the build's second skill.
		for(int i = 0; i < player.buffs.Count; i++){
			if (player.buffs [i].skillName == "Warrior_T2_1_Buff")
			{
				warrior_t2_1_active = true;
			}
		}

		if (warrior_t2_1_active)
		{
			player.playerSkills [1] = new PlayerSkill (new Warrior_T2_1_toggle_off(player), UnityEngine.PlayerPrefs.GetInt("Skill2Cooldown", 0));
		}
		else
			player.playerSkills [1] = new PlayerSkill (EnemyData.GetSkillByName (charBuildModel.skill2, player), UnityEngine.PlayerPrefs.GetInt("Skill2Cooldown", 0));
			
		player.playerSkills [2] = new PlayerSkill (EnemyData.GetSkillByName(charBuildModel.skill3, player), UnityEngine.PlayerPrefs.GetInt("Skill3Cooldown", 0));

		// The keys are zeroed after reading, so a later rebuild without a new save does not
		// reapply old cooldowns.
		UnityEngine.PlayerPrefs.SetInt ("Skill1Cooldown", 0);
		UnityEngine.PlayerPrefs.SetInt ("Skill2Cooldown", 0);
		UnityEngine.PlayerPrefs.SetInt ("Skill3Cooldown", 0);
		UnityEngine.PlayerPrefs.Save ();

        if (ActivePanelController.instance != null)
        {
			ActivePanelController.instance.speedupButton.gameObject.SetActive (true);
            ActivePanelController.instance.DestroyLep();
			ActivePanelController.instance.EnableParallelWorld = false;
            if (ActivePanelController.instance.activeTile != null)
            {
			ActivePanelController.instance.activeTile.Down(true,true);
            }
            else
            {
            player.onTile.Down(true, true);
                
            }
        }
    }
}

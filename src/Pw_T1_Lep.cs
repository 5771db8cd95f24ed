/*
 * Skill with no cost settings of its own. Its Exit builds and initializes a Pw_T1 for the same
 * caster, aims it at the panel's active tile, copies Lep and hands it to the parallel-world skill
 * button through an event.
 */
using System;
using UnityEngine;

public class Pw_T1_Lep : ActiveSkill
{
	public Pw_T1_Lep(Player player):base(player)
	{
		skillName = "Pw_T1_Lep"; 
		skillForTile.Add(TileHold.Enemy);

		descriptionLocalizationKey = "skill.Pw.T1";
	}

	public override void Init()
	{
		SkillRange = Single.PositiveInfinity;
	}
	public override void EarlyCompletion()
	{
	}
	public override void Exit()
	{
		var skill = new Pw_T1(this.player);
		skill.Init();
		skill._targetTile = ActivePanelController.instance.activeTile;
		skill.Lep = this.Lep;
		MainContextView.DispatchStrangeEvent(EventGlobal.E_SetSkillForButtonParallelWorld, skill);
	}

	public override Color32 ColorIcon
	{
		get { return new Color32(227, 35, 244, 255); }
	}
}

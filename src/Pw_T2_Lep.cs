/*
 * Skill with no cost settings of its own. Its Exit builds and initializes a Pw_T2 for the same
 * caster, targets the panel's active tile, copies Lep and passes it to the parallel-world skill
 * button through an event.
 */
using System;
using UnityEngine;

public class Pw_T2_Lep : ActiveSkill
{
	public Pw_T2_Lep(Player player):base(player)
	{
		skillName = "Pw_T2_Lep";
		skillForTile.Add(TileHold.Enemy);

		descriptionLocalizationKey = "skill.Pw.T2";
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
        var skill = new Pw_T2(this.player);
        skill.Init();
        skill._targetTile = ActivePanelController.instance.activeTile;
        skill.Lep = this.Lep;
        MainContextView.DispatchStrangeEvent(EventGlobal.E_SetSkillForButtonParallelWorld, skill);
    }

	public override Color32 ColorIcon
	{
		get { return new Color32(0, 231, 29, 255); }
	}
}

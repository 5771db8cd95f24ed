/*
 * Enemy-targeted skill with unlimited range. Its Exit hands a prepared Pw_T3, carrying this Lep
 * and the active tile, to the button layer through E_SetSkillForButtonParallelWorld.
 */
using UnityEngine;



public class Pw_T3_Lep : ActiveSkill {
    public Pw_T3_Lep(Player player) : base(player)
	{
		skillName = "Pw_T3_Lep";
		skillForTile.Add (TileHold.Enemy);
        descriptionLocalizationKey = "skill.Pw.T3";
    }

	public override void EarlyCompletion()
	{
	}

	public override void Init()
	{
		SkillRange = float.PositiveInfinity;
	}
	
	public override void Exit()
	{
		Pw_T3 skill = new Pw_T3(player);
		skill.Init();
		skill.Lep = Lep;

		// The target tile is taken from the active panel at the moment Exit runs.
		skill._targetTile = ActivePanelController.instance.activeTile;
		
		MainContextView.DispatchStrangeEvent(EventGlobal.E_SetSkillForButtonParallelWorld, skill);
}
	public override Color32 ColorIcon
	{
		get { return new Color32(0xFF, 0xF6, 0x00, 0xFF);  }
	}
}

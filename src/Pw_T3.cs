/*
 * Puts a Psy_T2_3_Debuff on the chosen enemy and plays a hit effect with sound over it. Enter
 * resolves the target from the tile and turns the caster toward it. Update runs the base coroutine
 * and then applies the debuff. Exit only signals the end of the parallel-world mode. Range is
 * unlimited, and action points and cooldown default to zero.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class Pw_T3 : ActiveSkill
{

    public const String KEY_ACTION_POINTS = "ParallelWorld.Skill.T3.actionPoints";
    public const String KEY_COOLDOWN = "ParallelWorld.Skill.T3.cooldown";
	public const String KEY_DEBUFF_DURATION = "ParallelWorld.Skill.T3.debuffDuration";
	GameObject targetGO;

	public Pw_T3(Player player):base(player)
    {
		skillName = "Pw_T3";
		skillForTile.Add(TileHold.Enemy);

		descriptionLocalizationKey = "skill.Pw.T3";
	}

	public override void Init()
	{
		actionPoints = BalanceManager.Instance.GetI(KEY_ACTION_POINTS, 0);
		cooldown     = BalanceManager.Instance.GetI(KEY_COOLDOWN, 0);
		SkillRange = Single.PositiveInfinity;
	}

    public override void EarlyCompletion()
    {
    }

    public override void Enter()
    {
        base.Enter();
        targetGO = MapManager.instance.TileToIngameObject(_targetTile).gameObject;
		if (player.playerInventory.currentWeapon == null) { turn = new Turninng(this.player, this._targetTile.transform.position); } else { turn = new Turninng(this.player, this._targetTile.transform.position, player.playerInventory.currentWeapon.AnimationSubMachine, false); }
        CoroutineExecutor.instance.Execute(turn.perform());
    }

    public override IEnumerator Update()
    {
        upd = base.Update();
        while (upd.MoveNext())
        {
            yield return upd.Current;
        }

        // The debuff is added as soon as the base update finishes, before any effect plays; a
        // target without an IngameObject gets none.
        var targetIO = targetGO.GetComponent<IngameObject>();
        if (targetIO != null)
        {
            targetIO.debuffs.Add(new Psy_T2_3_Debuff(targetIO.gameObject, player));
        }
		// Pause before the hit effect, then another pause so the effect is seen before Update
		// ends.
		yield return new WaitForSeconds(0.7f);
		
		// The effect appears 1.3 units above the target and is removed after 2 s.
		var hitFx = UnityEngine.Object.Instantiate(GameManager.instance.GetComponent<SkillsManager>().SubjectionHit, targetGO.transform.position + Vector3.up * 1.3f, Quaternion.identity) as GameObject;
        SFXManager.PlaySFX("ActiveSkill_" + this.skillName, hitFx.transform);
        UnityEngine.Object.Destroy(hitFx, 2f);

        yield return new WaitForSeconds(0.6f);

	}

    public override void Exit()
    {
        MainContextView.DispatchStrangeEvent(EventGlobal.E_ParalelWorldDisable);
	}

	public override Color32 ColorIcon
	{
		get { return new Color32(255, 246, 0, 255); }
	}

	public override void CameraStart() {
		// Keeps the base camera behaviour and also hides the quick-time display.
		base.CameraStart();
		MainContextView.DispatchStrangeEvent(EventGlobal.E_QuickTimeHide);
	}
}

/*
 * Places a mine on the chosen tile. Init reads cost, cooldown, range and the mine cap from balance
 * settings, Enter turns the caster toward the tile, Update only forwards the base coroutine, and
 * Exit does the placement. The caster's inventory holds the list of live mines, oldest first. A
 * spawned Psy_T3_3_object removes itself from that list when it goes off. With no player or tile,
 * the methods that need them return early.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class Psy_T3_3: ActiveSkill
{
    public const string KEY_ACTION_POINTS = "MediumMaster.Skill.T3.actionPoints";
    public const string KEY_COOLDOWN = "MediumMaster.Skill.T3.cooldown";
    public const string KEY_SKILL_RANGE = "MediumMaster.Skill.T3.skillRange";
	public const string KEY_RADIUS = "MediumMaster.Skill.T3.radius";
	public const string KEY_DEBUFF_DURECTION = "MediumMaster.Skill.T3.debuffDuration";
	public const string KEY_DAMAGE_FROM_NEIRO_PERC = "MediumMaster.Skill.T3.damageFromNeiroPerc";
	public const string KEY_MAX_MINE = "MediumMaster.Skill.T3.maxMine";
    public Psy_T3_3(Player player):base(player)
	{
		skillName = "Psy_T3_3";
		skillForTile.Add(TileHold.Enemy);
		skillForTile.Add(TileHold.Tile);
		descriptionLocalizationKey = "skill.MediumMaster.T3";
	}
	public static int MinesCount = 0;
	int maxMine;
	public override void Init() 
    {
        actionPoints = BalanceManager.Instance.GetI(KEY_ACTION_POINTS, 8);
        cooldown = BalanceManager.Instance.GetI(KEY_COOLDOWN, 10);
        // Range is a fraction of the caster's vision, truncated by the cast: vision 7 times 0.9
        // gives 6.3, so 6.
        SkillRange = (Int32)((Single)player.resultParams.visionRange * BalanceManager.Instance.GetF(KEY_SKILL_RANGE, 0.9f));
		// Cap on how many mines one caster may have out at once; Exit enforces it before adding a
		// new one.
		maxMine = BalanceManager.Instance.GetI(KEY_MAX_MINE, 2);
	}
	public override void CameraStart()
	{
		if (player == null || _targetTile == null) {
			return;
		}
		// The camera stops following the caster until the attack view's callback turns it back on.
		player.cameraShowMe = false;
		CameraAttackModel attackModel = new CameraAttackModel(new Vector3[] { player.transform.position }, new Vector3[] { _targetTile.transform.position }, delegate 
		{
			player.cameraShowMe = true;
		});
		MainContextView.DispatchStrangeEvent(EventGlobal.E_CameraAttack, attackModel);
	}
	public override void EarlyCompletion()
	{
	}
	public override void Enter()
	{
		base.Enter();

		if (player == null || _targetTile == null) {
			return;
		}
		// The turn uses the weapon's animation sub-machine when a weapon is equipped, else the
		// plain constructor.
		if (player.playerInventory.currentWeapon == null) { turn = new Turninng(this.player, this._targetTile.transform.position); } else { turn = new Turninng(this.player, this._targetTile.transform.position, player.playerInventory.currentWeapon.AnimationSubMachine, false); }
		CoroutineExecutor.instance.Execute(turn.perform());
	}
	public override IEnumerator Update()
	{
		upd = base.Update();
		while (upd.MoveNext()) {
			yield return upd.Current;
		}
		yield break;
	}
	public override void Exit()
	{

		if (player == null || _targetTile == null) {
			return;
		}
		// Makes room before adding: with cap 2 and two mines out, 2+1 > 2 gives countMine 1, so
		// the entry at the front of the list, the oldest, is taken.
		if (player.playerInventory.listInstanceMine.Count+1 > maxMine)
        {
			int countMine = Math.Abs(player.playerInventory.listInstanceMine.Count + 1 - maxMine);
			List<GameObject> toDestroy = player.playerInventory.listInstanceMine.GetRange(0, countMine);
			GameObject t = null;
			for (int i = 0; i < countMine; i++)
			{
				// An entry can already be null once its mine object is gone, so only live objects
				// are destroyed, while the list slot is removed either way.
				if (toDestroy[i] != null)
				{
					t = toDestroy[i];
					UnityEngine.Object.Destroy(t);
				}
				player.playerInventory.listInstanceMine.RemoveAt(i);
			}
		}

		// The new mine goes to the end of the list, keeping the oldest-first order, and then gets
		// its owner and the enemy tag it reacts to.
		var instanceMine = UnityEngine.Object.Instantiate(GameManager.instance.GetComponent<SkillsManager>().Mine, _targetTile.transform.position, Quaternion.identity) as GameObject;
		player.playerInventory.listInstanceMine.Add(instanceMine);
		instanceMine.GetComponent<Psy_T3_3_object>().skillOwner = player;
		instanceMine.GetComponent<Psy_T3_3_object>().targetTag = player.enemyTag;
		Single radius = BalanceManager.Instance.GetF(KEY_RADIUS, 3f);
        // Cooldown is written to the caster's slot that holds this skill, not only kept on this
        // instance.
        player.playerSkills[player.getSkillSlot(this)].cooldown = cooldown;

	}

}

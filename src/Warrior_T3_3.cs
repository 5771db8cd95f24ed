using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Active skill aimed at an enemy. Enter picks a free tile behind the target and starts turning
/// toward it. Update waits for the base update to finish. It then teleports the player to the
/// picked tile and moves tile occupancy with it. Next it turns the player again, plays the weapon
/// attack and waits for the hit. Exit applies damage scaled by a balance multiplier, lowers the
/// target's maximum action points and starts the cooldown. CameraStart sends a camera model for the
/// attack.
/// </summary>
public class Warrior_T3_3 : ActiveSkill
{
	/// <summary>
	/// Balance keys, read with these defaults: 10 action points, cooldown 8, 4 action points taken
	/// from the target, damage multiplier 2.
	/// </summary>
	public const string KEY_ACTION_POINTS = "Agent.Skill.T3.actionPoints";
	public const string KEY_COOLDOWN = "Agent.Skill.T3.cooldown";
	public const string KEY_DAMAGE_ACTIONPOINS = "Agent.Skill.T3.damegeActionPoints";
	public const string KEY_DAMAGE_PERCENT = "Agent.Skill.T3.damagePercent";

	Tile tileToBlink;
	bool animationAttack = false;
	float LerpCoef;
	GameObject targetGO;
	
	public Warrior_T3_3(Player player) : base (player)
	{
		skillName = "Warrior_T3_3";
		// Adds Enemy to the tile holds this skill accepts.
		skillForTile.Add(TileHold.Enemy);
		descriptionLocalizationKey = "skill.Agent.T3";

	}

	public override void Init()
	{
		actionPoints = BalanceManager.Instance.GetI(KEY_ACTION_POINTS, 10);
		cooldown = BalanceManager.Instance.GetI(KEY_COOLDOWN, 8);
		// Range follows the equipped weapon's rangeModifier, truncated to int.
		SkillRange = (int)player.playerInventory.currentWeapon.rangeModifier;
	}
	
	public override void EarlyCompletion()
	{
	}
	
	public override void Enter()
	{
		base.Enter();
		animationAttack = false;
		player.playerInventory.currentWeapon.attackEnded = false;
		LerpCoef = 0;

		// The object on _targetTile supplies the tile whose neighbours are scanned for the blink
		// spot.
		targetGO = MapManager.instance.TileToIngameObject(_targetTile).gameObject;

		// With no qualifying neighbour, the player stays on its own tile.
		tileToBlink = player.onTile;

		foreach (Tile tile in targetGO.GetComponent<IngameObject>().onTile.neighbors)
		{
			if (tile.impassible)
				continue;

			// Vector3.Angle gives 0 to 180 degrees, so a passable neighbour qualifies within 45
			// degrees of straight behind the target; a tile directly behind gives 0, one to the
			// side 90, and the first match in neighbour order wins.
			float Angle = Vector3.Angle(-targetGO.transform.forward, tile.transform.position - targetGO.transform.position);
			if (Angle > -45 && Angle < 45)
			{
				tileToBlink = tile;
				break;
			}
		}

		// Starts turning the player toward the target; with no weapon the plain Turninng
		// constructor is used.
		if (player.playerInventory.currentWeapon == null)
			turn = new Turninng(player, this._targetTile.transform.position);
		else
			turn = new Turninng(player, this._targetTile.transform.position, player.playerInventory.currentWeapon.AnimationSubMachine, false);


		CoroutineExecutor.instance.Execute(turn.perform());
	}

	public override IEnumerator Update()
	{
		// Runs the base update to its end first, passing each yielded value through.
		upd = base.Update();
		while (upd.MoveNext())
		{
			yield return upd.Current;
		}

		CoroutineExecutor.instance.Execute(TeleportHide());

		// The teleport sets the transform directly, and the agent's destination is set to the same
		// spot.
		player.transform.position = tileToBlink.transform.position;

		CoroutineExecutor.instance.Execute(TeleportOpen());

		player.GetComponent<NavMeshAgent>().SetDestination(tileToBlink.transform.position);

		// Occupancy is released before onTile changes and taken again after, so the old tile is
		// freed and the new one held.
		player.FreeTiles();
		player.onTile = tileToBlink;
		player.TakeOverTiles();

		if (player.playerInventory.currentWeapon == null)
			turn = new Turninng(player, this._targetTile.transform.position);
		else
			turn = new Turninng(player, this._targetTile.transform.position, player.playerInventory.currentWeapon.AnimationSubMachine, false);
		// Faces the target again from the new tile; the loop below polls every 0.2 s until the
		// turn reports finished.
		CoroutineExecutor.instance.Execute(turn.perform());

		yield return new WaitForSeconds(0.1f);

		while (turn.finished == false)
			yield return new WaitForSeconds(0.2f);
		
		// animationAttack, reset in Enter, limits the attack trigger to once per use.
		if (player.playerInventory.currentWeapon != null && !animationAttack)
		{
			animationAttack = true;
			AttackAngle(targetGO);
			player.animator.SetInteger("Attack", player.playerInventory.currentWeapon.AttackAnimationType);
		}
		
		// Polls every 0.1 s until player.Attack is set; the flag is cleared right after the weapon
		// is used.
		while (!player.Attack)
		{
			yield return new WaitForSeconds(0.1f);
		}
		
		player.animator.SetInteger("Attack", 0);

		player.playerInventory.currentWeapon.UseWeapon(player, targetGO.GetComponent<Player>(), false);
		player.Attack = false;
		
		yield return new WaitForSeconds(0.1f);
		
		if (!player.playerInventory.currentWeapon.attackEnded)
		{
			yield return new WaitForSeconds(0.1f);
		}
	}

	private IEnumerator TeleportHide()
	{
		GameObject teleported = Instantiate(GameManager.instance.GetComponent<SkillsManager>().HeadBlowCharge,
		                                          player.transform.position,
		                                          Quaternion.identity) as GameObject;


		Destroy(teleported, 2f);
		yield return null;
	}

	private IEnumerator TeleportOpen()
	{
		GameObject teleported = Instantiate(GameManager.instance.GetComponent<SkillsManager>().HeadBlowCharge,
		                                    player.transform.position,
		                                    Quaternion.identity) as GameObject;
		

		
		Destroy(teleported, 2f);
		yield return null;
	}
	
	
	
	public override void Exit()
	{
		GameObject blow = Instantiate(GameManager.instance.GetComponent<SkillsManager>().HeadBlowHit,
		                              player.transform.position + new Vector3(0f,2f,0f),
		                              Quaternion.identity) as GameObject;
		Destroy(blow, 2.5f);

		AttackInfo info = new AttackInfo();
		player.playerInventory.currentWeapon.ResultDamage(ref info, player, targetGO.GetComponent<Player>());

		info.critDamage = player.playerInventory.currentWeapon.weaponCritPower;
		player.resultParams.critChance = player.playerInventory.currentWeapon.weaponCritChanceModifier;
		
		info.enemy = player;
		// Base damage 15 with the default multiplier 2 gives 30; the int cast drops fractions.
		info.damage = (int)(info.damage * BalanceManager.Instance.GetF(KEY_DAMAGE_PERCENT, 2f));
		// Takes 4 maximum action points from the target by default, separately from the damage.
		targetGO.GetComponent<Player>().resultParams.actionPointsMax -= BalanceManager.Instance.GetI(
			KEY_DAMAGE_ACTIONPOINS, 4);
		DamageTarget (targetGO.GetComponent<Player>(), info);

		// Puts this skill on cooldown in the player's own slot.
		player.playerSkills[player.getSkillSlot(this)].cooldown = cooldown;

		// When rand is 0.05 or less, the skill in slot 0 has its cooldown reset to 0.
		if (rand <= 0.05f)
			player.playerSkills [0].cooldown = 0;
			
	}
	
	public override void CameraStart ()
	{
		player.cameraShowMe = false;
		// The as cast yields null when the tile's object is not a Player, which selects the
		// tile-only camera model.
		Player enemy = MapManager.instance.TileToIngameObject(_targetTile) as Player;
		CameraAttackModel model = null;
		if (enemy != null)
		{
			AttackInfo info = new AttackInfo();
			// This One_Shot damage preview is used here only for its crit flag, which goes to the
			// camera model.
			info.hitEnum = AttackInfo.HitEnum.One_Shot;
			player.playerInventory.currentWeapon.ResultDamage(ref info, player, enemy);
			bool isCrit = info.crit;
			
			// Both models get a callback that sets cameraShowMe back to true after the camera
			// sequence, undoing the false set above.
			model = new CameraAttackModel(player, enemy, new Vector3[] { player.transform.position, player.LookFromPosition.position },
			                              new Vector3[] { enemy.transform.position, enemy.LookFromPosition.position },
			                              delegate () {player.cameraShowMe = true;},isCrit);
		}
		else
		{
			model = new CameraAttackModel(new Vector3[] { player.transform.position, player.LookFromPosition.position },
			                              new Vector3[] { _targetTile.transform.position },
			                              delegate () {player.cameraShowMe = true;});	
		}
		
		MainContextView.DispatchStrangeEvent(EventGlobal.E_CameraAttack, model);
	}


}

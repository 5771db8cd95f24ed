/*
 * Defines the first-tier tech skills: a sniper shot that damages and debuffs its target, a device
 * skill, and a drone summon with its damage-reduction buff and the drone's own dismiss skill.
 * Active skills go through Enter, Update and Exit. Enter prepares state and starts coroutines
 * through CoroutineExecutor. Update first drains base.Update, then waits on flags such as
 * player.Attack, projectileAnimationEnd or useDevice.finished, and Exit applies the result. Buffs
 * and debuffs spawn an effect object whose coroutine destroys it once TimePassed equals
 * TimeOfEffect, so setting TimeOfEffect to TimePassed ends one early.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using System;
using Object = UnityEngine.Object;

/// <summary>
/// Sniper shot that fires a projectile at an enemy tile, then deals a reduced share of the weapon's
/// damage and attaches Tech_T1_1_Debuff.
/// </summary>
public class Tech_T1_1 : ActiveSkill
{

	FireArm fireArm;
	bool animationAttack;

	GameObject projectile;
	GameObject hit;
	Lighting lighting;
	float damagePercent;
	float damageActionPoints;
	float damageActionPointsTurn;
	public Tech_T1_1(Player player) :base(player)
	{
		skillName = "Tech_T1_1";
		skillForTile.Add(TileHold.Enemy);
		weaponTypeToUseSkill = FireArm.ClassWeaponType.sniper;
        descriptionLocalizationKey = "skill.Sniper.T1";
    }

	public override void Init(){

		// Balance values with code defaults: 6 action points, 3 turns of cooldown and 0.4 of
		// weapon damage.
		actionPoints = BalanceManager.Instance.GetI ("Sniper.Skill.T1.actionPoints", 6);
		cooldown = BalanceManager.Instance.GetI ("Sniper.Skill.T1.cooldown", 3);
		damagePercent = BalanceManager.Instance.GetF ("Sniper.Skill.T1.damagePercent", 0.4f);
	}
	
	public override void EarlyCompletion()
	{
	}

	public override void CameraStart()
	{
		
		// если я не показываю себя до начала атаки
		player.cameraShowMe = false;
		
		// Without a resolvable target no camera attack is dispatched and cameraShowMe stays false.
		if(MapManager.instance == null || _targetTile == null || MapManager.instance.TileToIngameObject(_targetTile) == null || MapManager.instance.TileToIngameObject(_targetTile).gameObject == null)
		{
			return;
		}

		// то возвращаем камеру к себе в конце атаки

		player.cameraShowMe = false;

		var targetPlayer = MapManager.instance.TileToIngameObject(_targetTile) as Player;

		CameraAttackModel attackModel = null;

		if(targetPlayer != null)
		{
			// Damage is rolled here only to learn whether the hit is a crit for the camera; Exit
			// rolls the landing damage separately. The callback sets cameraShowMe back to true.
			AttackInfo _attack = new AttackInfo();
			_attack.hitEnum = AttackInfo.HitEnum.One_Shot;
			player.playerInventory.currentWeapon.ResultDamage(ref  _attack, player, targetPlayer);
			var cameraIsCrit = _attack.crit;

			attackModel = new CameraAttackModel(player, targetPlayer,
		                                    new [] {player.transform.position, player.LookFromPosition.position},
		                                    new [] {targetPlayer.transform.position, targetPlayer.LookFromPosition.position},
		                                        () => { player.cameraShowMe = true; }, cameraIsCrit);
		}
		else
		{
		// A tile holding no Player gets a camera aimed at the tile position alone.
		attackModel = new CameraAttackModel(new [] {player.transform.position, player.LookFromPosition.position},
		                                    new [] {_targetTile.transform.position},
		                                    () => { player.cameraShowMe = true; });
		}

		
		MainContextView.DispatchStrangeEvent(EventGlobal.E_CameraAttack, attackModel); 
	}

	GameObject projectileInstance;
	bool projectileAnimationEnd;
	
	GameObject targetGO;

	public override void Enter(){
		base.Enter();
	
		// On missing state the error is logged and Enter returns before targetGO and the
		// projectile are prepared.
		if(player == null || _targetTile == null || MapManager.instance == null|| MapManager.instance.TileToIngameObject(_targetTile) == null)
		{
			Log.Error("Some object is null");
			CoroutineExecutor.instance.Execute(turn.perform());
			return;
		}

		targetGO = MapManager.instance.TileToIngameObject(_targetTile).gameObject;
		
		// Without this reset, a later cast on the same object would start LerpCoef past 1 and the
		// projectile would jump straight to the target.
		LerpCoef = 0;
		animationAttack = false;
		projectileAnimationEnd = false;
	

		projectile = GameManager.instance.GetComponent<SkillsManager>().ShockingShotProjectile;


		// The weapon's AnimationSubMachine is passed to Turninng only when a weapon is equipped.
		if(player.playerInventory.currentWeapon == null)
		{
			turn = new Turninng(player, _targetTile.transform.position);
		}
		else
		{
			turn = new Turninng(player, _targetTile.transform.position, player.playerInventory.currentWeapon.AnimationSubMachine);
		}

		CoroutineExecutor.instance.Execute(turn.perform());
	}



	public override IEnumerator Update()
	{

		// The base Update runs to completion first, with each of its yields forwarded.
		upd = base.Update();
		while (upd.MoveNext())
		{
			yield return upd.Current;
		}
		
		if(player == null || targetGO == null)
		{
			yield break;
		}


		// animationAttack ensures the attack animation is started at most once per cast.
		if(player.playerInventory.currentWeapon != null && animationAttack == false)
		{
			animationAttack = true;

			AttackAngle (targetGO);

			player.animator.SetInteger("Attack", player.playerInventory.currentWeapon.AttackAnimationType);
		}

		// Polls every 0.1 s until player.Attack becomes true, which is when the shot fires.
		while(!player.Attack)
		{
			yield return new WaitForSeconds(0.1f);
		}
		
		
		SFXManager.PlaySFX("ActiveSkill_" + skillName, player.transform);
		
		player.animator.SetInteger("Attack", 0);


		// The projectile starts at the firearm's pushPosition, so the current weapon is read as a
		// FireArm.
		projectileInstance = Object.Instantiate(projectile, (player.playerInventory.currentWeapon as FireArm).pushPosition.position, Quaternion.identity) as GameObject;
		projTransform = projectileInstance.transform;

		CoroutineExecutor.instance.Execute(projectileAnimation());
		
		// Update does not finish until projectileAnimation raises projectileAnimationEnd.
		while(!projectileAnimationEnd)
		{
			yield return new WaitForEndOfFrame();
		}
		
		
		yield return new WaitForSeconds(0.1f);

        MainContextView.DispatchStrangeEvent(EventGlobal.E_PlayerIkAimEnd, player);


    }


	Transform projTransform;

	float LerpCoef;


	IEnumerator projectileAnimation()
	{
		if(targetGO)
		{
			

			// The aim point is 60% of the collider height above the target's pivot, e.g. a 2-unit
			// collider gives 1.2 units up.
			float target_height =  targetGO.GetComponent<Collider>().bounds.size.y;
			
			Vector3 projectilStartPos = (player.playerInventory.currentWeapon as FireArm).pushPosition.position;
			Vector3 projectileTargetPos = targetGO.transform.position + new Vector3(0f, target_height * 0.6f,0f);
			
			// At speed 6, LerpCoef passes 1 after about a sixth of a second. Vector3.Lerp clamps
			// its factor at 1, so the position then equals the target and the loop ends.
			float _projSpeed = 6f;

            while (projTransform.position != projectileTargetPos)
			{
                LerpCoef += Time.deltaTime * _projSpeed;

                projTransform.position = Vector3.Lerp(projectilStartPos, projectileTargetPos, LerpCoef);

                yield return new WaitForEndOfFrame();
			}

		}

		// The flag is set even with no target, so Update never waits on a missing projectile.
		projectileAnimationEnd = true;
		
		yield break;
	}

	IEnumerator HitAnimation( GameObject hitInstance)
	{
		
		yield break;
		
		
	}

	public override void Exit (){
		if(targetGO != null)
		{
			targetGO.GetComponent<IngameObject>().debuffs.Add(new Tech_T1_1_Debuff(targetGO, player));
			AttackInfo _attack = new AttackInfo();

			_attack.hitEnum = AttackInfo.HitEnum.One_Shot;
			player.playerInventory.currentWeapon.ResultDamage(ref  _attack, player, targetGO.GetComponent<IngameObject>());
			// Damage is the weapon's full roll scaled by damagePercent and truncated, e.g. 47 ×
			// 0.4 = 18.8 becomes 18.
			_attack.damage = (int)(_attack.damage * damagePercent);
			_attack.enemy = player;

			DamageTarget(targetGO.GetComponent<IngameObject>(),_attack);
		}
		
		
		if(player != null)
		{
			// The cooldown is written onto whichever skill slot holds this skill.
			player.playerSkills[player.getSkillSlot(this)].cooldown = cooldown;
		}
		if(projectileInstance != null)
		{
			UnityEngine.Object.Destroy(projectileInstance);
		}

	}

}
/// <summary>
/// Debuff that lowers the target's maximum action points each turn and shows an effect at the
/// target's neck.
/// </summary>
public class Tech_T1_1_Debuff : DebuffSkill
{
	GameObject buff_effect;
	const string KEY_TIMEOFEFFECT = "Sniper.Skill.T1.timeOfEffect";
	const string KEY_DamageActionPoints = "Sniper.Skill.T1.damageActionPoints";
	
	GameObject _target;
	Player _player;
	private float APReduction = 0.7f;

	public Tech_T1_1_Debuff(GameObject target, Player player)
	{
		skillName = "Tech_T1_1_Debuff";

		_target = target;
		_player = player;
		// Duration defaults to 2 turns when the balance key is absent.
		TimeOfEffect = BalanceManager.Instance.GetI (KEY_TIMEOFEFFECT, 2);
		TimePassed = 0;
		
		// A second application refreshes the existing debuff's timers and marks this instance for
		// removal. The first instance's coroutine keeps its effect alive, now watching the reset
		// TimePassed.
		DebuffSkill newDebuff = target.GetComponent<IngameObject>().getDebuffSkillByName(skillName);
		if(newDebuff != null)
		{
			newDebuff.TimePassed = 0; 
			newDebuff.TimeOfEffect = BalanceManager.Instance.GetI (KEY_TIMEOFEFFECT, 2);
			onDeleteDebuf = true;
			return;
		}
		
		Transform TargetPos = FindChild(target.transform, "Neck");

		buff_effect  =  Object.Instantiate(GameManager.instance.GetComponent<SkillsManager>().ShockingShotDebuff, TargetPos.position,  Quaternion.identity) as GameObject;
		// Parenting keeps the effect on the neck as the target moves.
		buff_effect.transform.parent = TargetPos;
		CoroutineExecutor.instance.Execute(buffAnimation());
	}
	
	/// <summary>
	/// Returns the first transform named _name among _parent and its descendants. Failing that, it
	/// returns the IngameObject's HitPosition, and failing that, _parent itself.
	/// </summary>
	Transform FindChild(Transform _parent, string _name)
	{
		Transform[] ch = _parent.GetComponentsInChildren<Transform>();
		Transform result = null;
		for(int i = 0; i <ch.Length; i++)
		{
			if(ch[i].name == _name)
			{
				return ch[i];
			}
		}
		result = _parent.GetComponent<IngameObject>().HitPosition;
		if(result == null)
		{
			result = _parent;
		}
		return result;
	}

	public override void useEveryTurn(Player target)
	{
		
		
		if(onDeleteDebuf)
		{
			target.debuffs.Remove(this);
			return;
		}

		// The integer balance value (default 3) replaces the field before subtraction, so each
		// call lowers actionPointsMax by 3, e.g. 10 to 7.
		APReduction = BalanceManager.Instance.GetI (KEY_DamageActionPoints, 3);
		target.resultParams.actionPointsMax -= (int)APReduction;

	}

	public override void use (Player player)
	{
		if(onDeleteDebuf)
		{
			player.debuffs.Remove(this);
			return;
		}

		
	}
	
	public IEnumerator buffAnimation()
	{
		while(TimePassed != TimeOfEffect)
		{
			yield return new WaitForEndOfFrame();
		}
		
		
		// The effect lingers 1.5 s after expiry before being destroyed.
		yield return new WaitForSeconds(1.5f);
		Object.Destroy(buff_effect);
		yield break;
	}
}
public class Tech_T1_2 : ActiveSkill
{
	
	UseDevice useDevice;

	public Tech_T1_2(Player player) : base (player)
	{
		skillName = "Tech_T1_2";
		cooldown = 2;
		skillForTile.Add(TileHold.Player);
		skillForTile.Add(TileHold.Enemy);
		skillType = SkillType.SummonSkill;
		actionPoints = (int)(player.resultParams.actionPointsMax * 0.6f);
	}
	
	public override void Init()
	{
		// Cost is 60% of the current maximum action points, truncated, e.g. 9 × 0.6 = 5.4 gives 5.
		// Init repeats the constructor's calculation so the cost follows later changes to the
		// maximum.
		actionPoints = (int)(player.resultParams.actionPointsMax * 0.6f);
	}
	
	public override void Enter()
	{
		base.Enter();
		
		useDevice = new UseDevice(player, CellDron, null,ActiveItemType.Aid);
		CoroutineExecutor.instance.Execute(useDevice.perform());
	}
	
	public override IEnumerator Update()
	{
		
		upd = base.Update();
		while (upd.MoveNext())
		{
			yield return upd.Current;
		}
		// Polls every 0.2 s until the device sequence reports finished.
		while(!useDevice.finished)
		{
			yield return new WaitForSeconds(0.2f);
		}
		
		
		yield break;
	}
	

	
	public override void Exit()
	{
	}
	
	
	public override void EarlyCompletion()
	{
	}
	
	void CellDron()
	{
	}
}
/// <summary>
/// Summons a drone on a tile chosen by MapManager through a device sequence. On Exit it gives the
/// player a fresh damage-reduction buff and leaves it with no action points.
/// </summary>
public class Tech_T1_3 : ActiveSkill
{

	UseDevice useDevice;
	
	public Tech_T1_3(Player player) : base (player)
	{
		skillName = "Tech_T1_3";
		cooldown = 3;
		skillForTile.Add(TileHold.Player);
		skillForTile.Add(TileHold.Tile);
		skillType = SkillType.Summon;
	}
	
	public override void Enter(){
		base.Enter();
		
		// The tile is chosen before the device runs because CellDron, passed to UseDevice,
		// instantiates the drone there and WaveAnim plays on it.
		tileForSummon = MapManager.instance.FindTileForSummon(player);
		
		useDevice = new UseDevice(player, CellDron, null, ActiveItemType.Aid);
		CoroutineExecutor.instance.Execute(useDevice.perform());
		CoroutineExecutor.instance.Execute(WaveAnim());
	}
	
	public override IEnumerator Update()
	{
		
		
		upd = base.Update();
		while (upd.MoveNext())
		{
			yield return upd.Current;
		}
		while(!useDevice.finished)
		{
			yield return new WaitForSeconds(0.2f);
		}
		yield break;
	}
	
	public override void Exit()
	{
		var buff = player.getBuffSkillByName("Tech_T1_3_Buff");
		
		if(buff != null)
		{
			// Setting TimeOfEffect to TimePassed ends the old buff's coroutine so its effect is
			// destroyed before the replacement is added.
			buff.TimeOfEffect = buff.TimePassed;
			player.buffs.Remove(buff);
		}
		
		player.buffs.Add(new Tech_T1_3_Buff(player.gameObject));
		player.recalcStatsAndParams(true);
		// RecalculateMoveRange runs while actionPoints equals the refreshed maximum; afterwards
		// actionPoints is set to 0.
		player.actionPoints = player.resultParams.actionPointsMax;
		player.RecalculateMoveRange();
		player.actionPoints = 0;
	}
	public override void EarlyCompletion()
	{
	}
	
	private Tile tileForSummon;

	void CellDron()
	{
		Log.Write("Cell_Dron");
		
		Log.Write("Tile to instantinate: "+tileForSummon.indexList);
		Log.Write("Tile position: "+tileForSummon.transform.position);


		GameObject summon = null;
			GameObject drone = Resources.Load("Prefabs/Skills/tech_drone_stat_02") as GameObject;
			summon = Object.Instantiate(drone, tileForSummon.transform.position, Quaternion.identity) as GameObject;

		summon.name = player.name+"_summon";
		Player tempBot = summon.GetComponent<Player>();
		
		tempBot.onTile = tileForSummon;
		// The summon's tile is marked impassable and occupied by a character.
		tileForSummon.impassible = true;
		tileForSummon.character = true;
		
		tempBot.thisAI.owner = player.gameObject;
		tempBot.thisAI.summon_name = "Tech_T1_3";


		player.summons.Add(summon.GetComponent<Player>());

		//skill for summon
		tempBot.playerSkills[0] =  new PlayerSkill(new Tech_T1_3_toggle_off(tempBot), 0);

		// Slot 0 holds the dismiss skill. Slots 1 and 2 get Tech_T2_3 and Tech_T3_3 only when the
		// owner has those skills.
		if(player.getSkillByName("Tech_T2_3") != null)
		{
			tempBot.playerSkills[1] = new PlayerSkill(new Tech_T2_3(tempBot), 0);
		}

		if(player.getSkillByName("Tech_T3_3") != null)
		{
			tempBot.playerSkills[2] = new PlayerSkill(new Tech_T3_3(tempBot), 0);
		}

		summon.transform.position = tileForSummon.transform.position;



		// The drone acts right after its owner and takes the owner's side: Enemy if the owner is
		// tagged Enemy, otherwise Player.
		TurnManager.instance.AddPlayerAfterPlayer(tempBot,player);
		if(this.player.gameObject.tag == "Enemy")
		{
			tempBot.gameObject.tag = "Enemy";
		}
		else 
		{
			tempBot.gameObject.tag = "Player";
		}
	}


	public IEnumerator WaveAnim()
	{
		// After 4.5 s an explosion plays at the summon tile, scaled 5×, and is removed 1 s later.
		yield return new WaitForSeconds(4.5f);
		GameObject wave = Object.Instantiate(GameManager.instance.gameObject.GetComponent<SkillsManager>().seysmo_Explosion, tileForSummon.transform.position, GameManager.instance.gameObject.GetComponent<SkillsManager>().seysmo_Explosion.transform.rotation) as GameObject;
		wave.transform.localScale = new Vector3(5,5,5);
		GameObject.Destroy(wave, 1f);
	}
}
public class Tech_T1_3_Buff : BuffSkill
{
	GameObject buff_effect;
	GameObject _player;
	
	public float damageReduction;
	
	public Tech_T1_3_Buff(GameObject player)
	{
		_player = player;
		skillName = "Tech_T1_3_Buff";
				
		// 9999 keeps the buff effectively permanent until Tech_T1_3.Exit or
		// Tech_T1_3_toggle_off.Exit sets TimeOfEffect to TimePassed.
		TimeOfEffect = 9999;
		
		TimePassed = 0;
		
		Transform TargetPos = FindChild(player.transform, "Head");
			
		buff_effect  =  Object.Instantiate(GameManager.instance.GetComponent<SkillsManager>().damage_inhibitor, TargetPos.position,  Quaternion.identity) as GameObject;
		buff_effect.transform.parent = TargetPos;
		// Reduction is 10% of Absorbation captured at creation, e.g. 30 gives 3. Later changes to
		// Absorbation do not alter it.
		damageReduction = player.GetComponent<Player>().resultParams.Absorbation * 0.1f;	
		
		// The particle system is stopped before startSize is changed, then replayed at size 2.
		buff_effect.GetComponent<UnityEngine.ParticleSystem>().Stop();
		buff_effect.GetComponent<UnityEngine.ParticleSystem>().startSize = 2f;
		buff_effect.GetComponent<UnityEngine.ParticleSystem>().Play();
			
		
		CoroutineExecutor.instance.Execute(buffAnimation());
	}
	
	Transform FindChild(Transform _parent, string _name)
	{
		Transform[] ch = _parent.GetComponentsInChildren<Transform>();
		Transform result = null;
		for(int i = 0; i <ch.Length; i++)
		{
			if(ch[i].name == _name)
			{
				return ch[i];
			}
		}
		result = _parent.GetComponent<IngameObject>().HitPosition;
		if(result == null)
		{
			result = _parent;
		}
		return result;
	}
	
	public override void use (Player player)
	{
		player.resultParams.damageReduction += damageReduction;
	}
	
	public override void useEveryTurn(Player player)
	{
	}
	
	public IEnumerator buffAnimation()
	{
		while(TimePassed != TimeOfEffect)
		{
			// Spins the effect 1 degree per frame around the vertical axis while the buff is
			// active.
			buff_effect.transform.Rotate(Vector3.up, 1f);
			yield return new WaitForEndOfFrame();
		}
		
		Object.Destroy(buff_effect);
		yield break;
	}
}
/// <summary>
/// Drone skill that dismisses the drone; it costs no action points and accepts every listed tile
/// kind.
/// </summary>
public class Tech_T1_3_toggle_off : ActiveSkill
{
	FireArm fireArm;
	bool animationAttack;
	
	GameObject projectile;
	GameObject hit;
	GameObject projectileInstance;
	bool projectileAnimationEnd;
	
	float LerpCoef;
	
	GameObject targetGO;

	public Tech_T1_3_toggle_off(Player player) : base(player)
	{
		skillName = "Tech_T1_3_toggle_off";
		skillForTile.Add(TileHold.Enemy);
		skillForTile.Add (TileHold.Dialog);
		skillForTile.Add (TileHold.Player);
		skillForTile.Add (TileHold.Tile);
		skillForTile.Add (TileHold.None);
		actionPoints = 0;
	}
	
	public override void EarlyCompletion()
	{
	}
	
	public override void Enter(){
		base.Enter();
	}
	
	public override IEnumerator Update()
	{
		
		upd = base.Update();
		while (upd.MoveNext())
		{
			yield return upd.Current;
		}
		
		yield break;
	}
	public override void Exit()
	{
		
		// The buff lives on the drone's owner, found through its AI. A player without an AI owner
		// is treated as its own owner.
		Player owner = (player.thisAI != null && player.thisAI.owner != null) ? player.thisAI.owner.GetComponent<Player>() : player;
		var buff = owner.getBuffSkillByName("Tech_T1_3_Buff");
		
		if(buff != null)
		{
			buff.TimeOfEffect = buff.TimePassed;
			owner.buffs.Remove(buff);
		}
		
		
		// A zero-damage hit runs the drone's hit handling before its HP is forced to 0.
		AttackInfo _attack = new AttackInfo();
		_attack.enemy = player;
		_attack.evade = false; 
		_attack.fall = false;
		_attack.hitEnum = AttackInfo.HitEnum.One_Shot;
		_attack.weaponClass = Weapons.WeaponClasses.FireArm;
		_attack.damage = 0; 


		player.HitDamage(_attack);
		
		player.resultParams.HP = 0;
		
	}
}

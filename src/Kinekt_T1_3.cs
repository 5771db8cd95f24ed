/*
 * Carries out a short-range strike that disables an enemy. Enter resolves the target and turns the
 * caster toward it, and Update only forwards the base update. Exit attaches both debuff types to
 * the target, deals weapon damage scaled down by weaponDamageCoef and heals the caster by that
 * amount, capped at MaxHP. It then sets the cooldown.
 */
using UnityEngine;
using System.Collections;

//Disable attack
public class Kinekt_T1_3 : ActiveSkill 
{
	public const string KEY_ACTION_POINTS = "MasterKinetic.Skill.T1.actionPoints";
	public const string KEY_COOLDOWN = "MasterKinetic.Skill.T1.cooldown";
	public const string KEY_WEAPON_DAMAGE_COEFT = "MasterKinetic.Skill.T1.weaponDamageCoef";//base 0.2
	/// <summary>
	/// The disable debuff reads disableDuration and ODreduction under these same strings, written
	/// out as literals in its own class.
	/// </summary>
	public const string KEY_DEBUFF_DURECTION = "MasterKinetic.Skill.T1.disableDuration";//base 1
	public const string KEY_RANGE  = "MasterKinetic.Skill.T1.skillRange";//base 0.5
	public const string KEY_OD_REDUCTION  = "MasterKinetic.Skill.T1.ODreduction";
	public const string KEY_AMPLIFY_DAMAGE_DURATION  = "MasterKinetic.Skill.T1.amplifyDamageDuration";//base 1
	public const string KEY_AMPLIFY_DAMAGE_COEF  = "MasterKinetic.Skill.T1.amplifyDamageCoef";
	public const string KEY_DEBUFF_SPREAD_DISTANCE   = "MasterKinekt.Skill.T1.debuffSpreadDistance";

	private GameObject targetGO;
    private float weaponDamageCoef;

	public Kinekt_T1_3(Player player) : base(player)
	{
		skillName = "Kinekt_T1_3";
		skillForTile.Add(TileHold.Enemy);
		descriptionLocalizationKey = "skill.MasterKinetic.T1";
	}

	public override void Init() {
		actionPoints = BalanceManager.Instance.GetI(KEY_ACTION_POINTS, 6);
		cooldown = BalanceManager.Instance.GetI(KEY_COOLDOWN, 3);
		// Vision 10 × 0.5 gives a range of 5 tiles.
		SkillRange = (int)(player.resultParams.visionRange * BalanceManager.Instance.GetF(KEY_RANGE, 0.5f));
		weaponDamageCoef = BalanceManager.Instance.GetF(KEY_WEAPON_DAMAGE_COEFT, 0.2f);
	}

	public override void EarlyCompletion()
	{
	}

	public override void Enter()
	{
		base.Enter();
		// Stored for Exit, which applies the debuffs and the damage to this object.
		targetGO = MapManager.instance.TileToIngameObject(_targetTile).gameObject;
		if (player.playerInventory.currentWeapon == null)
		{
			turn = new Turninng(player, _targetTile.transform.position);
		}
		else
		{
			turn = new Turninng(player, _targetTile.transform.position, player.playerInventory.currentWeapon.AnimationSubMachine, false);
		}
		CoroutineExecutor.instance.Execute(turn.perform());
	}

	public override IEnumerator Update()
	{
		// Adds no animation of its own; it only replays the base update's yields.
		upd = base.Update();
		while(upd.MoveNext())
		{
			yield return upd.Current;
		}
	}
	
	
	public override void Exit()
	{

		// A debuff whose constructor finds one of the same name already on the target refreshes
		// that one and removes itself on first use.
		targetGO.GetComponent<IngameObject>().debuffs.Add(new Kinekt_T1_3_Debuff(targetGO));
        targetGO.GetComponent<IngameObject>().debuffs.Add(new Kinekt_T1_3_MeleeDebuff(targetGO));

        AttackInfo attack = new AttackInfo();
		attack.hitEnum = AttackInfo.HitEnum.One_Shot;
		player.playerInventory.interf.ResultDamage(ref attack, player, targetGO.GetComponent<IngameObject>());
		bool isCrit = false;
		if (rand <= player.playerInventory.interf.weaponCritChanceModifier)
		{
			isCrit = true;
		}
		attack.crit = isCrit;
		attack.critDamage = player.playerInventory.interf.weaponCritPower;
		// With default balance, a 40-damage hit becomes 40 × 0.2 = 8.
		attack.damage = (int)(attack.damage * weaponDamageCoef);
		attack.enemy = player;
		DamageTarget(targetGO.GetComponent<IngameObject>(), attack);
        //heal caster
        player.resultParams.HP += attack.damage;
        // The heal uses attack.damage as set above. With HP 95, MaxHP 100 and a heal of 8, HP
        // reaches 103 and is clamped to 100.
        if (player.resultParams.HP >= player.resultParams.MaxHP)
        {
            player.resultParams.HP = player.resultParams.MaxHP;
        }
        // Starts the cooldown on the caster's own slot for this skill.
        player.playerSkills[player.getSkillSlot(this)].cooldown = cooldown;
	}
}

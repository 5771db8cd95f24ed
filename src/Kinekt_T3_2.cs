/*
 * Implements an active skill that fires a sphere from the caster toward a target tile and leaves a
 * singularity object there, along with the debuff that object puts on enemies. Init reads costs
 * and range from BalanceManager, and Enter turns the caster toward the tile. Update runs the base
 * update, then waits until the projectile coroutine raises projectileAnimationEnd. Exit spawns the
 * singularity and starts the cooldown. The Kinekt_T3_2_object component on that object creates
 * Kinekt_T3_2_Debuff instances, and each one deals one scaled weapon hit in its constructor and
 * shows an effect until it ends.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

public class Kinekt_T3_2 : ActiveSkill
{
   
    /// <summary>
    /// Balance keys read through BalanceManager; the spawned object reads KEY_DURATION and
    /// KEY_DAMAGE_RADIUS, and the debuff reads KEY_WEAPON_DAMAGE_COEFT from here.
    /// </summary>
    public const string KEY_ACTION_POINTS = "CombatKinetic.Skill.T3.actionPoints";
    public const string KEY_COOLDOWN = "CombatKinetic.Skill.T3.cooldown";
    public const string KEY_WEAPON_DAMAGE_COEFT = "CombatKinetic.Skill.T3.weaponDamageCoef";
    public const string KEY_DURATION = "CombatKinetic.Skill.T3.duration";
    public const string KEY_SKILL_RANGE = "CombatKinetic.Skill.T3.radius";
    public const string KEY_DAMAGE_RADIUS = "CombatKinetic.Skill.T3.damageRadius";

    private FireArm fireArm;
    private bool animationAttack = false;
    private GameObject projectile;
    private GameObject hit;
    private Lighting lighting;
    private GameObject projectileInstance;

    private bool projectileAnimationEnd;
    private GameObject targetGO;
    /// <summary>
    /// Fraction of the flight covered per second: at 2 the sphere needs about 0.5 s to reach the
    /// tile.
    /// </summary>
    private float projSpeed = 2f;
    
    /// <summary>
    /// Targets an enemy or a plain tile and is enabled in PvP.
    /// </summary>
    public Kinekt_T3_2(Player player) : base(player)
    {
        skillName = "Kinekt_T3_2";
        skillForTile.Add(TileHold.Enemy);
        skillForTile.Add(TileHold.Tile);
        descriptionLocalizationKey = "skill.CombatKinetic.T3";
        activeInPVP = true;
    }

    public override void Init()
    {
        actionPoints = BalanceManager.Instance.GetI(KEY_ACTION_POINTS, 10);
        cooldown = BalanceManager.Instance.GetI(KEY_COOLDOWN, 10);
        // Range is the caster's vision range times the balance factor, truncated: vision 9 with
        // the default 0.5 gives 4.
        SkillRange = (int)(player.resultParams.visionRange * BalanceManager.Instance.GetF(KEY_SKILL_RANGE, 0.5f));
    }

    public override void EarlyCompletion()
    {
    }
    public override void CameraStart()
    {
        if (player == null || _targetTile == null) return;
        player.cameraShowMe = false;
        // Clears cameraShowMe while the attack camera runs; the completion callback sets it back
        // to true.
        var model = new CameraAttackModel(new Vector3[] { player.transform.position }, new Vector3[] { _targetTile.transform.position }, () => { player.cameraShowMe = true; });
        MainContextView.DispatchStrangeEvent(EventGlobal.E_CameraAttack, model);
    }
    public override void Enter()
    {
        base.Enter();
        // Returns after base.Enter without creating a turn when the caster or tile is missing.
        if (player == null || _targetTile == null) return;
        // Without a weapon the plain Turninng is used; with one, the weapon's AnimationSubMachine
        // is passed in.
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
        upd = base.Update();
        while (upd.MoveNext())
            yield return upd.Current;
        // Reset before the coroutine starts so the loop below waits for this flight, not a flag
        // left over from an earlier use.
        projectileAnimationEnd = false;

        CoroutineExecutor.instance.Execute(projectileAnimation());
      
        while (!projectileAnimationEnd)
            yield return new WaitForEndOfFrame();
    }

    IEnumerator projectileAnimation()
    {
        // Short delay before the sphere appears.
        yield return new WaitForSeconds(0.2f);
        // Sets the flag before bailing out so the wait loop in Update still ends.
        if (player == null) { projectileAnimationEnd = true; yield break; }
        
        GameObject anim = Instantiate(GameManager.instance.GetComponent<SkillsManager>().Weappon_Sphere_Effect, player.HitPosition.position, Quaternion.identity) as GameObject;
       
        float lerpCoef = 0f;
        while (player != null && lerpCoef < 1f)
        {
            // The start point is read from HitPosition every frame, so the sphere follows the
            // caster while it flies.
            anim.transform.position = Vector3.Lerp(player.HitPosition.position, _targetTile.transform.position, lerpCoef);

            // With projSpeed 2 at 60 frames per second each frame adds about 0.033, so the loop
            // runs about 30 frames and the sphere stops just short of lerpCoef 1.
            lerpCoef += Time.deltaTime * projSpeed;
            yield return new WaitForEndOfFrame();
        }

        // Raised whether the loop ended by reaching the tile or because the caster became null.
        projectileAnimationEnd = true;
        if (anim != null)
            Destroy(anim);
    }

    public override void Exit()
    {
        if (_targetTile != null && player != null)
        {
            // The singularity sits 0.3 above the tile; its Kinekt_T3_2_object stores the caster as
            // skillOwner and picks targets by the caster's enemyTag.
            GameObject go = Instantiate(GameManager.instance.GetComponent<SkillsManager>().ExoSingularity, _targetTile.transform.position +new Vector3(0f,0.3f,0f), Quaternion.identity) as GameObject;
            SFXManager.PlaySFX("ActiveSkill_" + skillName, go.transform);
            go.GetComponent<Kinekt_T3_2_object>().skillOwner = player;
            go.GetComponent<Kinekt_T3_2_object>().targetTag = player.enemyTag;
            // The cooldown is written into the caster's skill slot only when the singularity was
            // spawned.
            player.playerSkills[player.getSkillSlot(this)].cooldown = cooldown;
        }

        if (projectileInstance != null)
            Destroy(projectileInstance);


    }
}

/// <summary>
/// Debuff whose constructor does all the work by dealing one hit and starting the effect coroutine;
/// use and useEveryTurn do nothing.
/// </summary>
public class Kinekt_T3_2_Debuff : DebuffSkill
{
    private GameObject buff_effect;
    private GameObject _target;
    private Player _player;
    private float weaponDamageCoef; 

    public Kinekt_T3_2_Debuff(GameObject target, Player player)
    {
        // With a missing target or player the object is left without a name, damage or effect.
        if (target == null || player == null) return;

        skillName = "Kinekt_T3_2_Debuff";
        _target = target;
        _player = player;
        // buffAnimation keeps the effect until TimePassed equals TimeOfEffect.
        TimeOfEffect = 1;
        TimePassed = 0;
        DebuffSkill existing_buff = target.GetComponent<IngameObject>().getDebuffSkillByName(this.skillName);
        weaponDamageCoef = BalanceManager.Instance.GetF(Kinekt_T3_2.KEY_WEAPON_DAMAGE_COEFT, 0.7f);

        if (player == null) return;


        // The effect is attached under the caster (player), at its "Root" child or at FindChild's
        // fallback.
        Transform Go_anchor = FindChild(player.transform, "Root");
        buff_effect = Instantiate(GameManager.instance.GetComponent<SkillsManager>().ExoSingularityEffect, Go_anchor.position, Quaternion.identity) as GameObject;
        buff_effect.transform.parent = Go_anchor;
        
       
        Log.Write("player HP in Kinekt_T3_2_debuf__1 "+ _target.GetComponent<Player>().resultParams.HP.ToString(), "size=20");
        AttackInfo attack = new AttackInfo(); 
        // ResultDamage fills attack with the caster's weapon damage against this target, then the
        // coefficient scales it: 40 with the default 0.7 becomes 28 after int truncation.
        player.playerInventory.interf.ResultDamage(ref attack, player,target.GetComponent<IngameObject>());
        attack.damage = (int)(attack.damage * weaponDamageCoef);
        Log.Write("player HP in Kinekt_T3_2_debuf__2 " + _target.GetComponent<Player>().resultParams.HP.ToString(), "size=20");
        // Damage lands at construction time, so each new debuff is exactly one hit.
        _target.GetComponent<IngameObject>().HitDamage(attack);
        Log.Write("player HP in Kinekt_T3_2_debuf__3 " + _target.GetComponent<Player>().resultParams.HP.ToString(), "size=20");
        CoroutineExecutor.instance.Execute(buffAnimation());

    }
    /// <summary>
    /// Returns the first transform named _name among _parent and all its descendants, else the
    /// IngameObject's HitPosition, else _parent itself.
    /// </summary>
    private Transform FindChild(Transform _parent, string _name)
    {
        Transform[] array = _parent.GetComponentsInChildren<Transform>();
        Transform result = null;
        for (int i = 0; i < array.Length; i++)
        {
            if (array[i].name == _name)
            {
                return array[i];
            }
        }
        result = _parent.GetComponent<IngameObject>().HitPosition;
        if (result == null)
        {
            result = _parent;
        }
        return result;
    }

    public override void useEveryTurn(Player target)
    {
    }

    public override void use(Player player)
    {
    }

    public IEnumerator buffAnimation()
    {

        // The effect stays while the time is unfinished and the target is present and alive.
        while ( (TimePassed != TimeOfEffect) && (_target != null) && !(_target.GetComponent<Player>()!=null && _target.GetComponent<Player>().resultParams.HP <= 0))
        {
            yield return new WaitForEndOfFrame();
        }
        // Removes the effect once any exit condition holds.
        if (buff_effect!=null)
            Destroy(buff_effect);
    }
}

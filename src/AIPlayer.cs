/*
 * Manages a bot's targets. On start, a coroutine waits until the owning Player has a room. It then
 * repeatedly scans objects carrying the enemy tag while the state is not Neutral, adds the ones it
 * detects to a shared target list, and passes them to AI teammates with the same tag in that room.
 * GetBestTarget picks the lowest-HP target in sight and attack range, or otherwise the nearest
 * one. DefaultStats fills the Player's base parameters from BalanceManager keys scoped by scene
 * and object name. RecalcFreeActionPoints reserves points for the cheapest available attack.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;


public class AIPlayer: MonoBehaviour
{
	public int raiting;
	public Sprite avatar;
	public GameObject owner;
	/// <summary>
	/// When true, aiDebug writes to the log and SetVisibility returns without touching any
	/// renderer.
	/// </summary>
	public bool debug =true;

	public string summon_name = string.Empty;

	public enum States
	{
		Neutral,
		MovingToEnemy,
		AttackingEnemy
	}

	/// <summary>
	/// These three perception values are passed to thisPlayer.CanSeeTarget during the target
	/// search; CanAttackTarget and GetBestTarget use their own defaults instead.
	/// </summary>
	public float hearRange;
	public float lookingRange;
	public float lookingAngle;

	/// <summary>
	/// Written by RecalcFreeActionPoints and clamped there so it is never below zero.
	/// </summary>
	public int freeActionPoints;
	/// <summary>
	/// While this is Neutral, the search coroutine keeps the target list empty and does no
	/// scanning.
	/// </summary>
	public States currState;

	public Player thisPlayer;
	public IngameObject target;

	/// <summary>
	/// DefaultStats replaces this with a random value between the configured minimum and maximum.
	/// </summary>
	public float criticalAttackChance = 0.5f;

	public void aiDebug(string text)
	{
		if (debug)
			Log.Write(text);
	}
	
	// checks if LoS and range to target allow to attack him
	public bool CanAttackTarget(IngameObject target, float hearRange = 0f, float lookingAngle = 180f, float lookingRange = 0f)
	{
		// Squared distances are compared so no square root is needed; with attackRange 5 a target
		// passes at a squared distance up to 25.
		if (thisPlayer.CanSeeTarget(target, hearRange, lookingAngle, lookingRange)
		    && Vector3.SqrMagnitude(transform.position - target.transform.position) <= thisPlayer.resultParams.attackRange * thisPlayer.resultParams.attackRange)
			return true;
		else
			return false;
	}

    #region TARGETS MANAGMENT

    /// <summary>
    /// Created in Awake. It holds each object at most once because AddTarget checks Contains first.
    /// </summary>
    public List<IngameObject> targets { get; protected set; }

    public void AddTarget(Player target)
    {

		// A bot with zero or negative HP collects no targets.
		if( thisPlayer.resultParams.HP <=0 ) // dead
			return;

		// A turret accepts a target only while it is not disabled and passes the turret's own
		// CanAttackTarget check; other AI types accept any target here.
		if( this as AIPlayer_Enemy_turret != null )
		{
			// for turrets we need to add target only in LoS
			if( ( this as AIPlayer_Enemy_turret ).disabled || !( this as AIPlayer_Enemy_turret ).CanAttackTarget( target ) )
				return;
		}	
			

        if (!targets.Contains(target))
            targets.Add(target);

		// Only the first target added becomes current; later additions do not replace it.
		if( this.target == null )
			this.target = target;
    }

    public void RemoveTarget(Player player)
    {
        targets.Remove(player);
		// Clearing the current target when it is removed keeps the bot from aiming at a player
		// that is no longer in the list.
		if( target == player )
			target = null;
	}

    #endregion


    protected virtual void Awake()
    {
        // The Player component must sit on the same GameObject. Overrides must call this base so
        // that targets exists before AddTarget or the coroutine runs.
        thisPlayer = GetComponent<Player>();
        targets = new List<IngameObject>();
    }

    protected virtual void Start()
    {
        // The search loop runs for the object's lifetime and is stopped in OnDestroy.
        StartCoroutine(SearchForTargets());
    }

    protected virtual void Update()
    {
        // Releasing T logs every bot's current target list, for inspection while playing.
        if (Input.GetKeyUp(KeyCode.T))
        {
            Log.Write("Bot " + gameObject.name + " targets are: ");
            foreach (IngameObject listedTarget in targets)
            {
                Log.Write(" - " + listedTarget.name);
            }
        }
    }
        

    public virtual void TurnStart()
    {        
        MenuView.instance.ShowUserBar();
        MenuView.instance.ShowHelperBar();
    }

    public virtual void TurnUpdate()
    {     
        // Set on every turn update, so the control blocker treats input as belonging to the
        // enemy's turn.
        ControlBlocker.instance.enemyTurn = true;
    }
        

    public virtual void DefaultStats()
    {
        // Each stat is looked up as "<scene>.<object name>.<stat>", then
        // "Default.Character.<stat>", then the literal default. For example, scene Level1 and
        // object Bot read "Level1.Bot.MaxHP" first.
        string room_name = SceneManager.GetActiveScene().name;
		
		// This value is replaced further down by the random roll, so the final actionPointsMax
		// comes from the _minRange/_maxRange keys.
		thisPlayer.baseParams.actionPointsMax = BalanceManager.Instance.GetIntValue(room_name + "." + gameObject.name + ".actionPointsMax", "Default.Character.actionPointsMax", 10);
		thisPlayer.baseParams.armorODmodifier = BalanceManager.Instance.GetFloatValue(room_name + "." + gameObject.name + ".armorODmodifier", "Default.Character.armorODmodifier", 0);
		
		thisPlayer.baseParams.MaxHP = BalanceManager.Instance.GetIntValue(room_name + "." + gameObject.name + ".MaxHP", "Default.Character.MaxHP", 100);
		thisPlayer.baseParams.HP = BalanceManager.Instance.GetIntValue(room_name + "." + gameObject.name + ".HP", "Default.Character.HP", 100);

        thisPlayer.baseParams.shieldMaxHP = BalanceManager.Instance.GetIntValue(room_name + "." + gameObject.name + ".shieldMaxHP", "Default.Character.shieldMaxHP", 0);
        thisPlayer.baseParams.shieldHP = BalanceManager.Instance.GetIntValue(room_name + "." + gameObject.name + ".shieldHP", "Default.Character.shieldHP",0);
		thisPlayer.baseParams.attackRange = BalanceManager.Instance.GetIntValue(room_name + "." + gameObject.name + ".attackRange", "Default.Character.attackRange",0);

		thisPlayer.baseParams.attackChanceModifier = BalanceManager.Instance.GetFloatValue(room_name + "." + gameObject.name + ".attackChanceModifier", "Default.Character.attackChanceModifier", 1.0f);

		thisPlayer.baseParams.visionRange = BalanceManager.Instance.GetFloatValue(room_name + "." + gameObject.name + ".visionRange", "Default.Character.visionRange", 15.0f);
		thisPlayer.baseParams.evasionValue = BalanceManager.Instance.GetFloatValue(room_name + "." + gameObject.name + ".evasionValue", "Default.Character.evasionValue", 0.0f);
		thisPlayer.baseParams.evasion = BalanceManager.Instance.GetFloatValue(room_name + "." + gameObject.name + ".evasion", "Default.Character.evasion", 0.0f);

		thisPlayer.baseParams.critChance = BalanceManager.Instance.GetFloatValue(room_name + "." + gameObject.name + ".critChance", "Default.Character.critChance", 0.0f);
		thisPlayer.baseParams.critDamage = BalanceManager.Instance.GetFloatValue(room_name + "." + gameObject.name + ".critDamage", "Default.Character.critDamage", 1.5f);
		thisPlayer.baseParams.critReduction = BalanceManager.Instance.GetFloatValue(room_name + "." + gameObject.name + ".critReduction", "Default.Character.critReduction", 0.0f);

		thisPlayer.baseParams.armor = BalanceManager.Instance.GetFloatValue(room_name + "." + gameObject.name + ".armor", "Default.Character.armor", 0.0f);
		thisPlayer.baseParams.damageReduction= BalanceManager.Instance.GetFloatValue(room_name + "." + gameObject.name + ".damageReduction", "Default.Character.damageReduction", 0.0f);

		thisPlayer.baseParams.damageMultiplier = BalanceManager.Instance.GetFloatValue(room_name + "." + gameObject.name + ".damageMultiplier", "Default.Character.damageMultiplier", 1.0f);
		thisPlayer.baseParams.damageAdd = BalanceManager.Instance.GetFloatValue(room_name + "." + gameObject.name + ".damageAdd", "Default.Character.damageAdd", 0.0f);

		thisPlayer.baseParams.armorPenetration =BalanceManager.Instance.GetFloatValue(room_name + "." + gameObject.name + ".armorPenetration", "Default.Character.armorPenetration", 0.0f);
		thisPlayer.baseParams.armorPenetrationFlat = BalanceManager.Instance.GetFloatValue(room_name + "." + gameObject.name + ".armorPenetrationFlat", "Default.Character.armorPenetrationFlat", 0.0f);

		thisPlayer.baseParams.reflection = BalanceManager.Instance.GetFloatValue(room_name + "." + gameObject.name + ".reflection", "Default.Character.reflection", 0.0f);
        thisPlayer.baseParams.Absorbation = BalanceManager.Instance.GetFloatValue(room_name + "." + gameObject.name + ".Absorbation", "Default.Character.Absorbation", 0.0f);

        thisPlayer.baseParams.Concentration = BalanceManager.Instance.GetFloatValue(room_name + "." + gameObject.name + ".Concentration", "Default.Character.Concentration", 0.0f);
        thisPlayer.baseParams.Possesion = BalanceManager.Instance.GetFloatValue(room_name + "." + gameObject.name + ".Possesion", "Default.Character.Possesion", 0.0f);

		thisPlayer.baseParams.HP_regen = BalanceManager.Instance.GetFloatValue(room_name + "." + gameObject.name + ".HP_regen", "Default.Character.HP_regen", 1.0f);
		thisPlayer.baseParams.Shield_regen = BalanceManager.Instance.GetFloatValue(room_name + "." + gameObject.name + ".Shield_regen", "Default.Character.Shield_regen", 1.0f);

		thisPlayer.baseParams.synt_damage_modifier = BalanceManager.Instance.GetFloatValue(room_name + "." + gameObject.name + ".synt_damage_modifier", "Default.Character.synt_damage_modifier", 1.0f);
		thisPlayer.baseParams.organic_damage_modifier = BalanceManager.Instance.GetFloatValue(room_name + "." + gameObject.name + ".organic_damage_modifier", "Default.Character.organic_damage_modifier", 1.0f);

		thisPlayer.baseParams.melee_damage_modifier = BalanceManager.Instance.GetFloatValue(room_name + "." + gameObject.name + ".melee_damage_modifier", "Default.Character.melee_damage_modifier", 1.0f);
		thisPlayer.baseParams.granade_damage_modifier = BalanceManager.Instance.GetFloatValue(room_name + "." + gameObject.name + ".granade_damage_modifier", "Default.Character.granade_damage_modifier", 1.0f);

		thisPlayer.baseParams.physical_damage_modifier = BalanceManager.Instance.GetFloatValue(room_name + "." + gameObject.name + ".physical_damage_modifier", "Default.Character.physical_damage_modifier", 1.0f);
		thisPlayer.baseParams.energy_damage_modifier = BalanceManager.Instance.GetFloatValue(room_name + "." + gameObject.name + ".energy_damage_modifier", "Default.Character.energy_damage_modifier", 1.0f);

		// Movement range is fixed at 8 and is not read from balance data; only its modifier is
		// configurable.
		thisPlayer.baseParams.MovementRange		= 8;
		thisPlayer.baseParams.moveSpeed = BalanceManager.Instance.GetFloatValue(room_name + "." + gameObject.name + ".moveSpeed", "Default.Character.moveSpeed", 6.2f);
		thisPlayer.baseParams.rotateSpeed = BalanceManager.Instance.GetFloatValue(room_name + "." + gameObject.name + ".rotateSpeed", "Default.Character.rotateSpeed", 9.5f);
		thisPlayer.baseParams.MovementRangeModifier = BalanceManager.Instance.GetFloatValue(room_name + "." + gameObject.name + ".MovementRangeModifier", "Default.Character.MovementRangeModifier", 1.0f);


		// The integer overload of Random.Range excludes the maximum, so the defaults 8 and 12
		// yield 8 to 11.
		thisPlayer.baseParams.actionPointsMax = UnityEngine.Random.Range( 
            BalanceManager.Instance.GetIntValue(room_name + "." + gameObject.name + ".actionPointsMax_minRange", "Default.Character.actionPointsMax_minRange", 8),
            BalanceManager.Instance.GetIntValue(room_name + "." + gameObject.name + ".actionPointsMax_maxRange", "Default.Character.actionPointsMax_maxRange", 12)
		);

		// The float overload includes both ends, so the defaults give a chance from 0.25 to 0.5.
		criticalAttackChance = UnityEngine.Random.Range( 
			BalanceManager.Instance.GetFloatValue(room_name + "." + gameObject.name + ".criticalAttackChance_minRange", "Default.Character.criticalAttackChance_minRange", (float)0.25f),
			BalanceManager.Instance.GetFloatValue(room_name + "." + gameObject.name + ".criticalAttackChance_maxRange", "Default.Character.criticalAttackChance_maxRange",(float)0.5f)
		);
        

		// Action points start at the freshly rolled maximum.
		thisPlayer.actionPoints =  thisPlayer.baseParams.actionPointsMax;
		
        // HP and shield start full, so the HP and shieldHP values read above do not survive this
        // method.
        thisPlayer.baseParams.HP = thisPlayer.baseParams.MaxHP;
        thisPlayer.baseParams.shieldHP = thisPlayer.baseParams.shieldMaxHP;
    }

    /// <summary>
    /// Toggles every skinned mesh, mesh renderer, canvas, light and projector under this object,
    /// inactive children included, and records the requested state in _visible. Nothing changes in
    /// debug mode.
    /// </summary>
    public void SetVisibility(bool visible)
    {
        if (debug) return;
        foreach (SkinnedMeshRenderer smr in GetComponentsInChildren<SkinnedMeshRenderer>(true))
        {
            if (smr) smr.enabled = visible;
        }
        foreach (MeshRenderer mr in GetComponentsInChildren<MeshRenderer>(true))
        {
            if (mr) mr.enabled = visible;
        }
        foreach (Canvas cv in GetComponentsInChildren<Canvas>(true))
        {
            if (cv) cv.enabled = visible;
        }
        foreach (Light l in GetComponentsInChildren<Light>(true))
        {
            if (l) l.enabled = visible;
        }
        foreach (Projector p in GetComponentsInChildren<Projector>(true))
        {
            if (p) p.enabled = visible;
        }

		_visible = visible;
    }

    /// <summary>
    /// Example: with 10 action points, a weapon costing 4 and a ready offensive skill costing 3,
    /// the cheapest attack is 3, giving 7. With 2 points the result would be -1, which is clamped
    /// to 0. If no weapon is equipped, the method logs an error and leaves freeActionPoints
    /// unchanged.
    /// </summary>
    protected void RecalcFreeActionPoints() // получаем сколько ходов остаётся после выстрела + оставляем минимум на следующую атаку
    {
        List<float> attackCosts = new List<float>();
		if( thisPlayer == null || thisPlayer.playerInventory == null || thisPlayer.playerInventory.currentWeapon == null )
		{
			Log.Error("thisPlayer.playerInventory.currentWeapon == NULL");
			return;
		}
        int weaponAP = thisPlayer.playerInventory.currentWeapon.ActionPoints;
        attackCosts.Add((float)weaponAP);
        #region min Slots
        // Only the first three skill slots count, and only Offensive or AOEOffensive skills whose
        // cooldown is exactly zero.
        for (int i = 0; i < 3; i++)
        {			
			if (thisPlayer.playerSkills != null && thisPlayer.playerSkills[i].skill != null && thisPlayer.playerSkills[i].cooldown == 0 && (thisPlayer.playerSkills[i].skill.skillType == Skill.SkillType.Offensive || thisPlayer.playerSkills[i].skill.skillType == Skill.SkillType.AOEOffensive))
                attackCosts.Add((float)thisPlayer.playerSkills[i].skill.actionPoints);
        }
        #endregion
        freeActionPoints = thisPlayer.actionPoints - (int)Mathf.Min(attackCosts.ToArray());
        if (freeActionPoints < 0)
            freeActionPoints = 0;
    }
        
	private bool _visible = true;

    private void OnDestroy()
    {
		StopAllCoroutines();
    }

    protected virtual IEnumerator SearchForTargets()
    {
		// Polls every 0.2 seconds until the player has been placed in a room.
		while( thisPlayer.room == null ) // wait player 
		{
			yield return new WaitForSeconds( 0.2f );
		}

        while (true)
        {
            // Clearing on every Neutral tick means that leaving Neutral always starts the search
            // from an empty list.
            while (currState == States.Neutral)
            {
                target = null;
                targets.Clear();
                yield return new WaitForSeconds(0.2f);
            }

			// Destroyed Unity objects compare equal to null, so this drops targets destroyed since
			// the last pass.
			targets.RemoveAll( o => o == null );

            // The tagged objects are captured once per pass. The loop waits 0.05 seconds per
            // candidate, so a pass over n enemies takes at least n × 0.05 seconds. Entries can be
            // destroyed meanwhile, which is why each one is checked against null.
            List<GameObject> enemiesList = new List<GameObject>(GameObject.FindGameObjectsWithTag(thisPlayer.enemyTag));
			foreach (var playerGO in enemiesList)
            {
                if (playerGO != null && playerGO.GetComponent<Player>() != null
					&& playerGO.GetComponent<Player>().room != null  && playerGO != this.gameObject) // check visible targets
                {
                    IngameObject playerIngameObject = playerGO.GetComponent<IngameObject>();
                    // An enemy is detected if this bot stands inside the enemy's room and the
                    // enemy is not invisible, or if CanSeeTarget succeeds with this bot's own
                    // perception values.
                    if ((GameRoom.IsPointInRoom(playerGO.GetComponent<Player>().room, transform.position) 
						  && !playerGO.GetComponent<Player>().invisibility)
                        || thisPlayer.CanSeeTarget(playerIngameObject, hearRange, lookingAngle, lookingRange))
                    {
                        AddTarget(playerIngameObject as Player);
						if( thisPlayer.room != null )
						{
			                // Each AI teammate with the same tag receives the target through its
			                // own AddTarget, which applies that teammate's dead and turret
			                // filters.
			                foreach (Player pl in thisPlayer.room.activePlayersInRoom)
			                {
				                if (pl != thisPlayer)
				                {
									if( pl.thisAI != null )
									{
										if( pl.tag == thisPlayer.tag )
										{
											pl.thisAI.AddTarget(playerIngameObject as Player); // teammate must See same target
										}
								    }
				                }
			                }
						}
                    }
                }
                yield return new WaitForSeconds(0.05f); 
            }
            yield return new WaitForSeconds(0.05f); 
			
			targets.RemoveAll( o => o == null );

			// check targets enemy state
			foreach( IngameObject target in targets.ToArray() )
			{
				if( target.tag != thisPlayer.enemyTag )
					RemoveTarget( target as Player );
			}

            yield return new WaitForSeconds(0.2f); 
        }
    }

	/// <summary>
	/// Gets the best target depending on their health if attackable; otherwise the nearest.
	/// </summary>
	/// <returns>Target target on min health, otherwise nearest</returns>
	public IngameObject GetBestTarget()
	{
		// With no targets the method returns null.
		if( targets.Count == 0 )
			return null;

		List<IngameObject> attackableTargets = new List<IngameObject>();
		foreach( IngameObject target in targets )
		{
			// A target is attackable when it is alive, visible to CanSeeTarget with default
			// arguments, and within attack range by squared distance.
			if( target.resultParams.HP > 0 && thisPlayer.CanSeeTarget( target ) 
				&& Vector3.SqrMagnitude(transform.position - target.transform.position) <= thisPlayer.resultParams.attackRange * thisPlayer.resultParams.attackRange)
				attackableTargets.Add( target );
		}

		// calc from attackable targets

		if( attackableTargets.Count > 0 )
		{
			List<IngameObject> attackableTargetsMinHealth = new List<IngameObject>();
			// The sentinel exceeds any expected HP, so the first attackable target always sets the
			// minimum.
			int minHealth = 99999999;
			foreach( IngameObject target in attackableTargets )
			{
				if( !CanAttackTarget( target ) )
					continue;

				// Ties are collected. For HP values 30, 20 and 20, the list ends with both 20-HP
				// targets and one is chosen at random below.
				if( target.resultParams.HP < minHealth )
				{
					minHealth = target.resultParams.HP;
					attackableTargetsMinHealth.Clear();
					attackableTargetsMinHealth.Add( target );
				}
				else if( target.resultParams.HP == minHealth )
				{
					attackableTargetsMinHealth.Add( target );
				}
			}

			if( attackableTargetsMinHealth.Count == 1 )
				return attackableTargetsMinHealth[0];

			return attackableTargetsMinHealth[UnityEngine.Random.Range( 0, attackableTargetsMinHealth.Count )];
		}
		else // no attackable targer - return nearest target
		{
			// The fallback considers every target, including dead or unseen ones. Comparing
			// squared distances picks the same nearest target as real distances would.
			IngameObject nearestTarget = null;
			float nearestTargetDistance = float.PositiveInfinity;
		    foreach( IngameObject target in targets )
			{
				float targetDistance = Vector3.SqrMagnitude(transform.position - target.transform.position);
				if( targetDistance < nearestTargetDistance )
				{
					nearestTargetDistance = targetDistance;
					nearestTarget = target;
				}
			}

			return nearestTarget;
		}
	}
}

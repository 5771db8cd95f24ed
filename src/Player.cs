/*
 * Defines the turn-based combatant that both the user and AI-driven units are built on. It derives
 * combat stats from base params, armor, skills and weapons, works out hit chances with
 * line-of-sight raycasts, and runs the per-turn cycle. In that cycle TurnStart resets and
 * recalculates the unit, TurnUpdate drains its ActionsManager queue until action points run out,
 * and an Idle action ends the turn. It also drives weapon and device take/holster animations,
 * where DeEquipWeapon and the onWeaponOut delegate chain into re-equipping. UI panels,
 * achievements and the HP screen effect learn about changes through strange events sent by
 * MainContextView.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using strange.extensions.dispatcher.eventdispatcher.api;

public class Player : IngameObject
{
	public HpScreenEffectView.HpScreenEffectData hpScreenData;

    /// <summary>
    /// Divisor applied to armor, absorbation and evasion values before they go into the
    /// diminishing-returns formulas in recalcStatsAndParams.
    /// </summary>
    public const float OffsetAttackAverageWeapon = 10;
    [HeaderAttribute("Player:")]
    public string prefabName;
    public CharacterBuildModel characterBuildModel { get; set; }
    public float StartMissionTime { get; set; }
    int _actionPoints;
    /// <summary>
    /// Every change is also added to one of two running totals: raising 3 to 5 adds 2 to
    /// actionPointsPlus, and lowering 5 to 3 adds 2 to actionPointsMinus. Setting the same value
    /// changes neither total.
    /// </summary>
    public int actionPoints {
        get {
            return _actionPoints;
        }
        set{
            if (value > _actionPoints)
                actionPointsPlus += value - _actionPoints;
            else
            if (value < _actionPoints)
                actionPointsMinus += _actionPoints - value;
            _actionPoints = value;
        }
    }
    public int actionPointsPlus;
    public int actionPointsMinus;
    public EmptyCallback lerpCallback;
    public Transform LookFromPosition;
    public Transform pivotThirdCamera;
    public Inventory playerInventory;
    public CharacterItemPosition itemsPosition;
    public ActionsManager actionsManager { get; private set; }
    public ClasesStateEnum playerClassName;
    public string _enemyTag = string.Empty;
    /// <summary>
    /// In networked bot mode the tag comes from the nearest other player in TurnManager's list. It
    /// is "Player" only if that player is tagged "Player"; with no other player it falls back to
    /// "Enemy". Otherwise it is simply the opposite of this unit's own tag.
    /// </summary>
    public string enemyTag{
        get{
            if(NetworkingDataCacheModel.instance!=null&&NetworkingDataCacheModel.instance.isNetworking&&NetworkingDataCacheModel.instance.isBot){
                float nearestDistance = float.PositiveInfinity;
                float tempDistance = 0f;
                Player nearestPlayer = null;
                // With one player or fewer, nearestPlayer stays null, so the result below is
                // "Enemy".
                if(TurnManager.instance.GetPlayersList().Count>1){
                    foreach(Player p in TurnManager.instance.GetPlayersList()){
                        if(p!=this){
                            tempDistance = Vector3.Distance(transform.position, p.transform.position);
                            if(tempDistance<nearestDistance){
                                nearestDistance = tempDistance;
                                nearestPlayer = p;
                            }
                        }
                    }
                }
                if(nearestPlayer!=null&&nearestPlayer.tag=="Player"){
                    _enemyTag = "Player";
                }else{
                    _enemyTag = "Enemy";
                }
                return _enemyTag;
            }else{
                if (tag == "Player") return "Enemy";
                else return "Player";
            }
        }
        // Writes are accepted and ignored; the value is always computed in the getter.
        private set{
        }
    }
    public Player.SecondaryStat secStat;
    public List<Player> summons;
    public Player owner;
    [SerializeField]
    private bool _isUnderControl;
    /// <summary>
    /// Acts only when the value actually changes. Taking control swaps the tag to enemyTag, which
    /// outside bot mode flips "Player" and "Enemy". Releasing control restores initialTag. Each
    /// switch tells the enemy panel to add or drop this unit.
    /// </summary>
    public bool isUnderControl
    {
        get { return _isUnderControl; }
        set
        {
            if (_isUnderControl != value)
            {
                if (value)
                {
                    // enemyTag is read before _isUnderControl is set, so it is computed from the
                    // tag the unit had before switching sides.
                    tag = enemyTag;
                    _isUnderControl = true;
                    MainContextView.DispatchStrangeEvent(EventGlobal.E_Ally_Enable_EnemyPanel, this);
                }
                else
                {
                    tag = initialTag;
                    _isUnderControl = false;
                    MainContextView.DispatchStrangeEvent(EventGlobal.E_Ally_Disable_EnemyPanel, this);
                }
            }
        }
    }
    [HideInInspector]
    public IngameObject lastAttackTarget;
    /// <summary>
    /// Cleared at the start of every recalcStatsAndParams, so it stays true only if a skill
    /// re-applied during that recalculation sets it again.
    /// </summary>
    public bool frozen;
    public bool MoveDisabled;
    public bool AttackDisabled;

    public GameRoom room;
    public int lvl;

    public Transform rightHand;
    public Transform leftHand;
    protected NavMeshAgent navMeshAgent;

    /// <summary>
    /// Captured once in Awake, before any control change, so isUnderControl can restore the
    /// original side.
    /// </summary>
    public string initialTag { get; private set; }

    public bool FirstAction { get; set; }

    public WeapponRay weapponRay { get; private set; }

    public bool hasCritChanceIncrease;
    public float critChanceValue;
    public bool hasCritPowerIncerase;
    public float critPowerValue;

    public bool Attack;
    public bool EndAttack;
    public bool cellUseDevice;
    public bool cellKick;
    public GrenadeState cellGrenade;
    public bool crouch;
    public AIPlayer thisAI;
    public AudioSource mainAudioSource;
    private OnWeaponOut onWeaponOut;
    private CharacterCustomization.InventoryCustomizationManager inventoryCustomizationManager;
    private CharacterCustomization.CharacterCustomizationManager characterCustomizationManager;
    public int NetworkingPlayerNumber = -1;
    public int NetworkingPlayer_id = -1;
    private float moveAnimationFactor = 1f;

    /// <summary>
    /// Chooses which single stat gets the Possesion-based bonus at the end of recalcStatsAndParams.
    /// </summary>
    public enum SecondaryStat
    {
        evasion,
        reflection,
        absorbation,
        critChance
    }

    /// <summary>
    /// Always checks from the unit's current tile by delegating to CanSeeTargetFromTile; hearRange
    /// takes no part in the result.
    /// </summary>
    public bool CanSeeTarget(IngameObject target, float hearRange = 0, float lookingAngle = 180, float lookingRange = 0)
    {
        return CanSeeTargetFromTile(this.onTile, target, lookingAngle, lookingRange);
    }

    /// <summary>
    /// Null and invisible targets are never visible. A lookingRange of 0 means "use visionRange".
    /// </summary>
    public bool CanSeeTargetFromTile(Tile fromTile, IngameObject target, float lookingAngle = 180, float lookingRange = 0)
    {
        if (target == null)
            return false;

        if (target.invisibility)
            return false;

        if (lookingRange == 0)
            lookingRange = resultParams.visionRange;

        // Moves the eye point to fromTile while keeping the same offset LookFromPosition has above
        // the current tile, so a tile can be tested before moving onto it.
        Vector3 positionFromTile = fromTile.transform.position + (LookFromPosition.position - onTile.transform.position);
        Vector3 LookFromTileToTarget = target.HitPosition.position - positionFromTile;
        bool canLook = true;

        if (lookingAngle < 179)
        {
            Vector3 clone = LookFromTileToTarget;
            float angle = Vector3.Angle(clone, LookFromTileToTarget); ;
            if (Mathf.Floor(Mathf.Abs(angle)) > lookingAngle) canLook = false;
        }

        // The range test measures from the tile centre to the target's root transform, while the
        // rays below aim at HitPosition and are capped at visionRange whatever lookingRange is.
        if (Vector3.Distance(target.transform.position, fromTile.transform.position) <= lookingRange && canLook)
        {
            // Two eye points 0.1 units to either side, perpendicular to the view line around the Y
            // axis. The target counts as seen if either ray's first hit is the target, so a thin
            // obstacle covering only one side does not block sight.
            var z1 = positionFromTile + ((Quaternion.Euler(0, 90, 0) * LookFromTileToTarget).normalized * 0.1f);
            var z2 = positionFromTile + ((Quaternion.Euler(0, -90, 0) * LookFromTileToTarget).normalized * 0.1f);
            Debug.DrawRay(z2, (target.HitPosition.position - z2).normalized * resultParams.visionRange, Color.red, 3f);
            Debug.DrawRay(z1, (target.HitPosition.position - z1).normalized * resultParams.visionRange, Color.blue, 3f);
            Ray vizirFrom1 = new Ray(z1, target.HitPosition.position - z1);
            Ray vizirFrom2 = new Ray(z2, target.HitPosition.position - z2);

            RaycastHit hit;
            if (Physics.Raycast(vizirFrom1, out hit, resultParams.visionRange) && hit.transform.GetComponent<IngameObject>() == target)
            {
                 return true;
            } 
            if (Physics.Raycast(vizirFrom2, out hit, resultParams.visionRange) && hit.transform.GetComponent<IngameObject>() == target)
            {
                 return true;
            } 
        }
        return false;
    }

    /// <summary>
    /// All-or-nothing variant: the chance is 1 if a weapon is held, the target is within
    /// attackRange and it is visible; otherwise it is 0. Distance, evasion, shields and cover are
    /// ignored.
    /// </summary>
    public float CalculateResultAttackChanceWinchester(IngameObject target)
    {
        if (playerInventory.currentWeapon == null)
            return 0f;
        // Compares squared distances to avoid a square root: with attackRange 8, any squared
        // distance above 64 is out of range.
        if (Vector3.SqrMagnitude(transform.position - ((IngameObject)target).transform.position) > resultParams.attackRange * resultParams.attackRange)
            return 0f;
        if (CanSeeTarget(target))
            return 1;
        return 0f;
    }

    /// <summary>
    /// Builds the hit chance in stages. It takes a distance curve floored at the balance minimum
    /// and scales it by target evasion. A shield, then cover or smoke, reduce it, and the
    /// attacker's modifier is applied. A buff can force a hit, and the result is clamped to 1. It
    /// returns 0 with no weapon, out of range or without sight.
    /// </summary>
    public float CalculateResultAttackChance(IngameObject target)
    {
        if (playerInventory.currentWeapon == null)
            return 0f;
        if (transform != null && target != null && target.transform != null && Vector3.SqrMagnitude(transform.position - ((IngameObject)target).transform.position) > resultParams.attackRange * resultParams.attackRange)
            return 0f;
        if (CanSeeTarget(target))
        {
            float minAttackChance = BalanceManager.Instance.GetF("Balance.MinAttackChance", 0.25f);
            float distance = Vector3.Distance(transform.position, ((IngameObject)target).transform.position);
            float resultChance = 0f;
            // Distance as a fraction of attackRange; the range check above keeps it between 0 and
            // 1.
            float distancePercent = distance / resultParams.attackRange;
            if (playerInventory.currentWeapon.GetComponent<FireArm>() != null && playerInventory.currentWeapon.GetComponent<FireArm>().weaponType == FireArm.ClassWeaponType.sniper)
            {//-((x-1)^2) + 1
                // Sniper curve rises with distance. At 0.5 of range it is 1-0.25=0.75; at 0.1 it
                // is 1-0.81=0.19, raised to the default minimum 0.25; at full range it is 1.
                float currentChance = -((1 - distancePercent) * (1 - distancePercent)) + 1;
                if (currentChance < minAttackChance)
                    currentChance = minAttackChance;
                resultChance = (1f - target.resultParams.evasion) * currentChance;
            }
            else
            {//-(x^2) + 1
                // Standard curve falls with distance. At 0.5 of range it is 1-0.25=0.75, and with
                // target evasion 0.2 the result is 0.8*0.75=0.6. At full range it is 0, raised to
                // the minimum.
                float currentChance = -(distancePercent * distancePercent) + 1;
                if (currentChance < minAttackChance)
                    currentChance = minAttackChance;
                resultChance = (1f - target.resultParams.evasion) * currentChance;
            }


            ShieldInfo currentShieldInfo = Shield.GetInfo(target.transform);
            if (currentShieldInfo.defense)
            {
                // A shield side counts only if the direction from target to attacker lies within
                // 44 degrees of that side's direction. Only the first matching side applies, so a
                // side with percent 0.5 halves the chance once.
                float attackSector = 44f;
                Vector3 attackVector = (transform.position - ((IngameObject)target).transform.position).normalized;
                for (int i = 0; i < currentShieldInfo.arrSide.Length; i++)
                    if (currentShieldInfo.arrSide[i].defenseSide
                        && Mathf.Abs(Vector3.Angle(attackVector, currentShieldInfo.arrSide[i].direction)) < Mathf.Abs(attackSector))
                    {
                        resultChance *= (1f - currentShieldInfo.arrSide[i].percent);
                        break;
                    }
            }
            // Cover and smoke penalties apply only to attackers not tagged "Player".
            if (tag!="Player")
            {
                bool IsCover = false;
                Vector3 LookFromTileEnemi = onTile.transform.position + (LookFromPosition.position - onTile.transform.position);
                Vector3 LookFromTileToTarget = target.HitPosition.position - LookFromTileEnemi;
                Ray vizirFrom1 = new Ray(LookFromPosition.position, target.HitPosition.position - LookFromPosition.position);
                RaycastHit hit;
                // A hit on layer 13, trigger colliders included, within visionRange counts as
                // cover and multiplies the chance by 0.6. Smoke is then skipped, so the two never
                // stack.
                if (Physics.Raycast(vizirFrom1, out hit, resultParams.visionRange, 1 << 13, QueryTriggerInteraction.Collide))
                {
                    resultChance *= 0.6f;
                    IsCover = true;
                }

                if (!IsCover)
                {
                    // Smoke applies when the attacker's own position is inside a smoke collider's
                    // bounds; one cloud is enough.
                    foreach (var item in GameObject.FindGameObjectsWithTag("Smoke"))
                    {
                        if (item.GetComponent<Collider>().bounds.Contains(transform.position))
                        {
                            resultChance *= 0.6f;
                            break;
                        }
                    }
                }
            }
            // Chances at or below 0.01 are left untouched, so the modifier and the buff below
            // cannot lift an effectively zero chance.
            if (resultChance > 0.01f)
                resultChance *= resultParams.attackChanceModifier;
            if (resultChance > 0.01f && getBuffSkillByName("Tech_T3_1_Buff") != null)  // Если есть бафф нулевой встроенной броня, и отличная от 0, то попадание 100%
                resultChance = 1;

            if (resultChance > 1f)
                return 1f;
            else
            {
                return resultChance;
            }
        }
        return 0f;
    }
    /// <summary>
    /// Same staged calculation as CalculateResultAttackChance, but distance, sight and shield
    /// direction are measured from fromTile. There is no separate range check, and the cover ray
    /// and smoke test still use the unit's current position.
    /// </summary>
    public float CalculateResultAttackChanceFromTile(IngameObject target, Tile fromTile)
    {
        if (playerInventory.currentWeapon == null)
            return 0f;
        if (CanSeeTargetFromTile(fromTile, target))
        {
            float distance = Vector3.Distance(fromTile.transform.position, ((IngameObject)target).transform.position);
            float resultChance = 0f;
            float distancePercent = distance / resultParams.attackRange;
            float minAttackChance = BalanceManager.Instance.GetF("Balance.MinAttackChance", 0.25f);
            if (playerInventory.currentWeapon.GetComponent<FireArm>() != null && playerInventory.currentWeapon.GetComponent<FireArm>().weaponType == FireArm.ClassWeaponType.sniper)
            {//-((x-1)^2) + 1
                float currentChance = -((1 - distancePercent) * (1 - distancePercent)) + 1;
                if (currentChance < minAttackChance)
                    currentChance = minAttackChance;
                resultChance = (1f - target.resultParams.evasion) * currentChance;
            }
            else
            {//-(x^2) + 1
                float currentChance = -(distancePercent * distancePercent) + 1;
                if (currentChance < minAttackChance)
                    currentChance = minAttackChance;
                resultChance = (1f - target.resultParams.evasion) * currentChance;
            }

            ShieldInfo currentShieldInfo = Shield.GetInfo(target.transform);
            if (currentShieldInfo.defense)
            {
                float attackSector = 44f;
                Vector3 attackVector = (fromTile.transform.position - ((IngameObject)target).transform.position).normalized;
                for (int i = 0; i < currentShieldInfo.arrSide.Length; i++)
                    if (currentShieldInfo.arrSide[i].defenseSide
                        && Mathf.Abs(Vector3.Angle(attackVector, currentShieldInfo.arrSide[i].direction)) < Mathf.Abs(attackSector))
                    {
                        resultChance *= (1f - currentShieldInfo.arrSide[i].percent);
                        break;
                    }
            }

            if (tag != "Player")
            {
                bool IsCover = false;
                Vector3 LookFromTileEnemi = fromTile.transform.position + (LookFromPosition.position - fromTile.transform.position);
                Vector3 LookFromTileToTarget = target.HitPosition.position - LookFromTileEnemi;
                Ray vizirFrom1 = new Ray(LookFromPosition.position, target.HitPosition.position - LookFromPosition.position);
                RaycastHit hit;
                if (Physics.Raycast(vizirFrom1, out hit, resultParams.visionRange, 1 << 13, QueryTriggerInteraction.Collide))
                {
                    resultChance *= 0.6f;
                    IsCover = true;
                }

                if (!IsCover)
                {
                    foreach (var item in GameObject.FindGameObjectsWithTag("Smoke"))
                    {
                        if (item.GetComponent<Collider>().bounds.Contains(transform.position))
                        {
                            resultChance *= 0.6f;
                            break;
                        }
                    }
                }
            }
            if (resultChance > 0.01f)
                resultChance *= resultParams.attackChanceModifier;
            if (resultChance > 0.01f && getBuffSkillByName("Tech_T3_1_Buff") != null)  // Если есть бафф нулевой встроенной броня, и отличная от 0, то попадание 100%
                resultChance = 1;

            if (resultChance > 1f)
                return 1f;
            else
                return resultChance;
        }
        return 0f;
    }

    /// <summary>
    /// Refills HP and shield to their maximums after the base reset, and lets the AI component
    /// reset its own state.
    /// </summary>
    public override void DefaultStats(){
        base.DefaultStats();
        baseParams.HP = baseParams.MaxHP;
        baseParams.shieldHP = baseParams.shieldMaxHP;
        if (thisAI!=null) thisAI.DefaultStats();
    }

    delegate void OnWeaponOut();

    /// <summary>
    /// Rebuilds resultParams from baseParams on every call, so bonuses from earlier calls never
    /// pile up. Armor comes first, then passive skills, buffs and debuffs. Damage reduction, weapon
    /// damage, range and crits follow, then Possesion bonuses and evasion. useDataWeapon=false
    /// skips the weapon's range and crit contributions.
    /// </summary>
    public override void recalcStatsAndParams(bool useDataWeapon =true)
    {
        float PossesionToWeaponDamageScale = BalanceManager.Instance.GetFloatValue("Balance.PossesionToWeaponDamageScale", string.Empty, 0.01f);
        if(resultParams!=null){
            // Keeps the HP fraction across stat changes. For example, 50 of 100 HP with a new base
            // MaxHP of 120 becomes 60 HP. The check skips the division when MaxHP is 0.
            if(resultParams.MaxHP!=0){
                float tempPercent = (float)resultParams.HP/(float)resultParams.MaxHP;
                baseParams.HP = Mathf.RoundToInt(baseParams.MaxHP * tempPercent);
            }
            if(resultParams.shieldMaxHP!=0){
                baseParams.shieldHP = resultParams.shieldHP;
            }
        }
        frozen = false;
        MoveDisabled = false;
        AttackDisabled = false;
        // Releases any control effect, restoring initialTag; a control debuff re-applied below can
        // set it again.
        isUnderControl = false;

        resultParams = new ParamsStruct(baseParams);

        if (playerInventory.currentArmor != null)
        {
            resultParams.armor += playerInventory.currentArmor.ArmorAmount;
            resultParams.evasionValue += playerInventory.currentArmor.EvasionValue;
            resultParams.Absorbation += playerInventory.currentArmor.Absorbation;
            resultParams.Possesion += playerInventory.currentArmor.PossesionBonus;
        }

        // Skills are iterated over array copies so their use calls may add or remove entries
        // without breaking the loop.
        foreach (PassiveSkill skill in passiveSkills.ToArray())
        {
            skill.use(gameObject.GetComponent<Player>());
        }

        foreach (BuffSkill skill in buffs.ToArray())
        {
            skill.use(gameObject.GetComponent<Player>());
        }


        foreach (DebuffSkill skill in debuffs.ToArray())
        {
            skill.use(gameObject.GetComponent<Player>());
        }

        float DamageReductionFromArmorCoef = BalanceManager.Instance.GetFloatValue("Balance.damageReductionFromArmorCoef", string.Empty, 0.02f);
        // Diminishing returns of the form k/(k+1), with k = coef*armor/10. Armor 100 with coef
        // 0.02 gives k=0.2 and 0.2/1.2, about 0.167, which approaches but never reaches 1.
        float DamageReductionFromArmor = DamageReductionFromArmorCoef * (resultParams.armor / OffsetAttackAverageWeapon) / ((DamageReductionFromArmorCoef * (resultParams.armor / OffsetAttackAverageWeapon)) + 1);
        resultParams.damageReduction += DamageReductionFromArmor;

        if (playerInventory.currentWeapon != null)
        {
            // Uses Possesion from armor and skills only; the weapon-slot bonuses are added further
            // down. For example, base max 20, Possesion 100, scale 0.01 and deltaBasic 0.1 give
            // (20+1)*1.1 = 23.1 max and 23.1*0.9 = 20.79 min.
            playerInventory.currentWeapon.weaponDamageMax = (playerInventory.currentWeapon.weaponDamageMaxBasic + resultParams.Possesion * PossesionToWeaponDamageScale) * (1 + playerInventory.currentWeapon.deltaBasic);
            playerInventory.currentWeapon.weaponDamageMin = playerInventory.currentWeapon.weaponDamageMax * (1 - playerInventory.currentWeapon.deltaBasic);
            // Only a negative deltaBasic could push min above max; this caps it at max.
            if (playerInventory.currentWeapon.weaponDamageMin > playerInventory.currentWeapon.weaponDamageMax)
                playerInventory.currentWeapon.weaponDamageMin = playerInventory.currentWeapon.weaponDamageMax;
        }
        if (playerInventory.interf != null)
        {
            playerInventory.interf.weaponDamageMax = (playerInventory.interf.weaponDamageMaxBasic + resultParams.Possesion * PossesionToWeaponDamageScale) * (1 + playerInventory.interf.deltaBasic);
            playerInventory.interf.weaponDamageMin = playerInventory.interf.weaponDamageMax * (1 - playerInventory.interf.deltaBasic);
            if (playerInventory.interf.weaponDamageMin > playerInventory.interf.weaponDamageMax)
                playerInventory.interf.weaponDamageMin = playerInventory.interf.weaponDamageMax;
        }

        float AbsorbationToDamageReductionCoef = BalanceManager.Instance.GetFloatValue("Balance.AbsorbationToDamageReductionCoef", string.Empty, 0.02f);
        float DamageReductionFromAbsorbation = AbsorbationToDamageReductionCoef * (resultParams.Absorbation / OffsetAttackAverageWeapon) / ((AbsorbationToDamageReductionCoef * (resultParams.Absorbation / OffsetAttackAverageWeapon)) + 1);
        // Combines with the armor reduction multiplicatively on what remains. With 0.167 from
        // armor and 0.1 from absorbation the total is 0.167 + 0.833*0.1, about 0.25, so it stays
        // below 1.
        resultParams.damageReduction = resultParams.damageReduction + (1 - resultParams.damageReduction) * DamageReductionFromAbsorbation;

        if (playerInventory.currentWeapon != null && useDataWeapon)
        {
            // Attack range is vision range scaled by the weapon and truncated to an int: vision 10
            // with modifier 0.75 gives 7.
            resultParams.attackRange = (int)(resultParams.visionRange * playerInventory.currentWeapon.rangeModifier);
            // The weapon's crit chance and the bonus flag apply only if no skill already set a
            // crit chance during this recalculation; crit damage below follows the same rule.
            if (resultParams.critChance == 0 )
            {
                resultParams.critChance += playerInventory.currentWeapon.weaponCritChanceModifier;
                if (hasCritChanceIncrease)
                    resultParams.critChance += critChanceValue;
            }
            if (resultParams.critDamage == 0)
            {
                resultParams.critDamage += playerInventory.currentWeapon.weaponCritPower;
                if (hasCritPowerIncerase)
                    resultParams.critDamage += critPowerValue;
            }
        }

        if (playerInventory.weaponSlot1 != null)
            resultParams.Possesion += playerInventory.weaponSlot1.PossesionBonus;
        if (playerInventory.weaponSlot2 != null)
            resultParams.Possesion += playerInventory.weaponSlot2.PossesionBonus;
        if (playerInventory.interf != null)
            resultParams.Possesion += playerInventory.interf.PossesionBonus;

        // With Possesion 200: absorbation gains 20, critChance and reflection each gain 0.02, and
        // evasionValue gains 10.
        switch (secStat)
        {
            case SecondaryStat.absorbation :
                resultParams.Absorbation += resultParams.Possesion * 0.1f;
                break;
            case SecondaryStat.critChance :
                resultParams.critChance += resultParams.Possesion * 0.1f / 1000f;
                break;
            case SecondaryStat.reflection :
                resultParams.reflection += resultParams.Possesion * 0.1f / 1000f;
                break;
            case SecondaryStat.evasion :
                resultParams.evasionValue += resultParams.Possesion * 0.05f;
                break;
        }

        float EvasionValueToEvasionCoef = BalanceManager.Instance.GetFloatValue("Balance.EvasionValueToEvasionCoef", string.Empty, 0.04f);
        // Same k/(k+1) curve as armor. An evasionValue of 50 with coef 0.04 gives k=0.2 and
        // evasion about 0.167, which feeds the (1 - evasion) factor in the hit-chance methods.
        resultParams.evasion = EvasionValueToEvasionCoef * (resultParams.evasionValue / OffsetAttackAverageWeapon) / ((EvasionValueToEvasionCoef * (resultParams.evasionValue / OffsetAttackAverageWeapon)) + 1);

        // Run last because the range depends on the action points current at this moment.
        RecalculateMoveRange();
    }

    public void RecalculateMoveRange()
    {
        // Truncates toward zero: 6 action points with modifier 1.25 give 7.5, stored as 7.
        resultParams.MovementRange = (int)(actionPoints * resultParams.MovementRangeModifier);
    }

    /// <summary>
    /// Entry point for a unit's turn, called while the unit may already be destroyed; the Unity
    /// null check returns early in that case. It refreshes the HP screen effect, runs the turn
    /// setup, marks the HP ring selected and updates the enemy panel.
    /// </summary>
    public virtual void TurnStart()
    {

        if (this == null)
            return;

        MainContextView.DispatchStrangeEvent(EventGlobal.E_HpScreenEffectSetData, this);
        TurnStartLocal();

        if (HP_Canvas.GetComponent<HPController>() != null)
        {
            HP_Canvas.GetComponent<HPController>().SetSelected(true);
        }

        MainContextView.DispatchStrangeEvent(EventGlobal.E_TurnUpdate_EnemyPanel, this);
    }

    public void TurnEnd()
    {
        if (HP_Canvas.GetComponent<HPController>() != null)
        {
            HP_Canvas.GetComponent<HPController>().SetSelected(false);
        }
    }

    /// <summary>
    /// Order matters here. Cooldowns tick first, then buffs and debuffs tick and expire, then
    /// regeneration applies. Next come full action points, a stat rebuild that re-applies the
    /// surviving effects, and tile highlights. Frozen is checked only after that rebuild.
    /// </summary>
    void TurnStartLocal(){
        Log.Write("Turn Start method",new string[]{"size=20","color=blue"});

        FirstAction = true;

        // Exactly three skill slots are assumed; each cooldown drops by one per turn and stops at
        // 0.
        if (playerSkills[0].cooldown > 0)
            playerSkills[0].cooldown--;
        if (playerSkills[1].cooldown > 0)
            playerSkills[1].cooldown--;
        if (playerSkills[2].cooldown > 0)
            playerSkills[2].cooldown--;

        foreach (ActiveItem device in playerInventory.GetActiveItems())
        {
            if (device.cooldown > 0)
                device.cooldown--;
        }

        foreach (BuffSkill skill in buffs.ToArray())
        {
            Log.Write(skill.skillName + " is adjusted buff!", new string[] { "color=white", "size=15" });
            skill.TimePassed += 1;
            skill.useEveryTurn(this);
        }

        // Expired effects are removed in a second pass over a fresh copy, after every effect has
        // had its per-turn tick.
        foreach (BuffSkill skill in buffs.ToArray())
            if (skill.TimePassed >= skill.TimeOfEffect)
                buffs.Remove(skill);

        foreach (DebuffSkill skill in debuffs.ToArray())
        {
            skill.TimePassed += 1;
            skill.useEveryTurn(this);
        }
        foreach (DebuffSkill skill in debuffs.ToArray())
            if (skill.TimePassed >= skill.TimeOfEffect)
                debuffs.Remove(skill);

        // Networked games regenerate HP and shield every turn. Offline games regenerate only when
        // at least 2 turns have passed since lastHitTurn: a hit on turn 3 blocks regen on turns 3
        // and 4, and it resumes on turn 5. Both pools are capped at their maximums.
        if(NetworkingDataCacheModel.instance!=null&&NetworkingDataCacheModel.instance.isNetworking){
            resultParams.HP += (int)resultParams.HP_regen;
            if (resultParams.HP > resultParams.MaxHP)
            {
                resultParams.HP = resultParams.MaxHP;
            }
            MainContextView.DispatchStrangeEvent(EventGlobal.E_HpScreenEffectSetData, this);
            MainContextView.DispatchStrangeEvent(EventGlobal.E_UpdatePlayerUI_EnemyPanel, this);

            resultParams.shieldHP += (int)resultParams.Shield_regen;
            if (resultParams.shieldHP > resultParams.shieldMaxHP)
            {
                resultParams.shieldHP = resultParams.shieldMaxHP;
            }
        }else{
            if (TurnManager.instance.GetTurnNumber()-lastHitTurn>=2){
                resultParams.HP += (int)resultParams.HP_regen;
                if (resultParams.HP > resultParams.MaxHP)
                {
                    resultParams.HP = resultParams.MaxHP;
                }
                MainContextView.DispatchStrangeEvent(EventGlobal.E_HpScreenEffectSetData, this);
                MainContextView.DispatchStrangeEvent(EventGlobal.E_UpdatePlayerUI_EnemyPanel, this);

                resultParams.shieldHP += (int)resultParams.Shield_regen;
                if (resultParams.shieldHP > resultParams.shieldMaxHP)
                {
                    resultParams.shieldHP = resultParams.shieldMaxHP;
                }
            }
        }

        actionPoints = resultParams.actionPointsMax;
        Update();
        // Runs after actionPoints is refilled so RecalculateMoveRange at its end sees the full
        // amount. It also clears frozen, which stays set only if a debuff re-applies it.
        recalcStatsAndParams();


        if (resultParams.HP > 0)
        {
            MapManager.instance.removeTileHighlights();

            if (!staticObject)
                MapManager.instance.highlightTilesAt(onTile.indexList, resultParams.MovementRange);
        }

        if (frozen)
            actionPoints = 0;

        if (thisAI != null)
            thisAI.TurnStart();

        // A living unit signals turn start after a 0.2 s delay via the coroutine; a dead one
        // signals it at once.
        if (resultParams.HP > 0)
            StartCoroutine(lateTurnStart());
        else
            TurnManager.instance.SetTurnStart(true);
    }
    IEnumerator lateTurnStart()
    {
        yield return new WaitForSeconds(0.2f);
        TurnManager.instance.SetTurnStart(true);
    }

    public void setHPControllerColor(Color sprite, Color input, Color output)
    {
        if (HP_Canvas != null)
        {
            HPController controller = HP_Canvas.GetComponent<HPController>();
            if (controller != null)
            {
                if (controller.sprite != null)
                    controller.sprite.color = sprite;
                if (controller.input != null)
                    controller.input.color = input;
                if (controller.output != null)
                    controller.output.color = output;
            }
        }
    }

    /// <summary>
    /// Called repeatedly during the turn. It lets the AI queue actions, advances the action queue,
    /// and ends the turn by queuing Idle once points are spent, nothing is executing or buffered,
    /// and the unit is alive.
    /// </summary>
    public virtual void TurnUpdate()
    {
        if(thisAI!=null)
            thisAI.TurnUpdate();
        actionsManager.ProceedQueue();
		if (actionPoints <= 0 && !actionsManager.executingCommand && actionsManager.actionsBuffer.Count == 0 && resultParams.HP > 0){
            if(NetworkingDataCacheModel.instance!=null && NetworkingDataCacheModel.instance.isNetworking){
                // In network play only the local main player or a bot queues the Idle; for other
                // units the turn end is not applied from this side.
                if(TurnManager.instance.GetCurrPlayer().gameObject == TurnManager.instance.GetMainPlayer().gameObject ||
                    NetworkingDataCacheModel.instance.isBot){
                    actionsManager.AddAction(new Idle(this), true);
                    Log.Write("Закончили ходить",new string[]{"size=20","color=blue"});
                }else{
                    Log.Write("turn ended from local, not applying",new string[]{"size=20","color=blue"});
                }
            }else{
				actionsManager.AddAction(new Idle(this), true);
                Log.Write("Закончили ходить in single",new string[]{"size=20","color=blue"});
            }
		}
    }

    /// <summary>
    /// Unregisters the late-update lerp callback if one was set and removes this unit from the
    /// enemy panel list.
    /// </summary>
    void OnDestroy()
    {
        if (lerpCallback != null)
        {
            MainContextView.RemoveListenerStrangeEvent(EventGlobal.E_AppLateUpdate, lerpCallback);
        }

        MainContextView.DispatchStrangeEvent(EventGlobal.E_RemoveEnemyToList_EnemyPanel, this);
    }

    private void UpdateHpUI()
    {
        MainContextView.DispatchStrangeEvent(EventGlobal.E_UpdatePlayerUI_EnemyPanel, this);
    }

    /// <summary>
    /// Destroys every summon before the base death logic runs. For the "Tech_T1_3" summon it also
    /// cancels the matching buff on this unit by marking it fully elapsed and removing it. The lerp
    /// callback is unregistered afterwards.
    /// </summary>
    protected override void Dead()
    {
        if (summons.Count > 0)
        {
            foreach (Player s in summons)
            {
                if (s.name == "Tech_T1_3")
                {
                    BuffSkill bskill = getBuffSkillByName("Tech_T1_3_Buff");
                    if (bskill != null)
                    {
                        bskill.TimeOfEffect = bskill.TimePassed;
                        buffs.Remove(bskill);
                    }
                }

                Destroy(s.gameObject);
            }
            summons.Clear();
        }
        base.Dead();

        if (lerpCallback != null)
        {
            MainContextView.RemoveListenerStrangeEvent(EventGlobal.E_AppLateUpdate, lerpCallback);
        }
    }

    /// <summary>
    /// Runs on the killer when it kills a target. It records achievements, and a kill made with the
    /// last action "Warrior_T3_1" resets that skill's cooldown. Killing a target carrying
    /// "Kinekt_T1_3_MeleeDebuff" spreads both Kinekt debuffs to the killer's enemies near the
    /// victim.
    /// </summary>
    public void OnEnemyKill(IngameObject targetKilled)
    {
        Log.Write("DEADH ENEMY - 0");
        if (gameObject.GetComponent<UserPlayer>() != null)
            gameObject.GetComponent<UserPlayer>().didnotKilledAnyOne = false;
        if (targetKilled.tag == "Enemy")
        {
            Log.Write("DEADH ENEMY");
            if (targetKilled.GetComponent<Player>() != null && targetKilled.GetComponent<Player>().IsDrone)
                MainContextView.DispatchStrangeEvent(EventGlobal.E_Achivement, new UpdateAchiveData(UpdateAchivementType.IncrementCounter, Achive.drone_killer, 1));
            if (targetKilled.GetComponent<Player>() != null && !targetKilled.GetComponent<Player>().IsDrone)
                MainContextView.DispatchStrangeEvent(EventGlobal.E_Achivement, new UpdateAchiveData(UpdateAchivementType.IncrementCounter, Achive.humanoid_killer, 1));
        }

        if (actionsManager.lastActionName == "Warrior_T3_1")
            playerSkills[getSkillSlot(getSkillByName("Warrior_T3_1"))].cooldown = 0;


        float distance = BalanceManager.Instance.GetF("MasterKinekt.Skill.T1.debuffSpreadDistance", 4f);
        // A Kick item on cooldown is taken to mean the kick was used, so the kill counts toward
        // the melee achievements.
        if (playerInventory.GetActiveItemByName("Kick") != null && playerInventory.GetActiveItemByName("Kick").cooldown > 0)
        {
            MainContextView.DispatchStrangeEvent(EventGlobal.E_Achivement, new UpdateAchiveData(UpdateAchivementType.IncrementCounter, Achive.boxer, 1));

            if (targetKilled.GetComponent<Player>() != null && targetKilled.GetComponent<Player>().IsBoss)
                MainContextView.DispatchStrangeEvent(EventGlobal.E_Achivement, new UpdateAchiveData(UpdateAchivementType.SetAchivement, Achive.bossKilledMelee, 0));
        }

        if (targetKilled.getDebuffSkillByName("Kinekt_T1_3_MeleeDebuff") != null)
        {
            foreach (var p in TurnManager.instance.GetPlayersList())
            {
                // Distances are compared squared: the default spread of 4 covers units up to 16
                // squared units away, excluding the victim itself.
                if (p != targetKilled as Player && Vector3.SqrMagnitude(p.transform.position - targetKilled.transform.position) <= distance * distance && p.tag == enemyTag)
                {
                    p.debuffs.Add(new Kinekt_T1_3_Debuff(p.gameObject));
                    p.debuffs.Add(new Kinekt_T1_3_MeleeDebuff(p.gameObject));
                }
            }
        }
    }

    /// <summary>
    /// Caches the components used elsewhere and builds the Inventory before anything reads
    /// playerInventory. It sets starting action points and movement range, records initialTag,
    /// hooks the HP UI refresh into resultParams and reads the capsule collider's height.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        navMeshAgent = GetComponent<NavMeshAgent>();
        actionsManager = GetComponent<ActionsManager>();
        itemsPosition = GetComponent<CharacterItemPosition>();
        playerInventory = new Inventory(this, itemsPosition, animator);
        actionPoints = resultParams.actionPointsMax;
        RecalculateMoveRange(); // по сути, в RecalculateMoveRange() уже выставляется MovementRange, однако так будет гарантировано и при первом запуске
        mainAudioSource = GetComponent<AudioSource>();
        thisAI = GetComponent<AIPlayer>();
        initialTag = tag;

        characterCustomizationManager = GetComponent<CharacterCustomization.CharacterCustomizationManager>();
        inventoryCustomizationManager = GetComponent<CharacterCustomization.InventoryCustomizationManager>();
        // Each customization manager is replaced by the database asset from Resources only when
        // the matching component exists on this object.
        if (characterCustomizationManager != null)
        {
            characterCustomizationManager = Resources.Load<CharacterCustomization.CharacterCustomizationManager> ("Prefabs/CustomizationCreator/Castomization Data Base Character");
        }
        if (inventoryCustomizationManager != null)
        {
            inventoryCustomizationManager = Resources.Load<CharacterCustomization.InventoryCustomizationManager> ("Prefabs/CustomizationCreator/Castomization Data Base Inventory");
        }

        resultParams.HpUIUpdate = UpdateHpUI;
        capsuleCollider = GetComponent<CapsuleCollider>();
        if (capsuleCollider != null) ColliderHeight = capsuleCollider.height;
    }
    public float ColliderHeight { get; private set; }
    public CapsuleCollider capsuleCollider { get; private set; }
    protected override void Update(){
        playerSkillsList = new List<string>();
        if (playerSkills[0].skill != null)
            playerSkillsList.Add(playerSkills[0].skill.skillName);
        if (playerSkills[1].skill != null)
            playerSkillsList.Add(playerSkills[1].skill.skillName);
        if (playerSkills[2].skill != null)
            playerSkillsList.Add(playerSkills[2].skill.skillName);

        if (TurnManager.instance.GetCurrPlayer() == gameObject)
        {
            MainContextView.DispatchStrangeEvent(EventGlobal.E_Achivement, new UpdateAchiveData(UpdateAchivementType.IncrementCounter, Achive.player1, 1));
            MainContextView.DispatchStrangeEvent(EventGlobal.E_Achivement, new UpdateAchiveData(UpdateAchivementType.IncrementCounter, Achive.player2, 1));
            MainContextView.DispatchStrangeEvent(EventGlobal.E_Achivement, new UpdateAchiveData(UpdateAchivementType.IncrementCounter, Achive.player3, 1));
        }
		base.Update();

		if (rightHand != null && leftHand != null && playerInventory != null && playerInventory.currentWeapon != null && playerInventory.currentWeapon.Take)
        {
        }


        if(!staticObject)
        {
            // Animation speed follows the agent's desired speed as a fraction of its maximum,
            // times the factor captured in Start, clamped to 0.1–10. An agent at half speed with
            // factor 1.2 gives 0.6.
            animator.SetFloat("MoveFactor", Mathf.Clamp( ((navMeshAgent.desiredVelocity.magnitude/navMeshAgent.speed) * moveAnimationFactor), 0.1f, 10f));
            crouch = animator.GetBool("Crouch");
        }

        if (invisibility){
            foreach(var obj in GameObject.FindGameObjectsWithTag(enemyTag)){
                // Compares squared distance with the squared visible distance, 9 by default, so
                // any enemy-tagged object within 3 units breaks invisibility.
                if (Vector3.SqrMagnitude(transform.position - obj.transform.position) < BalanceManager.Instance.GetF("Agent.Skill.T1.visibleDistance", 3f) * BalanceManager.Instance.GetF("Agent.Skill.T1.visibleDistance", 3f)){
                    SetVis();
                }
            }
        }

        if (TurnManager.instance.GetCurrPlayer() != null && TurnManager.instance.GetCurrPlayer() == this && HP_Canvas != null)
        {
            // Both HP ring children rotate 50 degrees per second around Z while this unit is the
            // current player.
            HP_Canvas.transform.GetChild(0).transform.Rotate(new Vector3(0, 0, 50 * Time.deltaTime));
            HP_Canvas.transform.GetChild(1).transform.Rotate(new Vector3(0, 0, 50 * Time.deltaTime));

            if (HP_Canvas.GetComponent<HPController>() != null)
            {
                HP_Canvas.GetComponent<HPController>().SetColor(resultParams.HP, resultParams.MaxHP);
                HP_Canvas.GetComponent<HPController>().UpdateSector(resultParams.HP, resultParams.MaxHP);
            }
        }

        if (Input.GetKeyUp(KeyCode.I))
        {
                playerInventory.printInventory();
        }

        if(CharacterBuildModel.instance!=null&&CharacterBuildModel.instance.isTutorial){
            if(tag=="Player"){
                invincible = true;
            }
        }
    }

    [ContextMenu("AnimatorParametrsToFile")]
    protected void AnimatorParametrsToFile()
    {
        Animator anim = GetComponent<Animator>();
        if (anim == null)
            anim = GetComponentInChildren<Animator>();
        AnimatorControllerParameter[] parameters = anim.parameters;
        using (System.IO.StreamWriter sw = new System.IO.StreamWriter(Application.dataPath + "/" + anim.runtimeAnimatorController.name + ".txt"))
        {
            for (int i = 0; i < parameters.Length; i++)
            {
                if (parameters[i].name.Contains("Factor"))
                    sw.WriteLine("\"Animator." + anim.runtimeAnimatorController.name + "." + parameters[i].name + "\": \"1.0\",");
            }
        }
        Log.Write("AnimatorParametrsToFile - OK");
    }

    /// <summary>
    /// Registers the unit with the room containing its position before base start-up. It applies
    /// the balance-configured animator factors and then captures the MoveFactor result, so Update
    /// scales movement animation by that configured value.
    /// </summary>
    protected override void Start()
    {
        room = GameRoom.GetRoomForPoint(transform.position);
        if (room != null) room.AddToList(gameObject);
        base.Start();

        AnimatorControllerParameter[] parameters = animator.parameters;
        float currentFactor = 1.0f;
        for (int i = 0; i < parameters.Length; i++)
        {
            if (parameters[i].name.Contains("Factor"))
            {
                currentFactor = BalanceManager.Instance.GetF("Animator." + animator.runtimeAnimatorController.name + "." + parameters[i].name, 1f);
                animator.SetFloat(parameters[i].name, currentFactor);
            }
        }
        if (!staticObject)
            moveAnimationFactor = animator.GetFloat("MoveFactor");

        weapponRay = GetComponent<WeapponRay>();

        if (weapponRay != null)
        {
            weapponRay.Init();
        }
    }

    /// <summary>
    /// Re-reads the same "Factor" balance keys as Start so factor changes can be applied at
    /// runtime, and refreshes moveAnimationFactor to match.
    /// </summary>
    public void UpdateAnimationFactors()
    {
        AnimatorControllerParameter[] parameters = animator.parameters;
        float currentFactor = 1.0f;
        for (int i = 0; i < parameters.Length; i++)
        {
            if (parameters[i].name.Contains("Factor"))
            {
                currentFactor = BalanceManager.Instance.GetF("Animator." + animator.runtimeAnimatorController.name + "." + parameters[i].name, 1f);
                animator.SetFloat(parameters[i].name, currentFactor);
            }
        }
        if (!staticObject)
            moveAnimationFactor = animator.GetFloat("MoveFactor");
    }

    /// <summary>
    /// Starts a weapon swap: DeEquipRPC makes sure EquipWeappon is subscribed to onWeaponOut, so
    /// once the weapon is put away the next one gets equipped.
    /// </summary>
    public void DeEquipWeapon()
    {
        DeEquipRPC();
    }

    public void EquipWeappon()
    {
        EquipWeaponRPC(playerInventory.lateWeapon.itemName);
    }

    /// <summary>
    /// Toggles the current weapon between hand and holster using the socket matching its weight
    /// class, with two sockets for paired pistols. Holstering moves the weapon into lateWeapon and
    /// clears currentWeapon, then fires onWeaponOut and the menu's equip delegate.
    /// </summary>
    public void Take_Out_Weapon()
    {
		if (playerInventory.currentWeapon!=null && playerInventory.currentWeapon.classes != Weapons.WeaponClasses.Non){
            if (playerInventory.currentWeapon.Take)
            {
                switch (playerInventory.currentWeapon.WeaponWeightType)
                {
                    case Weapons.WeaponWeight.Light:
                        if (playerInventory.currentWeapon.WeaponAnimationType == Weapons.WeaponAnimation.Two_Pistol)
                            playerInventory.currentWeapon.SetPositionWeapon(itemsPosition.pistol.Out, itemsPosition.pistol2.Out);
                        else
                            playerInventory.currentWeapon.SetPositionWeapon(itemsPosition.pistol.Out);
                        break;
                    case Weapons.WeaponWeight.Average:
                        playerInventory.currentWeapon.SetPositionWeapon(itemsPosition.automat.Out);
                        break;
                    case Weapons.WeaponWeight.Heavy:
                        playerInventory.currentWeapon.SetPositionWeapon(itemsPosition.machine_gun.Out);
                        break;
                }
                playerInventory.currentWeapon.Take = false;
                if (!playerInventory.currentWeapon.Take)
                {
                    playerInventory.lateWeapon = playerInventory.currentWeapon;
                    playerInventory.currentWeapon = null;
                    if (onWeaponOut != null)
                        onWeaponOut();
                    if (MenuView.instance.equipWeaponDelegate != null)
                        MenuView.instance.equipWeaponDelegate();
                }
            }
            else
            {
                switch (playerInventory.currentWeapon.WeaponWeightType)
                {
                    case Weapons.WeaponWeight.Light:
                        if (playerInventory.currentWeapon.WeaponAnimationType == Weapons.WeaponAnimation.Two_Pistol)
                            playerInventory.currentWeapon.SetPositionWeapon(itemsPosition.pistol.Take, itemsPosition.pistol2.Take);
                        else
                            playerInventory.currentWeapon.SetPositionWeapon(itemsPosition.pistol.Take);
                        break;
                    case Weapons.WeaponWeight.Average:
                        playerInventory.currentWeapon.SetPositionWeapon(itemsPosition.automat.Take);
                        break;
                    case Weapons.WeaponWeight.Heavy:
                        playerInventory.currentWeapon.SetPositionWeapon(itemsPosition.machine_gun.Take);
                        break;
                }
                playerInventory.currentWeapon.Take = true;
            }
        }
    }


    /// <summary>
    /// Toggles the device between its hand and holster sockets; it does nothing when no device is
    /// equipped.
    /// </summary>
    public void Take_Out_Device()
    {
        if (playerInventory.device != null)
        {
            if (playerInventory.device.Take)
            {
                playerInventory.device.Take = false;
                playerInventory.device.SetPositionWeapon(itemsPosition.device.Out);
            }
            else
            {
                playerInventory.device.Take = true;
                playerInventory.device.SetPositionWeapon(itemsPosition.device.Take);
            }
        }
    }

    /// <summary>
    /// State 1 begins the grenade throw, 2 ends it, and any other value resets it. The Grenade and
    /// Attack animator parameters are cleared in every case.
    /// </summary>
    public void CellGrenade(int state)
    {
        switch (state)
        {
            case 1:
                cellGrenade = GrenadeState.Begin;
                break;
            case 2:
                cellGrenade = GrenadeState.End;
                break;
            default:
                cellGrenade = GrenadeState.None;
                break;
        }
        animator.SetBool("Grenade", false);
        animator.SetInteger("Attack", 0);
    }

    /// <summary>
    /// Alternates the current weapon between its Take and Change sockets, flipping changePivotTake
    /// each call. Light weapons use only the first pistol socket here.
    /// </summary>
    public void Change_Pivot_Take_Weapon()
    {
        if (playerInventory.currentWeapon != null)
        {
            if (playerInventory.currentWeapon.changePivotTake)
            {
                playerInventory.currentWeapon.changePivotTake = false;
                switch (playerInventory.currentWeapon.WeaponWeightType)
                {
                    case Weapons.WeaponWeight.Light:
                        playerInventory.currentWeapon.SetPositionWeapon(itemsPosition.pistol.Take);
                        break;
                    case Weapons.WeaponWeight.Average:
                        playerInventory.currentWeapon.SetPositionWeapon(itemsPosition.automat.Take);
                        break;
                    case Weapons.WeaponWeight.Heavy:
                        playerInventory.currentWeapon.SetPositionWeapon(itemsPosition.machine_gun.Take);
                        break;
                }
            }
            else
            {
                playerInventory.currentWeapon.changePivotTake = true;

                switch (playerInventory.currentWeapon.WeaponWeightType)
                {
                    case Weapons.WeaponWeight.Light:
                        playerInventory.currentWeapon.SetPositionWeapon(itemsPosition.pistol.Change);
                        break;
                    case Weapons.WeaponWeight.Average:
                        playerInventory.currentWeapon.SetPositionWeapon(itemsPosition.automat.Change);
                        break;
                    case Weapons.WeaponWeight.Heavy:
                        playerInventory.currentWeapon.SetPositionWeapon(itemsPosition.machine_gun.Change);
                        break;
                }
            }
        }
    }

    public void CellDron()
    {
        if (playerInventory != null && playerInventory.device != null && playerInventory.device.animator != null)
        {
            playerInventory.device.animator.SetTrigger ("Use");
        }
        cellUseDevice = true;
    }

    public void CellKick()
    {
        cellKick = true;
        animator.SetBool("Kick", false);
        animator.SetInteger("Attack", 0);
    }

    /// <summary>
    /// Sets both Attack and EndAttack only when both are false, so repeated calls within one attack
    /// cycle have no effect until other code clears them.
    /// </summary>
    public void SetAttack()
    {
        animator.SetBool("Skill", false);
        if (!Attack && !EndAttack)
        {
            Attack = true;
            EndAttack = true;
        }
    }

    /// <summary>
    /// Equips weaponSlot1 when the stowed lateWeapon is of Secondary slot type, otherwise
    /// weaponSlot2.
    /// </summary>
    public void EquipWeaponRPC(string prefabName)
    {
        Weapons weapon = playerInventory.lateWeapon;
        if (weapon.WeaponSlotType == Weapons.WeaponType.Secondary)
            playerInventory.Equip<Weapons>(playerInventory.weaponSlot1);
        else
            playerInventory.Equip<Weapons>(playerInventory.weaponSlot2);

    }

    public void DeEquipRPC()
    {
        // Removing before adding keeps EquipWeappon subscribed once, however many times a swap is
        // started.
        onWeaponOut -= EquipWeappon;
        Weapons currentWeapon = playerInventory.currentWeapon;
        playerInventory.DeEquip<Weapons>(currentWeapon);
        onWeaponOut += EquipWeappon;

    }
}

/*
 * Runs a single weapon attack on a target tile. The camera frames attacker and target, then Enter
 * starts a turn toward the tile and prepares a reload when the firearm is empty. Update waits for
 * the turn and the reload, aims using a vertical angle, and fires when player.Attack is raised.
 * Exit builds the AttackInfo and applies damage. The hit result (evade, crit, attackPower) is
 * fixed in the constructor and passed through, and currentActionStatus is rewritten at each stage
 * so the current step of a stalled attack can be read.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Attack : Action
{
    public int attackPower;
    public Tile _targetTile;
    private Recharge _recharge;
    private FireArm fireArm;
    private UserPlayer userPlayerDrone;
	private bool shotThiredPerson = false;
	private Turninng turn;
	private Transform result;
    private bool animationAttack = false;
    private bool startRecharge = false;
    /// <summary>
    /// endRecharge starts true so Update goes straight to firing; Enter clears it only when a
    /// reload is needed.
    /// </summary>
    private bool endRecharge = true;
    private bool turnStart = false;
    private GameObject targetGO;

	public bool evade;
	public bool crit;

    public bool hasFired = false;
    private ShieldInfo shieldInfo;

    public Attack(Player _player, Tile targetTile, bool evade, int attackPower, bool crit) : base(_player)
    {
        // The cost is taken from the weapon equipped when the action is created.
        actionPoints = player.playerInventory.currentWeapon.ActionPoints;
        _targetTile = targetTile;
        this.evade = evade;
		this.crit = crit;
        this.attackPower = attackPower;
        hasFired = false;
        name = "Attack action";
    }

    public override void CameraStart()
    {
        player.cameraShowMe = false;
        // Framing needs a Player on the target tile; the model's callback sets cameraShowMe, which
        // CameraUpdate waits on.
        if (_targetTile != null && MapManager.instance.TileToIngameObject(_targetTile) != null && MapManager.instance.TileToIngameObject(_targetTile).gameObject != null)
        {
            Player target = MapManager.instance.TileToIngameObject(_targetTile).gameObject.GetComponent<Player>();
            CameraAttackModel model = new CameraAttackModel(player, target, new Vector3[] { player.transform.position, player.LookFromPosition.position }, new Vector3[] { target.transform.position, target.LookFromPosition.position }, () => { player.cameraShowMe = true; }, crit);
            MainContextView.DispatchStrangeEvent(EventGlobal.E_CameraAttack, model);
        }
        else
        {
            // Without a target the flag is set at once so CameraUpdate does not wait.
            player.cameraShowMe = true;
            Log.Error("No target to attack. tile null of gameobject on this tile null");
        }
        
    }

    public override void Enter()
    {
        player.actionsManager.currentActionStatus = "Attack Enter";
        shieldInfo = Shield.GetInfo(_targetTile.transform);
        hasFired = false;
        animationAttack = false;
		// attackEnded is reset here because Update waits at its end for the weapon to set it
		// again.
		player.playerInventory.currentWeapon.attackEnded = false;
		player.Attack=false;
        player.animator.SetBool("Aim",false);
        player.animator.SetFloat("AngleY", 0);
        if (player.playerInventory.currentWeapon == null)
        {
            turn = new Turninng(player, _targetTile.transform.position);
        }
        else
        {
            turn = new Turninng(player, _targetTile.transform.position, player.playerInventory.currentWeapon.AnimationSubMachine);
        }

        fireArm = player.playerInventory.currentWeapon as FireArm;
        // An empty magazine (0 or fewer bullets) creates a Recharge and clears endRecharge, which
        // routes Update through the reload.
        if (fireArm != null && fireArm.CurrentCountBoolets <= 0)
        {
            _recharge = new Recharge(player, fireArm,fireArm.AnimationSubMachine);
            endRecharge = false;
        }

        // The turn runs as its own coroutine; Update polls turn.finished instead of yielding it.
        CoroutineExecutor.instance.Execute(turn.perform());

        player.actionsManager.currentActionStatus = "Attack Enter end";
    }

    public override IEnumerator Update()
    {
        player.actionsManager.currentActionStatus = "Attack Update";
        // While paused, this waits only one frame, because it is an if and not a loop.
        if (GameManager.pause)
        {
            yield return new WaitForEndOfFrame();
        }
        player.actionsManager.currentActionStatus = "Attack Update. Before turn wait";
        while (!turn.finished)
        {
            yield return new WaitForSeconds(0.1f);
        }
        player.actionsManager.currentActionStatus = "Attack Update. After turn wait";
        // startRecharge keeps the reload from starting twice; endRecharge is set after the reload
        // finishes so firing follows.
        if (_recharge != null && !endRecharge && !startRecharge)
        {
            startRecharge = true;
                        CoroutineExecutor.instance.Execute(_recharge.perform());
            yield return new WaitForEndOfFrame();
            player.actionsManager.currentActionStatus = "Attack Update. Before wait for recharge";
            while (!_recharge.finished)
            {
                yield return new WaitForSeconds(0.1f);
            }
            player.actionsManager.currentActionStatus = "Attack Update. After wait for recharge";
            endRecharge = true;
        }
        if (endRecharge)
        {

            
                if (player.playerInventory.currentWeapon != null && !animationAttack)
                {
                    animationAttack = true;
                    // Every weapon looks up the target object; with none on the tile the
                    // attack ends here without firing.
                    IngameObject t = MapManager.instance.TileToIngameObject(_targetTile);
                    if (t==null)
                    {
                        yield break;
                    }
                    targetGO = t.gameObject;
                    FireArm currFireArm = player.playerInventory.currentWeapon.GetComponent<FireArm>();
                    // The aim point is 60% of the target collider's height above the target's
                    // position, measured from LookFromPosition.
                    float target_height = targetGO.GetComponent<Collider>().bounds.size.y;
                    Vector3 rootForward; rootForward = new Vector3();
                    Vector3 direction; direction = new Vector3();
                    
                        rootForward = player.LookFromPosition.forward;
                        direction = ((targetGO.transform.position + new Vector3(0f, target_height * 0.6f, 0f)) - player.LookFromPosition.position).normalized;
                    
                    // AngleY is the absolute pitch difference between where the player looks and
                    // the aim point, taken with DeltaAngle on eulerAngles.x. Example: looking
                    // level (x = 0) at a point 10 degrees up (x = 350) gives DeltaAngle(0, 350) =
                    // -10, so AngleY is 10.
                    float angleY = Mathf.DeltaAngle(Quaternion.LookRotation(rootForward).eulerAngles.x, Quaternion.LookRotation(direction).eulerAngles.x);
                    angleY = Mathf.Abs(angleY);
                    MainContextView.DispatchStrangeEvent(EventGlobal.E_PlayerIkAimStart, player);
                    player.animator.SetBool("Aim", true);
                    player.animator.SetFloat("AngleY", angleY);

                    // The Attack integer selects the weapon's attack animation; firing then waits
                    // for player.Attack to become true.
                    player.animator.SetInteger("Attack", player.playerInventory.currentWeapon.AttackAnimationType);
                }
            
            player.actionsManager.currentActionStatus = "Attack Update. Wait for player.Attack";
            while (!player.Attack)
            {
                yield return new WaitForSeconds(0.1f);
            }
            // Reset to 0 right away so the attack animation is not requested again.
            player.animator.SetInteger("Attack", 0);
            player.actionsManager.currentActionStatus = "Attack Update. After wait for player.Attack";
            // targetGO stays null when no weapon was equipped, and then nothing is fired.
            if (targetGO != null)
            {
                player.lastAttackTarget = targetGO.GetComponent<IngameObject>();
                player.playerInventory.currentWeapon.UseWeapon(player, targetGO.GetComponent<IngameObject>(), evade);
            }
            player.Attack = false;
        }
        player.actionsManager.currentActionStatus = "Attack Update. wait for player.playerInventory.currentWeapon.attackEnded";
        // Waits each frame for the weapon's attackEnded flag, which Enter cleared, then 0.25 s
        // more before light weapons drop aim and IK aiming ends.
        while (!player.playerInventory.currentWeapon.attackEnded)
        {
            yield return new WaitForEndOfFrame();
        }
        yield return new WaitForSeconds(0.25f);
        if(player.playerInventory.currentWeapon != null && player.playerInventory.currentWeapon.WeaponWeightType == Weapons.WeaponWeight.Light)
        { 
            player.animator.SetBool("Aim", false);
        }
        MainContextView.DispatchStrangeEvent(EventGlobal.E_PlayerIkAimEnd, player);
        player.actionsManager.currentActionStatus = "Attack Update. After wait for player.playerInventory.currentWeapon.attackEnded";
    }

    public override void Exit()
    {
        player.animator.SetFloat("AngleY", 0);
        player.animator.SetInteger("Attack", 0);
        player.actionsManager.currentActionStatus = "Attack exit";
        if (targetGO != null)
        {
            IngameObject t = targetGO.GetComponent<IngameObject>();

            // ResultDamage fills a fresh AttackInfo by reference. For the main player its evade
            // drives the dontMiss achievement: a hit increments the counter and an evade resets
            // it.
            AttackInfo info = new AttackInfo();
            Log.Write("attackInfo.damage " + info.damage);
            player.playerInventory.currentWeapon.ResultDamage(ref info, player, t);
            
            if(player.gameObject == TurnManager.instance.GetMainPlayer())
            {
                if (!info.evade)
                {
                    MainContextView.DispatchStrangeEvent(EventGlobal.E_Achivement, new UpdateAchiveData(UpdateAchivementType.IncrementCounter, Achive.dontMiss, 1));
                }
                else
                {
                    MainContextView.DispatchStrangeEvent(EventGlobal.E_Achivement, new UpdateAchiveData(UpdateAchivementType.ResetCounter, Achive.dontMiss, 0));
                }
            }

            // On a hit the hit type defaults to One_Shot, becomes BurstShot for automatic weapons
            // and Rocket for rocket and grenade launchers. Damage, evade and crit are then
            // replaced by the constructor's values before HitDamage.
            if (!info.evade)
            {
                info.hitEnum = AttackInfo.HitEnum.One_Shot;
                if (fireArm != null)
                {
                    if (fireArm.WeaponAnimationType == Weapons.WeaponAnimation.Automat || fireArm.WeaponAnimationType == Weapons.WeaponAnimation.Automatic_Pistol || fireArm.WeaponAnimationType == Weapons.WeaponAnimation.Machine_Gun)
                    {
                        info.hitEnum = AttackInfo.HitEnum.BurstShot;
                    }
                    else if (fireArm.WeaponAnimationType == Weapons.WeaponAnimation.Rocket || fireArm.WeaponAnimationType == Weapons.WeaponAnimation.Granat_Gun)
                    {
                        info.hitEnum = AttackInfo.HitEnum.Rocket;
                    }
                }
                info.damage = this.attackPower;
                info.evade = this.evade;
                info.crit = this.crit;
                t.HitDamage(info);
                Log.Write("attackInfo.damage 2" + info.damage);

            }
        }
        player.actionsManager.currentActionStatus = "Attack exit end";
    }

    public override void EarlyCompletion()
    {
    }

}

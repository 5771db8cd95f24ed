/*
 * Drone version of Attack: Enter plays a sound named after the weapon and turns toward the tile,
 * Update waits for the turn and fires, and Exit applies damage using the hit result given to the
 * constructor.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class DroneAttack : Action 
{
	public int attackPower;
	public Tile _targetTile;
	private Turninng turn;
    private bool endAttack;
    private bool animationAttack;
	public bool evade;
    public bool crit;
    /// <summary>
    /// One AttackInfo per action, filled by ResultDamage in Exit and then partly overwritten.
    /// </summary>
    AttackInfo attack = new AttackInfo();

    public DroneAttack(Player _player, Tile targetTile, bool evade, int attackPower, bool crit) : base(_player)
	{
		actionPoints = _player.playerInventory.currentWeapon.ActionPoints;
		_targetTile = targetTile;
		this.attackPower = attackPower;
		this.evade = evade;
        this.crit = crit;
        name = "DroneAttack action";
	}

	public override void Enter()
	{
        SFXManager.PlaySFX("Actions_DroneAttack"+player.playerInventory.currentWeapon.name, player.transform);
		turn = new Turninng(player, _targetTile.transform.position,string.Empty,6f,true);
		CoroutineExecutor.instance.Execute(turn.perform());
        
    }

	public override IEnumerator Update()
	{
        if (GameManager.pause)
        {
            yield return new WaitForEndOfFrame();
        }
        while (!turn.finished)
		{
			yield return new WaitForSeconds(0.5f);
		}
        // player.Attack is set here and read right after, so the weapon fires in the same step
        // without waiting for an animation.
        if (!animationAttack)
        {
            animationAttack = true;
            player.animator.SetInteger("Attack", 1);
            player.Attack = true;
        }
		if (player.Attack)// выполняем атаку
		{
            player.animator.SetInteger("Attack", 0);
		    player.playerInventory.currentWeapon.UseWeapon (player, MapManager.instance.TileToIngameObject (_targetTile),evade);
			player.Attack = false;
        }
	}

	public override void Exit()
	{
		IngameObject target = MapManager.instance.TileToIngameObject(_targetTile);
        player.playerInventory.currentWeapon.ResultDamage(ref attack, player, target);
        // After ResultDamage, damage, evade and crit come from the constructor, the attacker is
        // recorded as enemy, and the hit is always a firearm burst.
        attack.damage = this.attackPower;
        attack.enemy = player;
        attack.evade = this.evade;
        attack.crit = this.crit;
        attack.weaponClass = Weapons.WeaponClasses.FireArm;
        attack.hitEnum = AttackInfo.HitEnum.BurstShot;
        target.HitDamage(attack);
	}

    public override void EarlyCompletion()
    {

    }

}

/*
 * Gives its holder fixed crit values from balance data. It removes itself from the player's buffs
 * once TimePassed reaches a TimeOfEffect of 1.
 */
using UnityEngine;
using System.Collections;

public class Tech_T3_1_Buff : BuffSkill
{
    Player player;
    int oldWeaponActionPoints;
    GameObject targetGO;
    GameObject projectile;
    GameObject projectileInstance;
    bool ienum = false;
    IEnumerator buff_cour;

    public Tech_T3_1_Buff(Player player)
    {
        this.player = player;
        skillName = "Tech_T3_1_Buff";
        TimeOfEffect = 1;
        TimePassed = 0;
        CoroutineExecutor.instance.Execute(buffAnimation());
    }

    public override void use(Player player)
    {
        // Sets critChance and critDamage outright, replacing whatever the params held, with
        // fallbacks of 1 and 2.
        if (player != null)
        {
            float critChance = BalanceManager.Instance.GetF("Sniper.Skill.T3.critChance", 1);
            float critDamage = BalanceManager.Instance.GetF("Sniper.Skill.T3.critDamage", 2);
            player.resultParams.critChance = critChance;
            player.resultParams.critDamage = critDamage;
        }
    }
	public  override void useEveryTurn(Player player)
	{
		
	}
    /// <summary>
    /// Started by the constructor. It polls every frame, then removes this buff from the player
    /// given to the constructor, not from the one passed to use.
    /// </summary>
    public IEnumerator buffAnimation()
    {
        while (TimePassed != TimeOfEffect)
        {
            yield return new WaitForEndOfFrame();
        }

        player.buffs.Remove (this);
        yield break;
    }
}

/*
 * Carries the data of one attack to a target's HitDamage: the enemy object, damage, crit and evade
 * flags, weapon class, kind of hit and whether the target falls.
 */
using UnityEngine;

public class AttackInfo
{
    public AttackInfo()
    {

    }

    /// <summary>
    /// Copies every property except crit and critDamage, which keep their defaults.
    /// </summary>
    public AttackInfo(AttackInfo atInfo)
    {
        this.enemy      = atInfo.enemy;
        this.evade      = atInfo.evade;
        this.damage     = atInfo.damage;
        this.weaponClass= atInfo.weaponClass;
        this.hitEnum    = atInfo.hitEnum;
        this.fall       = atInfo.fall;
    }

    public IngameObject enemy { get; set; }
    public bool crit { get; set;}
    public bool evade { get; set; }
    public int damage { get; set;}
    public float critDamage;

    public Weapons.WeaponClasses weaponClass { get; set; }
    public enum HitEnum { Non,One_Shot, BurstShot, Rocket }
    public HitEnum hitEnum { get; set; }
    public bool fall { get; set; }
}

/*
 * Fires a two-barrel weapon. UseWeapon starts a coroutine that, for each of shotCount rounds,
 * spawns one projectile at each muzzle and pushes both at the target. A missed shot is aimed at a
 * point beside the target. A second coroutine waits until the projectiles report a finished shot
 * through HitCount, then sets attackEnded. Awake loads the weapon's stats from BalanceManager.
 * ResultDamage rolls a critical hit and works out the damage into AttackInfo.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DroneWeapon : Weapons
{
    [SerializeField]
    public Transform pushPosition1, pushPosition2;

    [SerializeField]
    private int maxBoolet;

    [SerializeField]
    private GameObject boolet;
    private int currentCountBoolets;

    public GameObject Boolet
    {
        get
        {
            return boolet;
        }

        set
        {
            boolet = value;
        }
    }

    public int ShotCount
    {
        get
        {
            return shotCount;
        }
    }

    [SerializeField]
    [Header("FireArm:")]
    float timeWait = 0.5f;
    [SerializeField]
    float booletSpeed = 1.0f;

    [SerializeField]
    int shotCount = 1;


    public int MaxBoolet
    {
        get
        {
            return maxBoolet;
        }
    }

    /// <summary>
    /// Fills the magazine to maxBoolet. Firing lowers the count by one per round, not per
    /// projectile.
    /// </summary>
    public void Recharge()
    {
        currentCountBoolets = maxBoolet;
    }

    public int CurrentCountBoolets
    {
        get
        {
            return currentCountBoolets;
        }
    }

    void Awake()
    {
        classes = WeaponClasses.FireArm;

        // Each stat is requested under a key built from the turretWeapon value, together with a
        // shared default key and a literal value.
        deltaBasic = BalanceManager.Instance.GetFloatValue("Weapon." + turretWeapon.ToString() + ".deltaBasic", "Default.Weapon.deltaBasic", 0.25f);
        rangeModifier = BalanceManager.Instance.GetFloatValue("Weapon." + turretWeapon.ToString() + ".rangeModifier", "Default.Weapon.rangeModifier", 0.5f);
        weaponDamageMaxBasic = BalanceManager.Instance.GetFloatValue("Weapon." + turretWeapon.ToString() + ".weaponDamageMaxBasic", "Default.Weapon.weaponDamageMaxBasic", 30f);
        weaponCritChanceModifier = BalanceManager.Instance.GetFloatValue("Weapon." + turretWeapon.ToString() + ".weaponCritChanceModifier", "Default.Weapon.weaponCritChanceModifier", 0.2f);
        weaponCritPower = BalanceManager.Instance.GetFloatValue("Weapon." + turretWeapon.ToString() + ".weaponCritPower", "Default.Weapon.weaponCritPower", 1.5f);

        ActionPoints = BalanceManager.Instance.GetIntValue("Weapon." + turretWeapon.ToString() + ".ActionPoints", "Default.Weapon.ActionPoints", 4);
    }

    /// <summary>
    /// The base call runs first, and the hit counter is then reset so that the end-of-attack wait
    /// starts from zero. The coroutine is started by its name.
    /// </summary>
    public override void UseWeapon(Player player, IngameObject target, bool evade)
    {
        
        base.UseWeapon(player, target, evade);
     HitCount = 0;
        attackEnded = false;
        StartCoroutine("PushBoolets");
    }

    IEnumerator PushBoolets()
    {
        HitCount = 0;
        attackEnded = false;
        // Stop then Play restarts each muzzle particle system from its beginning.
        if (particle != null)
        {
            particle.GetComponent<ParticleSystem>().Stop();
            particle.GetComponent<ParticleSystem>().Play();
        }
        if (particle2 != null)
        {
            particle2.GetComponent<ParticleSystem>().Stop();
            particle2.GetComponent<ParticleSystem>().Play();
        }

        // Started before the first projectile is spawned. It needs only one HitCount, so
        // attackEnded can become true while later rounds are still waiting to fire.
        StartCoroutine(WaitForBulletsToDissapear());

        for (int i = 0; i < shotCount; i++)
        {
            GameObject go1 = Instantiate(boolet, pushPosition1.position, pushPosition1.rotation) as GameObject;
            GameObject go2 = Instantiate(boolet, pushPosition2.position, pushPosition2.rotation) as GameObject;

            Boolet booletClass1 = go1.GetComponent<Boolet>();
            booletClass1.player = player;

            Boolet booletClass2 = go2.GetComponent<Boolet>();
            booletClass2.player = player;

            float target_height = target.gameObject.GetComponent<Collider>().bounds.size.y;
            float miss_delta = ((target.gameObject.GetComponent<Collider>().bounds.size.x + target.gameObject.GetComponent<Collider>().bounds.size.z) / 4) * 1.2f;


            // A hit sends both projectiles to the target's hit point with hit set. The target's
            // own reaction is then handled by Boolet.
            if (!evade)
            {

                booletClass1.Push(player, target.HitPosition.position, target, booletSpeed, true);
                booletClass2.Push(player, target.HitPosition.position, target, booletSpeed, true);
            }
            else
            {
                float evasionVec = 0;
                // Range(0, 2) on integers returns 0 or 1, so a miss lands 0.3 units to one side or
                // the other along the target's right axis.
                int rnd = UnityEngine.Random.Range(0, 2);
                switch (rnd)
                {
                    case 0:
                        evasionVec = 0.3f;
                        break;
                    case 1:
                        evasionVec = -0.3f;
                        break;
                }

                Vector3 targetDirection = target.HitPosition.position + target.HitPosition.right * evasionVec - pushPosition1.position;

                // The mask keeps every layer except layer 9.
                int layerMask = 1 << 9;
                layerMask = ~layerMask;

                RaycastHit hit;
                // The ray starts at the first muzzle and reaches 1.7 times the attack range. If
                // something blocks it, both projectiles stop at that surface.
                if (Physics.Raycast(new Ray(pushPosition1.position, targetDirection), out hit, player.resultParams.attackRange * 1.7f, layerMask))
                {
                    booletClass1.Push(player, hit.point, target, booletSpeed, false);
                    booletClass2.Push(player, hit.point, target, booletSpeed, false);
                }
                else
                {
                    // With nothing hit, the aim point is the offset point plus the
                    // muzzle-to-offset vector, so it lies as far beyond the target as the muzzle
                    // is in front of it. Example: muzzle (0,0,0) and offset point (5,0,0) give
                    // (10,0,0). Fade is set, so no impact effect plays.
                    booletClass1.Push(player, target.HitPosition.position + target.HitPosition.right * evasionVec + targetDirection, target, booletSpeed, false, true);
                    booletClass2.Push(player, target.HitPosition.position + target.HitPosition.right * evasionVec + targetDirection, target, booletSpeed, false, true);
                }
            }

            currentCountBoolets--;
            // There is no wait after the last round. For example, with shotCount 3 the coroutine
            // waits twice.
            if ((i + 1) != shotCount)
                yield return new WaitForSeconds(timeWait);
        }
    }

    /// <summary>
    /// HitCount is raised by Boolet when a projectile ends its flight. This coroutine checks it
    /// once per frame.
    /// </summary>
    IEnumerator WaitForBulletsToDissapear()
    {
        while (HitCount < 1)
        {
            yield return new WaitForEndOfFrame();
        }
        attackEnded = true;
    }

    /// <summary>
    /// Fills attackInfo for one attack. The animation-type fields are set only when player is not
    /// null. Enemy and weaponClass are overwritten at the end with _player and classes.
    /// </summary>
    public override void ResultDamage(ref AttackInfo attackInfo, Player _player, IngameObject _target)
    {
        if (player != null)
        {
            attackInfo.weaponClass = this.classes;
            attackInfo.enemy = player;
            attackInfo.evade = evade;
            if (WeaponAnimationType == WeaponAnimation.Machine_Gun)
            {
                attackInfo.hitEnum = AttackInfo.HitEnum.BurstShot;
            }
            else if (_player.playerInventory.currentWeapon.WeaponAnimationType == WeaponAnimation.Rocket || _player.playerInventory.currentWeapon.WeaponAnimationType == WeaponAnimation.Granat_Gun)
            {
                attackInfo.hitEnum = AttackInfo.HitEnum.Rocket;
            }
            else
            {
                attackInfo.hitEnum = AttackInfo.HitEnum.One_Shot;
            }
            attackInfo.fall = _player.playerInventory.currentWeapon.Fall;
        }

        // With no target, armor starts at 0. Penetration lowers it, and the result is clamped at 0
        // so penetration never adds damage.
        float armor = 0;
        if (_target != null)
        {
            armor = _target.resultParams.damageReduction;
        }

        armor -= _player.resultParams.armorPenetration;
        if (armor < 0)
            armor = 0;
        
        float crit = UnityEngine.Random.Range(0.0f, 1.0f);
        bool crited = false;
        // The roll is uniform in [0,1], so a critChance of 0.25 crits about a quarter of the time.
        // Here the crit is only flagged, and critDamage is passed along with it rather than
        // applied.
        if (crit <= _player.resultParams.critChance)
        {
            crited = true;
        }

        attackInfo.crit = crited;
        attackInfo.critDamage = _player.resultParams.critDamage;

        // The cast truncates toward zero. Example: damage 30, damageAdd 0, damageReduction 0.3,
        // armorPenetration 0.1 give armor 0.2. With damageMultiplier 1, (30 + 0) * 0.8 * 1 = 24.
        attackInfo.damage = (int)((damage + _player.resultParams.damageAdd) * (1 - armor) * _player.resultParams.damageMultiplier);

        attackInfo.enemy = _player;
        attackInfo.weaponClass = classes;
    }


}

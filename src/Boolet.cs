/*
 * Moves a projectile in a straight line from where it was launched toward a fixed target point,
 * and spawns an impact effect when it gets there. Nothing moves until Push supplies the target,
 * the speed and whether the shot hits. Update then steps the projectile every frame. Every way a
 * flight can end adds to HitCount on the current player's weapon, and DroneWeapon waits on that
 * count to mark its attack as finished. The static evade flag is shared by all projectiles, so a
 * volley of several projectiles reacts near the target only once.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class Boolet : MonoBehaviour
{
    [SerializeField]
    private float speed = 3.0f;
    public float maxTime = 1.5f;
    private Vector3 target;
    private IngameObject targetPlayer;
    private bool push;
    [SerializeField] private bool energetic;

    private Vector3 initialPosition;
    private float time;

    Player _player;

    public Player player
    {
        get;
        set;
    }

    /// <summary>
    /// Runs on Instantiate, before Push, and picks the impact prefab. Unity adds "(Clone)" to the
    /// names of instantiated objects, so only the two blue projectiles match a case, and every
    /// other projectile uses the metal impact prefab. An energetic projectile takes its effect from
    /// the SkillsManager instead.
    /// </summary>
    void Awake()
    {
        if (energetic)
        {
            effect = GameManager.instance.GetComponent<SkillsManager>().UppercutHit;
            return;
        }

        switch (gameObject.name)
        {
            case "blueBoolet(Clone)":
                effect = Resources.Load("Prefabs/VFX/blueExplosion") as GameObject;
                break;
            case "blueWave(Clone)":
                effect = Resources.Load("Prefabs/VFX/blueExplosion") as GameObject;
                break;
            default:
                effect = Resources.Load("Prefabs/VFX/metalImpact") as GameObject;
                break;
        }
    }

    Vector3 directionToTarget;
    float distanceToTarget;

    /// <summary>
    /// Shared by every projectile: once any one of them runs the near-target block, the others skip
    /// it.
    /// </summary>
    public static bool evadeAnimationTrigered = false;
    private bool hit;
    private bool fade;

    private event Action<Transform> eventEndAttack;

    private bool destroy;

    private GameObject effect;

    private static Dictionary<string, int> primaryLookup;
    private static Dictionary<string, int> secondaryLookup;

    void Update()
    {
        if (push)
        {
            time += Time.deltaTime;
            // Stays positive while the target point is still ahead along the launch direction, and
            // turns negative once the projectile overshoots. Example: launched from (0,0,0) at
            // (10,0,0), at x = 10.2 the remainder normalizes to (-1,0,0), the dot is -1, so the
            // impact branch runs.
            if (Vector3.Dot((target - transform.position).normalized, directionToTarget) > 0)
            {
                transform.position += directionToTarget * Time.deltaTime * speed;
                // With no target object the shot is counted and the projectile removed at once.
                // The destroy flag stops it from being counted a second time.
                if (targetPlayer == null && !destroy)
                {
                    destroy = true;
                    TurnManager.instance.GetCurrPlayer().playerInventory.currentWeapon.GetComponent<Weapons>().HitCount++;
                    Destroy(gameObject);
                    return;
                }
                else
                {
                    // A squared distance under 9 means the projectile is within 3 units of the
                    // target's hit point.
                    if (Vector3.SqrMagnitude(targetPlayer.HitPosition.position - transform.position) < 9)
                    {
                        if (!hit && !evadeAnimationTrigered)
                        {
                            evadeAnimationTrigered = true;
                            TurnManager.instance.GetCurrPlayer().playerInventory.currentWeapon.GetComponent<Weapons>().HitCount++;

                            // The evade goes left when the actual direction of travel from the
                            // launch point is more than 20 degrees off the aimed direction.
                            bool left = false;
                            Vector3 targetDir = (transform.position - initialPosition).normalized;
                            if (Vector3.Angle(targetDir, directionToTarget.normalized) > 20.0f)
                            {
                                left = true;
                            }
                            targetPlayer.Evade(left);
                        }
                        if (hit && !evadeAnimationTrigered)
                        {
                            evadeAnimationTrigered = true;
                            TurnManager.instance.GetCurrPlayer().playerInventory.currentWeapon.GetComponent<Weapons>().HitCount++;
                        }
                    }
                }
            }
            else
            {
                // The impact runs only once. A fade shot skips the effect but still snaps to the
                // target, counts and is destroyed.
                if (!destroy)
                {
                    if (!fade)
                    {
                        switch (gameObject.name)
                        {
                            case "blueBoolet(Clone)":
                                Instantiate(effect, target, Quaternion.identity);
                                break;
                            case "blueWave(Clone)":
                                Instantiate(effect, target, Quaternion.identity);
                                break;
                            default:
                                // The effect is first parented to the projectile so it takes its
                                // position and rotation, tilted -90 degrees on X. It is then
                                // detached so it outlives the projectile, and removed after 2
                                // seconds.
                                GameObject obj1 = Instantiate(effect);
                                obj1.transform.parent = gameObject.transform;
                                obj1.transform.localPosition = Vector3.zero;
                                obj1.transform.localEulerAngles = new Vector3(-90, 0, 0);
                                obj1.transform.parent = null;

                                Destroy(obj1, 2.0f);
                                break;
                        }
                    }
                    transform.position = target;
                    destroy = true;
                    TurnManager.instance.GetCurrPlayer().playerInventory.currentWeapon.GetComponent<Weapons>().HitCount++;
                    Destroy(gameObject);
                }
            }
            // A lifetime cap that ends the flight whatever the branches above did.
            if (time > maxTime)
            {
                TurnManager.instance.GetCurrPlayer().playerInventory.currentWeapon.GetComponent<Weapons>().HitCount++;
                Destroy(gameObject);
            }
        }
    }

    /// <summary>
    /// Starts the flight and must be called after instantiation. The speed argument replaces the
    /// serialized speed. When hit is false, approaching the target makes the target evade. The
    /// direction is fixed here, so later movement of the target is not followed.
    /// </summary>
    public void Push(Player player, Vector3 target, IngameObject targetObj, float speed, bool hit, bool fade = false)
    {
        player.playerInventory.currentWeapon.PlaySound();
        initialPosition = transform.position;
        this.target = target;
        this.speed = speed;
        this._player = player;
        this.hit = hit;
        this.fade = fade;
        targetPlayer = targetObj;
        directionToTarget = (target - initialPosition).normalized;
        distanceToTarget = Vector3.Distance(target, initialPosition);
        time = 0;
        push = true;
        // The laser effects draw toward the target point, so they receive it as well.
        if (gameObject.name == "BlueLaser(Clone)")
        {
            gameObject.GetComponent<LaserController>().point = target;
            transform.GetChild(0).GetComponent<LaserEffect>().point = target;
            transform.GetChild(1).GetComponent<LaserEffect>().point = target;
        }
    }


}

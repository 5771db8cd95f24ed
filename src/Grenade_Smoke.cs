/*
 * Flies a smoke grenade to its tile and then leaves a smoke cloud that lasts a set number of
 * turns. Init saves the start point, unparents the grenade and starts anim. That coroutine follows
 * the shared arc, plays the sound and burst on landing, and sizes the smoke particle box and the
 * areaOfEffect collider from the radius. It then checks the turn counter every frame and destroys
 * the smoke and the grenade once TimeToLive turns have passed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Grenade_Smoke : MonoBehaviour
{
    public ParticleSystem explosion;
    public Collider areaOfEffect;

    GameObject smoke;
    float lerp_coef_normalized;
    Vector3 start_pos;
    Tile targetTile;
    float all_distance;
    int turnStart;
    float speed = 7;
    int TimeToLive = 2;
    // Use this for initialization
    void Awake()
    {
        speed = BalanceManager.Instance.GetF("ActiveItem.GrenadeSmokeActiveItem.flySpeed", 7f);
        // The lifetime is counted in turns, not seconds (default 2).
        TimeToLive = BalanceManager.Instance.GetI("ActiveItem.GrenadeSmokeActiveItem.TimeToLive", 2);
        lerp_coef_normalized = 0;
    }
    public void Init(Tile targetTile)
    {
        this.targetTile = targetTile;
        start_pos = transform.position;
        transform.parent = null;
        all_distance = Vector3.Distance(transform.position, targetTile.transform.position);

        StartCoroutine(anim());
    }
    IEnumerator anim()
    {
        // The loop ends when the clamped Lerps put the grenade within 0.1 units of the tile.
        while (Vector3.SqrMagnitude(transform.position - targetTile.transform.position) > 0.01f)
        {
            lerp_coef_normalized += Time.deltaTime * speed;
            transform.position = Vector3.Lerp(start_pos, targetTile.transform.position, lerp_coef_normalized);
            transform.position = new Vector3(transform.position.x, Mathf.Lerp(start_pos.y, targetTile.transform.position.y, lerp_coef_normalized * lerp_coef_normalized), transform.position.z);
            yield return new WaitForEndOfFrame();
        }

        SFXManager.PlaySFX("GrenadeExplosion_Smoke", gameObject.transform);

        explosion.Play();
        // The float radius is truncated, so 3 gives 3 but 2.5 would give 2.
        int size = (int) BalanceManager.Instance.GetF("ActiveItem.GrenadeSmokeActiveItem.radius", 3f);

        smoke = Instantiate(GameManager.instance.GetComponent<SkillsManager>().Smoke) as GameObject;
        smoke.transform.position = transform.position + new Vector3(0, 0.5f, 0);

        var shapeModule = smoke.GetComponent<ParticleSystem>().shape;
        // The box spans the diameter: with size 3 it is 6 × 6 × 3.
        shapeModule.box = new Vector3(size * 2, size * 2, 3);

        smoke.GetComponent<ParticleSystem>().Play();
        turnStart = TurnManager.instance.GetTurnNumber();

        transform.rotation = Quaternion.identity;

        // The collider is scaled to the same 6-unit footprint (for size 3) and is 10 units tall.
        areaOfEffect.transform.localScale = new Vector3(size * 2, 10, size * 2);

        while (true)
        {
            // For example, smoke thrown on turn 10 with TimeToLive 2 is removed once the turn
            // number reaches 12.
            if (TurnManager.instance.GetTurnNumber() - turnStart >= TimeToLive)
            {
                Destroy(smoke);
                Destroy(gameObject);
                yield break;
            }
            yield return new WaitForEndOfFrame();
        }
    }
}

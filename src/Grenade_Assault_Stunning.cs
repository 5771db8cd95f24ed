/*
 * Flies a stunning assault grenade to its tile and then both damages and stuns the players near
 * it. Init records the start, detaches the grenade and runs anim. The flight uses the same arc as
 * the other grenades. On landing it plays the sound, shows a stun effect and waits one second
 * before exploding. It applies reduced damage and adds Grenade_Assault_Stunning_Debuff to players
 * inside the radius. Finally it hides the mesh and shows the decal.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Grenade_Assault_Stunning : MonoBehaviour
{
    public ParticleSystem explosion;
    public GameObject ExplosionDecail;
    float lerp_coef_normalized;
    Vector3 start_pos;
    Tile targetTile;
    float all_distance;
    float speed = 7;
    // Use this for initialization
    void Awake()
    {
        // At the default speed of 7, progress reaches 1 and the grenade lands in roughly 0.14 s.
        speed = BalanceManager.Instance.GetF("ActiveItem.GrenadeAssaultStunningActiveItem.flySpeed", 7f);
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
        // The loop exits once the clamped Lerps have placed the grenade within 0.1 units of the
        // tile.
        while (Vector3.SqrMagnitude(transform.position - targetTile.transform.position) > 0.01f)
        {
            lerp_coef_normalized += Time.deltaTime * speed;
            transform.position = Vector3.Lerp(start_pos, targetTile.transform.position, lerp_coef_normalized);
            transform.position = new Vector3(transform.position.x, Mathf.Lerp(start_pos.y, targetTile.transform.position.y, lerp_coef_normalized * lerp_coef_normalized), transform.position.z);
            yield return new WaitForEndOfFrame();
        }

        SFXManager.PlaySFX("GrenadeExplosion_Assault_Stunning", gameObject.transform);

        // The effect is raised 0.3 units above the landing point and destroyed after 4 seconds,
        // whether or not the coroutine is still running.
        GameObject explosionFX = GameObject.Instantiate(
            GameManager.instance.GetComponent<SkillsManager>().StunningGrenadeExplosion,
            transform.position + Vector3.up * 0.3f,
            transform.rotation) as GameObject;
        GameObject.Destroy(explosionFX, 4f);
        // Damage is applied one second after the stun effect appears.
        yield return new WaitForSeconds(1f);
        explosion.Play();
        AttackInfo atInfo = new AttackInfo();

        // At level 5 this gives 30 + 12.5 = 42.5, which truncates to 42 before the percentage
        // below.
        atInfo.damage = (int)(
            BalanceManager.Instance.GetI("ActiveItem.GrenadeAssaultStunningActiveItem.startDamage", 30) +
            BalanceManager.Instance.GetF("ActiveItem.GrenadeAssaultStunningActiveItem.perLvlDamage", 2.5f) *
            TurnManager.instance.GetCurrPlayer().lvl);

        // Continuing the example, 42 × 0.8 = 33.6, which truncates to 33 damage.
        atInfo.damage = (int)(atInfo.damage * BalanceManager.Instance.GetF("ActiveItem.GrenadeAssaultStunningActiveItem.damagePercent", 0.8f));

        var _hitedPlayers = new List<Player>();

        float _radius = BalanceManager.Instance.GetF("ActiveItem.GrenadeAssaultStunningActiveItem.radius", 3f);
        foreach (Player player in TurnManager.instance.GetPlayersList().ToArray())
        {
            if (player != null && Vector3.SqrMagnitude(player.transform.position - transform.position) < _radius * _radius)
            {
                player.HitDamage(atInfo);
                // Only players caught by this distance pass are stunned. Players found only by the
                // collider pass take damage without the debuff.
                player.debuffs.Add(new Grenade_Assault_Stunning_Debuff(player.gameObject));
                _hitedPlayers.Add(player);
            }
        }

        var _cols = Physics.OverlapSphere(transform.position, _radius);

        for (int i = 0; i < _cols.Length; i++)
        {
            if (_cols[i] != null)
            {
                var _pl = _cols[i].GetComponent<Player>();
                // The list check keeps a player from being damaged twice when both passes find
                // them.
                if (_pl != null && _hitedPlayers != null && !_hitedPlayers.Contains(_pl))
                {
                    _pl.HitDamage(atInfo);
                    _hitedPlayers.Add(_pl);
                }
            }
        }
        transform.rotation = Quaternion.identity;
        yield return new WaitForSeconds(0.1f);
        GetComponent<MeshRenderer>().enabled = false;
        ExplosionDecail.SetActive(true);
    }
}

/*
 * Moves a thrown assault grenade onto its target tile and then damages players around it. Init
 * stores the start position, unparents the grenade from the hand and starts anim. That coroutine
 * steps the flight each frame and plays the sound and particles on arrival. It then damages
 * players inside the radius, each at most once, and after a short pause hides the mesh and shows
 * the decal.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Grenade_Assault : MonoBehaviour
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
        // Progress per second: at the default of 7 the flight lasts about 1/7 s, whatever the
        // distance.
        speed = BalanceManager.Instance.GetF("ActiveItem.GrenadeAssault.flySpeed", 7f);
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
        // Both Lerps clamp their factor to 1, so once progress passes 1 the grenade sits on the
        // tile and this 0.1-unit check ends the loop.
        while (Vector3.SqrMagnitude(transform.position - targetTile.transform.position) > 0.01f)
        {
            lerp_coef_normalized += Time.deltaTime * speed;
            transform.position = Vector3.Lerp(start_pos, targetTile.transform.position, lerp_coef_normalized);
            // Height follows the squared factor. At 0.5 the grenade is halfway across but only a
            // quarter of the way down or up.
            transform.position = new Vector3(transform.position.x, Mathf.Lerp(start_pos.y, targetTile.transform.position.y, lerp_coef_normalized * lerp_coef_normalized), transform.position.z);
            yield return new WaitForEndOfFrame();
        }

        SFXManager.PlaySFX("GrenadeExplosion_Assault", gameObject.transform);

        explosion.Play();
        AttackInfo atInfo = new AttackInfo();

        // The level is that of the player whose turn it is at detonation. For example, level 5
        // gives 30 + 2.5 × 5 = 42.5, truncated to 42.
        atInfo.damage = (int)(
            BalanceManager.Instance.GetI("ActiveItem.GrenadeAssault.startDamage", 30) +
            BalanceManager.Instance.GetF("ActiveItem.GrenadeAssault.perLvlDamage", 2.5f) * TurnManager.instance.GetCurrPlayer().lvl);
        Log.Write("MMMMMMMEGDA DAMAGE:" + atInfo.damage, "size=20", "color=red");


        var _hitedPlayers = new List<Player>();

        float _radius = BalanceManager.Instance.GetF("ActiveItem.GrenadeAssault.radius", 3f);
        // Squared distances are compared, so the radius is squared too (default 9). Each player
        // hit here is recorded for the collider pass.
        foreach (Player player in TurnManager.instance.GetPlayersList().ToArray())
        {
            if (player != null && Vector3.SqrMagnitude(player.transform.position - transform.position) < _radius * _radius)
            {
                player.HitDamage(atInfo);
                _hitedPlayers.Add(player);
            }
        }

        // The physics pass catches any Player colliders in the sphere, and Contains skips players
        // already damaged above.
        var _cols = Physics.OverlapSphere(transform.position, _radius);

        for (int i = 0; i < _cols.Length; i++)
        {
            if (_cols[i] != null)
            {
                var _pl = _cols[i].GetComponent<Player>();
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
        if (ExplosionDecail != null)
        {
            ExplosionDecail.SetActive(true);
        }
    }
}

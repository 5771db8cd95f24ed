/*
 * Flies a stun grenade to its tile and stuns nearby players without damaging them. Init records
 * the start, detaches from the hand and runs anim. That coroutine moves the grenade along the
 * shared arc, spawns the stun explosion effect and waits one second. It then plays the sound and
 * adds Grenade_Stunning_Debuff to each player inside the radius. Finally it hides the mesh after a
 * tenth of a second.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Grenade_Stunning : MonoBehaviour
{
    public ParticleSystem explosion;

    float lerp_coef_normalized;
    Vector3 start_pos;
    Tile targetTile;
    float all_distance;
    float speed = 7;
    // Use this for initialization
    void Awake()
    {
        // With the default of 7, the lerp factor reaches 1 after about 0.14 s.
        speed = BalanceManager.Instance.GetF("ActiveItem.GrenadeStunningActiveItem.flySpeed", 7f);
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
        // Because both Lerps clamp at 1, the grenade reaches the tile and this distance test ends
        // the loop.
        while (Vector3.SqrMagnitude(transform.position - targetTile.transform.position) > 0.01f)
        {
            lerp_coef_normalized += Time.deltaTime * speed;
            transform.position = Vector3.Lerp(start_pos, targetTile.transform.position, lerp_coef_normalized);
            transform.position = new Vector3(transform.position.x, Mathf.Lerp(start_pos.y, targetTile.transform.position.y, lerp_coef_normalized * lerp_coef_normalized), transform.position.z);
            yield return new WaitForEndOfFrame();
        }

        // display effect FX
        GameObject explosionFX = GameObject.Instantiate(
            GameManager.instance.GetComponent<SkillsManager>().StunningGrenadeExplosion,
            transform.position + Vector3.up * 0.3f,
            transform.rotation) as GameObject;
        GameObject.Destroy(explosionFX, 4f);

        // The stun is applied one second after the effect appears.
        yield return new WaitForSeconds(1f);

        SFXManager.PlaySFX("GrenadeExplosion_Stunning", gameObject.transform);

        foreach (Player player in TurnManager.instance.GetPlayersList().ToArray())
        {
            if (player != null)
            {
                // The radius is re-read for each player. With the default 3, the squared check
                // below passes when the distance is under 3, that is, a squared distance under 9.
                float _radius = BalanceManager.Instance.GetF("ActiveItem.GrenadeStunningActiveItem.radius", 3f);
                if (Vector3.SqrMagnitude(player.transform.position - transform.position) < _radius * _radius)
                {
                    // No damage is dealt here; the debuff is the grenade's only effect.
                    player.debuffs.Add(new Grenade_Stunning_Debuff(player.gameObject));
                }
            }
        }
        transform.rotation = Quaternion.identity;
        yield return new WaitForSeconds(0.1f);
        GetComponent<MeshRenderer>().enabled = false;
    }
}

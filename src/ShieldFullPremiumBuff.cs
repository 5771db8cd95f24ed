/*
 * Same shield buff as ShieldFullBuff under its own skill name, and it logs its start. The
 * constructor attaches the shield effect under Root, flashes a light at Spine and sets the shield
 * to a percentage of max HP. It then starts a per-frame coroutine that removes the buff once
 * TimePassed equals TimeOfEffect or the shield is spent. At the end, the cooldown reset looks up
 * both an inventory item and a balance key named ShieldFullPremiumBuff.
 */
using System.Collections;

using UnityEngine;
using UnityEngine.EventSystems;

public class ShieldFullPremiumBuff : BuffSkill
{
    private GameObject buff_effect;
    private GameObject _player;
    public int shieldHP;
    public int shieldMaxHP;

    public ShieldFullPremiumBuff(GameObject player, int shieldAmount)
    {
        Log.Write("Premium shield buff started!");
        _player = player;
        skillName = "ShieldFullPremiumBuff";
        TimeOfEffect = 9999;
        TimePassed = 0;

        Transform _root = FindChild(player.transform, "Root");
        buff_effect = (Instantiate(GameManager.instance.GetComponent<SkillsManager>().Shield, _root.position, Quaternion.identity)) as GameObject;
        buff_effect.transform.parent = _root;

        Transform _new_position = FindChild(player.transform, "Spine");
        GameObject multilight = (Instantiate(GameManager.instance.GetComponent<SkillsManager>().multiLight, _new_position.position, Quaternion.identity)) as GameObject;
        multilight.GetComponent<ParticleSystem>().startSize = 4f;
        multilight.GetComponent<ParticleSystem>().startColor = Color.cyan;
        multilight.GetComponent<ParticleSystem>().Stop();
        multilight.GetComponent<ParticleSystem>().Play();
        Destroy(multilight, 1f);

        // A percent of MaxHP truncated to int; e.g. 10 with MaxHP 95 gives 9.5, stored as 9. Both
        // fields start at 0.
        shieldMaxHP += (int)(shieldAmount / 100f * _player.GetComponent<Player>().resultParams.MaxHP);
        shieldHP += shieldMaxHP;

        SFXManager.PlaySFX("ActiveItem_Cycle_Shield", _new_position);

        CoroutineExecutor.instance.Execute(buffAnimation());
    }

    /// <summary>
    /// Falls back to the IngameObject's HitPosition and then to the parent when no transform with
    /// that name exists among the active hierarchy.
    /// </summary>
    private Transform FindChild(Transform _parent, string _name)
    {
        Transform[] _transform = _parent.GetComponentsInChildren<Transform>();
        Transform _result = null;
        for (int i = 0; i < _transform.Length; i++)
        {
            if (_transform[i].name == _name)
            {
                return _transform[i];
            }
        }
        _result = _parent.GetComponent<IngameObject>().HitPosition;
        if (_result == null)
        {
            _result = _parent;
        }
        return _result;
    }

    public override void use(Player player)
    {
        return;
    }

    public override void useEveryTurn(Player player)
    {
        return;
    }

    public IEnumerator buffAnimation()
    {
        // Checked every frame rather than per turn, so the buff is removed on the first frame
        // after shieldHP reaches zero.
        while (TimePassed != TimeOfEffect && shieldHP > 0)
        {
            yield return new WaitForEndOfFrame();
        }
        _player.GetComponent<Player>().buffs.Remove(this);

        if (_player.GetComponent<Player>().playerInventory.GetActiveItemByName("ShieldFullPremiumBuff") != null)
        {
            _player.GetComponent<Player>().playerInventory.GetActiveItemByName("ShieldFullPremiumBuff").cooldown = BalanceManager.Instance.GetI("ActiveItem.ShieldFullPremiumBuff.cooldownMax", 3) + 1;
        }

        SFXManager.PlaySFX("ShieldFullbuff_effect", _player.transform);
        Destroy(buff_effect);
    }
}

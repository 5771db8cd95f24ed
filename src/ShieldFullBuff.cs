/*
 * Shield buff worth a percentage of the player's max HP; the constructor spawns its effects. use
 * and useEveryTurn do nothing. Instead, a coroutine on CoroutineExecutor polls every frame until
 * TimePassed equals TimeOfEffect or shieldHP is no longer positive. It then removes the buff from
 * the player and resets the ShieldFullItem cooldown if that item is still in the inventory. Last,
 * it plays the end sound and destroys the shield effect.
 */
using System.Collections;

using UnityEngine;
using UnityEngine.EventSystems;

public class ShieldFullBuff : BuffSkill
{
    private GameObject buff_effect;
    private GameObject _player;
    public int shieldHP;
    public int shieldMaxHP;

    public ShieldFullBuff(GameObject player, int shieldAmount)
    {
        _player = player;
        skillName = "ShieldFullBuff";
        // With 9999 here, the buff ends only when TimePassed reaches that value or when the shield
        // runs out.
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

        // Both fields start at 0, so each ends up as shieldAmount percent of MaxHP, truncated;
        // e.g. 10 with MaxHP 250 gives 25.
        shieldMaxHP += (int)(shieldAmount / 100f * _player.GetComponent<Player>().resultParams.MaxHP);
        shieldHP += shieldMaxHP;

        SFXManager.PlaySFX("ActiveItem_Cycle_Shield", _new_position);

        CoroutineExecutor.instance.Execute(buffAnimation());
    }

    /// <summary>
    /// Returns the first transform in the hierarchy with that name, searching the parent and its
    /// active children. Failing that it returns the IngameObject's HitPosition, and if that is
    /// null, the parent itself.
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
        while (TimePassed != TimeOfEffect && shieldHP > 0)
        {
            yield return new WaitForEndOfFrame();
        }
        _player.GetComponent<Player>().buffs.Remove(this);

        if (_player.GetComponent<Player>().playerInventory.GetActiveItemByName("ShieldFullItem") != null)
        {
            // The cooldown becomes cooldownMax plus one; e.g. the default 3 gives 4.
            _player.GetComponent<Player>().playerInventory.GetActiveItemByName("ShieldFullItem").cooldown = BalanceManager.Instance.GetI("ActiveItem.ShieldFullItem.cooldownMax", 3) + 1;
        }

        SFXManager.PlaySFX("ShieldFullbuff_effect", _player.transform);
        Destroy(buff_effect);
    }
}

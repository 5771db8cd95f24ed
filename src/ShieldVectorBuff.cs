/*
 * Shield buff like ShieldFullBuff, but with the stronger shelter effect attached to the Spine
 * transform at a local offset. A coroutine on CoroutineExecutor polls every frame until TimePassed
 * equals TimeOfEffect or shieldHP is no longer positive. It then removes the buff and resets the
 * ShieldVectorItem cooldown without the extra one the full shields add. Last, it destroys the
 * effect and plays the end sound. ShieldVectorItem and ShieldVectorPremiumItem both create this
 * buff.
 */
using System.Collections;

using UnityEngine;
using UnityEngine.EventSystems;

public class ShieldVectorBuff : BuffSkill
{
    private GameObject buff_effect;
    private GameObject _player;
    public int shieldHP;
    public int shieldMaxHP;
    public float shieldCoef = 0.2f;

    public ShieldVectorBuff(GameObject player, int shieldAmount)
    {
        _player = player;
        skillName = "ShieldVectorBuff";
        TimeOfEffect = 9999;
        TimePassed = 0;

        Transform _new_position = FindChild(player.transform, "Spine");
        buff_effect = (Instantiate(GameManager.instance.GetComponent<SkillsManager>().Shelter_Buff_effect_Strong, _new_position.position, Quaternion.identity)) as GameObject;
        // Parenting first makes the rotation reset and the offset below local to Spine: 0.15 down
        // and 0.5 forward along its axes.
        buff_effect.transform.parent = _new_position;
        buff_effect.transform.localEulerAngles = new Vector3(0, 0, 0);
        buff_effect.transform.localPosition += new Vector3(0, -0.15f, 0.5f);
        SFXManager.PlaySFX("ShieldVectorbuff", player.transform);

        // The flash spawns at the effect's final position and is removed after 0.5 s.
        GameObject multilight = (Instantiate(GameManager.instance.GetComponent<SkillsManager>().multiLight, buff_effect.transform.position, Quaternion.identity)) as GameObject;
        multilight.GetComponent<ParticleSystem>().startColor = Color.cyan;
        multilight.GetComponent<ParticleSystem>().startSize = 4f;
        multilight.GetComponent<ParticleSystem>().startLifetime = 2f;
        multilight.GetComponent<ParticleSystem>().Stop();
        multilight.GetComponent<ParticleSystem>().Play();
        Destroy(multilight, 0.5f);

        // Both fields start at 0; e.g. shieldAmount 25 with MaxHP 120 gives 30 for each.
        shieldMaxHP += (int)(shieldAmount / 100f * _player.GetComponent<Player>().resultParams.MaxHP);
        shieldHP += shieldMaxHP;

        CoroutineExecutor.instance.Execute(buffAnimation());
    }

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

        if (_player.GetComponent<Player>().playerInventory.GetActiveItemByName("ShieldVectorItem") != null)
        {
            // Set to cooldownMax with no extra one; the default gives 3.
            _player.GetComponent<Player>().playerInventory.GetActiveItemByName("ShieldVectorItem").cooldown = BalanceManager.Instance.GetI("ActiveItem.ShieldVectorItem.cooldownMax", 3);
        }
        Destroy(buff_effect);
        SFXManager.PlaySFX("ShieldVectorbuff_effect", _player.transform);
    }
}

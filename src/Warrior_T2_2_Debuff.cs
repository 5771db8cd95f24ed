/*
 * Armor debuff on a player. On first application it attaches a looping effect to the neck bone,
 * lowers armor and recalculates stats, and a coroutine removes the effect once TimePassed reaches
 * TimeOfEffect. If the player already carries a debuff with the same name, that debuff's timer is
 * reset and its duration reloaded. This new instance then flags itself to be dropped from the
 * debuff list on its next use or useEveryTurn call.
 */
using System.Collections;
using UnityEngine;

public class Warrior_T2_2_Debuff : DebuffSkill
{
    private GameObject buff_effect;
    private GameObject _player;
    private Player playerClass;

    public Warrior_T2_2_Debuff(GameObject player)
    {
        skillName = "Warrior_T2_2_Debuff";
        if (player == null) { return; }
        _player = player;
        playerClass = player.GetComponent<Player>();
        TimeOfEffect = BalanceManager.Instance.GetI("Stormtrooper.Skill.T2.timeOf", 2);
        TimePassed = 0;

        var dd = player.GetComponent<Player>().getDebuffSkillByName(skillName);
        if (dd != null)
        {
            dd.TimePassed = 0;
            dd.TimeOfEffect = BalanceManager.Instance.GetI("Stormtrooper.Skill.T2.timeOf", 2);
            onDeleteDebuf = true;
        }
        else
        {
            Transform joint = FindChild(player.transform, "Neck");

            buff_effect = UnityEngine.Object.Instantiate(GameManager.instance.GetComponent<SkillsManager>().GoldLoop, joint.position, Quaternion.identity) as GameObject;
            buff_effect.transform.parent = joint;

            // Armor is lowered here once, when the debuff is applied; use() subtracts the same
            // balance amount again on each call.
            playerClass.resultParams.armor -= BalanceManager.Instance.GetI("Stormtrooper.Skill.T2.armorAmount", 50);
            playerClass.recalcStatsAndParams(true);
            CoroutineExecutor.instance.Execute(buffAnimation());
        }
    }

    private Transform FindChild(Transform _parent, string _name)
    {
        // GetComponentsInChildren includes _parent itself, so the first transform in that list
        // named _name wins. With no match it falls back to the IngameObject's HitPosition, then to
        // _parent.
        Transform[] childs = _parent.GetComponentsInChildren<Transform>();
        Transform res = null;
        for (int i = 0; i < childs.Length; i++)
        {
            if (childs[i].name == _name)
            {
                return childs[i];
            }
        }


        res = _parent.GetComponent<IngameObject>().HitPosition;

        if (res == null)
        {
            res = _parent;
        }

        return res;
    }

    public override void useEveryTurn(Player player)
    {
        // A duplicate instance removes itself here without applying anything.
        if (onDeleteDebuf && player != null)
        {
            player.debuffs.Remove(this);
            return;
        }
    }

    public override void use(Player player)
    {
        if (player == null) { return; }

        if (onDeleteDebuf)
        {
            player.debuffs.Remove(this);
            return;
        }

        player.resultParams.armor -= BalanceManager.Instance.GetI("Stormtrooper.Skill.T2.armorAmount", 50);
    }   
    public IEnumerator buffAnimation()
    {
        // Exact equality, polled once per frame: the loop ends only when TimePassed lands on
        // TimeOfEffect.
        while (TimePassed != TimeOfEffect)
        {
            yield return new WaitForEndOfFrame();
        }

        if (buff_effect != null) { UnityEngine.Object.Destroy(buff_effect); }

        yield break;
    }

}

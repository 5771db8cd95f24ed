/*
 * Debuff for an enemy caught by a mine. The constructor deals one hit at once, attaches a visual
 * effect under the target and starts a coroutine that removes the effect later. While the debuff
 * is active, use and useEveryTurn set the holder's action points to zero, but useEveryTurn spares
 * a target that was the current player when the debuff was made. If the target or the caster is
 * null, the constructor returns before setting anything.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;



public class Psy_T3_3_Debuff : DebuffSkill
{
    private GameObject buff_effect;
    private GameObject _target;
    private Player _player;
    private float weaponDamageCoef;
    private bool currentWalking;

    public Psy_T3_3_Debuff(GameObject target, Player player): base()
    {
        if (target == null || player == null)
        {
            return;
        }
        skillName = "Psy_T3_3_Debuff";
        _target = target;
        _player = player;
        // Duration is read from the same balance key as the skill's debuff-duration constant.
        TimeOfEffect            = BalanceManager.Instance.GetI ("MediumMaster.Skill.T3.debuffDuration", 1);
        TimePassed = 0;
        var oldDebuff = target.GetComponent<IngameObject>().getDebuffSkillByName(skillName);

        weaponDamageCoef        = BalanceManager.Instance.GetF ("MediumMaster.Skill.T3.damageFromNeiroPerc", 1.5f);


        // The effect is parented to a child named Root, or a fallback from FindChild, so it moves
        // with the target.
        Transform root = this.FindChild(target.transform, "Root");
        buff_effect = UnityEngine.Object.Instantiate(GameManager.instance.GetComponent<SkillsManager>().ExoSingularityEffect, root.position, Quaternion.identity) as GameObject;
        buff_effect.transform.parent = root;

        AttackInfo attackInfo = new AttackInfo();

        // Damage is first filled in by the caster's weapon interface and then scaled: 40 with
        // coefficient 1.5 gives 60, truncated by the cast.
        player.playerInventory.interf.ResultDamage(ref attackInfo, player, target.GetComponent<IngameObject>());

        
        Single randomizer = UnityEngine.Random.Range(0f, 1f);
        // In a networked game the roll is fixed at 1, so the outcome does not depend on a local
        // random draw.
        if (NetworkingDataCacheModel.instance != null && NetworkingDataCacheModel.instance.isNetworking == true) {
            randomizer = 1;
        }

        Boolean isCrit = false;

        if (randomizer <= player.playerInventory.interf.weaponCritChanceModifier)
        {
            isCrit = true;
        }

        attackInfo.crit = isCrit;
        attackInfo.critDamage = player.playerInventory.interf.weaponCritPower;
        attackInfo.damage = (Int32)(attackInfo.damage * weaponDamageCoef);
        attackInfo.crit = false;
        _target.GetComponent<IngameObject>().HitDamage(attackInfo);


        // Records whether the target was taking its turn at creation, so useEveryTurn leaves that
        // turn's action points alone.
        if (TurnManager.instance.GetCurrPlayer() == target.GetComponent<Player>())
        {
            currentWalking = true;
        }
        CoroutineExecutor.instance.Execute(buffAnimation());
	}

    /// <summary>
    /// Searches the transform and all its descendants for the first one with the given name. If
    /// none matches, it falls back to the target's HitPosition, then to the transform itself.
    /// </summary>
    Transform FindChild(Transform _parent, String _name) {
        Transform[] cyclinder = _parent.GetComponentsInChildren<Transform>();
        Transform result = null;
        for(int i = 0; i < cyclinder.Length; i++) {
            if (cyclinder[i].name == _name) {
                return cyclinder[i];
            }
        }
        result = _parent.GetComponent<IngameObject>().HitPosition;
        if (result == null) {
            result = _parent;
        }

        return result;
    }

    public override void useEveryTurn(Player target)
    {
        if (currentWalking == false && target != null)
        {
            target.actionPoints = 0;
        }
    }

    public override void use(Player player)
    {
        if (player != null)
        {
            player.actionPoints = 0;
        }
    }

    public IEnumerator buffAnimation()
    {
        if (_target == null)
        {
            yield break;
        }
        var targetIngame =_target.GetComponent<IngameObject>();
        // Waits until TimePassed equals TimeOfEffect, or until the target is gone or has no HP
        // left, and then removes the effect.
        while (TimePassed != TimeOfEffect && targetIngame != null && targetIngame.resultParams.HP>0)
        {
            yield return new WaitForEndOfFrame();
        }
         if (buff_effect != null)
            UnityEngine.Object.Destroy(buff_effect);
        yield break;
    }

}

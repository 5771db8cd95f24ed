/*
 * Stuns a player hit by the stun grenade. The constructor names the debuff, reads its duration
 * (default 1) and attaches a tinted looping particle effect. The effect goes to the "Neck" bone
 * when there is one and otherwise to a fallback transform. The constructor then starts
 * buffAnimation through CoroutineExecutor. Every turn, useEveryTurn takes 7 action points (by
 * default) off the maximum and recomputes the move range. The effect is cleared 3 seconds after
 * TimePassed equals TimeOfEffect.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

public class Grenade_Stunning_Debuff : DebuffSkill
{
    GameObject buff_effect;
    GameObject _player;
    public Grenade_Stunning_Debuff(GameObject player)
    {
        _player = player;

        skillName = "Grenade_Stunning_Debuff";
        TimeOfEffect = BalanceManager.Instance.GetI("ActiveItem.GrenadeStunningActiveItem.TimeOfEffect", 1);
        TimePassed = 0;

        Transform hpos = FindChild(player.transform, "Neck");

        buff_effect = GameObject.Instantiate(GameManager.instance.GetComponent<SkillsManager>().PsyFlashLoop, hpos.position, Quaternion.identity) as GameObject;

        buff_effect.transform.parent = hpos;
        buff_effect.GetComponent<ParticleSystem>().startColor = new Color32(146, 146, 225, 150);
        buff_effect.GetComponent<ParticleSystemRenderer>().material.SetColor("_TintColor", new Color32(255, 255, 255, 96));
        CoroutineExecutor.instance.Execute(buffAnimation());
    }

    Transform FindChild(Transform _parent, string _name)
    {
        // The search covers the parent and all its descendants and returns the first transform
        // whose name matches.
        Transform[] _allTransfoms = _parent.GetComponentsInChildren<Transform>();
        Transform _returnTr = null;

        for (int i = 0; i < _allTransfoms.Length; i++)
            if (_allTransfoms[i].name == _name)
                return _allTransfoms[i];

        // With no match, the anchor falls back to IngameObject.HitPosition, or to the parent
        // itself if that is null.
        _returnTr = _parent.GetComponent<IngameObject>().HitPosition;

        if (_returnTr == null)
            _returnTr = _parent;

        return _returnTr;
    }

    public override void use(Player player)
    {
    }

    public override void useEveryTurn(Player player)
    {
        player.resultParams.actionPointsMax -= BalanceManager.Instance.GetI("ActiveItem.GrenadeStunningActiveItem.ActionPointsReduction", 7);
        // The move range is rebuilt so that it matches the reduced action-point maximum.
        player.RecalculateMoveRange();
    }

    public IEnumerator buffAnimation()
    {
        // The coroutine polls once per frame until the debuff's time has run out.
        while (TimePassed != TimeOfEffect)
        {
            yield return new WaitForEndOfFrame();
        }
        
        yield return new WaitForSeconds(3f);
        Object.Destroy(buff_effect);

        yield break;
    }
}

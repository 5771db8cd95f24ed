/*
 * Applies a timed damage-absorption and reflection buff to a player and keeps a mirror effect on
 * the player's model while it lasts. The constructor reads the duration and both amounts from
 * BalanceManager, spawns the effect, plays a sound and starts buffAnimation. That coroutine polls
 * once per frame until TimePassed equals TimeOfEffect, then removes the buff from the player's
 * list and destroys the effect.
 */
using UnityEngine;
using System.Collections;

public class Warrior_T1_2_Buff : BuffSkill
{
    private float damageReductionBoost;
    private GameObject buff_effect;

    private GameObject _player;
    private Player playerClass;

    private float absorbere, reflection;

    public Warrior_T1_2_Buff(GameObject player)
    {
        skillName = "Warrior_T1_2_Buff";
        _player = player;

        // With a null player only skillName and _player are set: no balance values are read, and
        // no effect, sound or coroutine starts.
        if (player == null) return;

        playerClass = _player.GetComponent<Player>();

        TimeOfEffect = BalanceManager.Instance.GetI("Stormtrooper.Skill.T1.timeOf", 3);
        absorbere = BalanceManager.Instance.GetI("Stormtrooper.Skill.T1.absorbere", 40);
        reflection = BalanceManager.Instance.GetF("Stormtrooper.Skill.T1.reflectionPercent", 0.1f);

        TimePassed = 0;

        Transform buffEffectTransform = FindChild(player.transform, "Spine");

        buff_effect = GameObject.Instantiate(GameManager.instance.GetComponent<SkillsManager>().DeadlyMirror, 
            buffEffectTransform.position, Quaternion.identity) as GameObject;
        SFXManager.PlaySFX("ActiveSkill_Warrior_T1_2", player.transform);
        buff_effect.transform.parent = buffEffectTransform;

        CoroutineExecutor.instance.Execute(buffAnimation());
    }

    Transform FindChild(Transform _parent, string _name)
    {
        // GetComponentsInChildren includes _parent itself, so the first Transform in the array
        // with the exact name wins. Without a match, the HitPosition of the IngameObject is used,
        // then _parent.
        Transform[] children = _parent.GetComponentsInChildren<Transform>();
        Transform around = null;

        for (int i = 0; i < children.Length; i++)
        {
            if (children[i].name == _name)
            {
                return children[i];
            }
        }

        around = _parent.GetComponent<IngameObject>().HitPosition;
        if (around == null)
        {
            around = _parent;
        }

        return around;
    }

    public override void use(Player player)
    {
        if (player != null)
        {
            // The amounts are added onto resultParams rather than assigned, so they stack with
            // whatever has already been summed there.
            player.resultParams.Absorbation += absorbere;
            player.resultParams.reflection += reflection;
        }
    }

    public override void useEveryTurn(Player player)
    {
    }

    public IEnumerator buffAnimation()
    {
        while (TimePassed != TimeOfEffect)
        {
            yield return new WaitForEndOfFrame();
        }

        if (playerClass != null)
        {
            playerClass.buffs.Remove(this);
        }

        if (buff_effect != null) { Destroy(buff_effect); }
    }
}

/*
 * Self-buff from the charge: it shows an effect above the player's head and sets the player's
 * maximum action points each turn. The effect follows the head position and the player's rotation
 * by being repositioned every frame, not by parenting. It is destroyed when TimePassed equals
 * TimeOfEffect or when the player or head transform is gone.
 */
using System.Collections;
using UnityEngine;

public class Warrior_T3_2_Buff : BuffSkill
{
    private Transform playerTransform;
    private Vector3 difference;
    private Transform buffTransf;
    private GameObject buff_effect;
    private Transform parent;
    private GameObject _player;

    public Warrior_T3_2_Buff(GameObject player)
    {
        if (player == null) { return; }
        playerTransform = player.transform;
        skillName = "Warrior_T3_2_Buff";
        _player = player;
        TimeOfEffect = BalanceManager.Instance.GetI("Stormtrooper.Skill.T3.timeOfEffect", 1);
        TimePassed = 0;
        // FindChild returns the first transform named Head under the player, else its HitPosition,
        // else the player's own transform.
        Transform head = FindChild(player.transform, "Head");
        Debug.Log(head.name + " is name of adding to be parented. yeah!");

        buff_effect = UnityEngine.Object.Instantiate(GameManager.instance.GetComponent<SkillsManager>().Chilling_Shoot, 
            head.position + new Vector3(0f, 1f, 0f), Quaternion.identity) as GameObject;

        // The offset from the head is stored once (one unit up) and reapplied every frame in
        // buffAnimation.
        difference = buff_effect.transform.position - head.position;
        buffTransf = buff_effect.transform;
        parent = head;

        CoroutineExecutor.instance.Execute(buffAnimation());
    }

    private Transform FindChild(Transform _parent, string _name)
    {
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
        // actionPointsMax is set to a fixed value (default 15) rather than increased.
        player.resultParams.actionPointsMax = BalanceManager.Instance.GetI("Stormtrooper.Skill.T3.playerNextTurnActionPoints", 15);
    }

    public override void use(Player player)
    {
    }
    
    public IEnumerator buffAnimation()
    {
        // Unity's overloaded != reports destroyed transforms as null, so the loop also ends once
        // the player or the head is destroyed.
        while (TimePassed != TimeOfEffect
            && playerTransform != null
            && parent != null)
        {
            if (buffTransf != null
                && parent != null
                && playerTransform != null)
            {
                buffTransf.position = parent.position + difference;
                buffTransf.rotation = playerTransform.rotation;
            }

            yield return new WaitForEndOfFrame();
        }

        UnityEngine.Object.Destroy(buff_effect);

        yield break;
    }
}

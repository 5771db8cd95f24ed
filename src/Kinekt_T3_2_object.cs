/*
 * MonoBehaviour on the spawned singularity that gives Kinekt_T3_2_Debuff, for a number of turns,
 * to nearby players carrying the target tag. Awake records the start turn, reads the duration and
 * radius, scales the object by the radius and starts debuffMaker. debuffMaker polls about every
 * 0.2 s until the duration runs out, then lets the particles finish.
 */
using UnityEngine;
using System.Collections;

public class Kinekt_T3_2_object : MonoBehaviour
{
    /// <summary>
    /// Set by Kinekt_T3_2.Exit right after Instantiate; debuffMaker reads them only after its first
    /// 0.1 s wait.
    /// </summary>
    public Player skillOwner;
    public string targetTag = string.Empty;

    private int turnStart;
    private int duration;
    private float distance;


    void Awake()
    {
        turnStart = TurnManager.instance.GetTurnNumber(); 
        duration = BalanceManager.Instance.GetI(Kinekt_T3_2.KEY_DURATION, 2);
        Log.Write("DUATION SETED TO:" + duration, "size=20", "color=red");
        distance = BalanceManager.Instance.GetF(Kinekt_T3_2.KEY_DAMAGE_RADIUS, 3);
        // In networked games the lifetime gets one extra turn: the default 2 becomes 3.
        if (NetworkingDataCacheModel.instance != null && NetworkingDataCacheModel.instance.isNetworking)
            duration++;
        transform.localScale = new Vector3(distance, distance, distance);
        StartCoroutine(debuffMaker());
    }

    IEnumerator debuffMaker()
    {
        while (true)
        {

            yield return new WaitForSeconds(0.1f);
            // Placed on turn 10 with duration 2, the object expires when the turn number reaches
            // 12.
            if (TurnManager.instance.GetTurnNumber() - turnStart >= duration)
            {
                Log.Write("TurnManager.instance.GetTurnNumber() = " + TurnManager.instance.GetTurnNumber() + " duration ", "size=20", "color=20");
                Log.Write("turnStart = " + turnStart);
                StopFxLooping();
                yield break;
            }
            foreach (Player player in TurnManager.instance.GetPlayersList().ToArray())
            {
                // Distance is rounded before comparing, so with radius 3 a player at 3.4 counts
                // and one at 3.6 does not. A debuff is added only if the one getDebuffSkillByName
                // returns is not already in the player's debuffs.
                if (player != null && player.tag == targetTag && Mathf.Round(Vector3.Distance(transform.position, player.transform.position)) <= distance &&  !player.debuffs.Contains(player.getDebuffSkillByName("Kinekt_T3_2_Debuff")))
                {
                    Log.Write("player HP in Kinekt_T3_2_object" + player.resultParams.HP.ToString(), "size=20");
                    player.debuffs.Add(new Kinekt_T3_2_Debuff(player.gameObject, skillOwner));
                }
            }
            yield return new WaitForSeconds(0.1f);
        }    
    }
    void StopFxLooping()
    {
        ParticleSystem[] partilces = gameObject.GetComponentsInChildren<ParticleSystem>();
        for (int i = 0; i < partilces.Length; i++)
        {
            partilces[i].loop = false;
        }
        // Particles stop looping and finish their current cycle during the 2 s before the object
        // is destroyed.
        Destroy(gameObject, 2);
    }
}

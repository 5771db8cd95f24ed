/*
 * Marks a spawn point of a given kind, draws it in the editor as a green box of player size, and
 * at play start spawns an appearing effect on start and rebel points.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class PlayerPosition : MonoBehaviour
{
    public int X;
    public int Y;
    public int Xindex;
    public int Yindex;

    public enum info_player
    {
        info_player_start,
        info_player_rebel,
        info_player_deathmatch_1,
        info_player_deathmatch_2,
        info_player_deathmatch_3,
        info_player_deathmatch_4,
        info_player_deathmatch_1_rebel,
        info_player_deathmatch_2_rebel,
        info_player_deathmatch_3_rebel,
        info_player_deathmatch_4_rebel,
        info_player_network_enemy
    }
    public info_player InfoPlayer;

    public bool reCalculetePosition = true;

    public LayerMask mask = -1;

    public PlayerPosition()
    {

    }

    void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        // The 0.6 by 1.7 by 0.6 box is centred on the transform, so half of it sits below the
        // spawn point.
        Gizmos.DrawCube(this.gameObject.transform.position, new Vector3(0.6f, 1.7f, 0.6f));
    }

    void Start()
    {
        // ExecuteInEditMode makes Start run in the editor too; this return keeps the effect out of
        // edited scenes.
        if (!Application.isPlaying)
            return;

        if ((InfoPlayer == info_player.info_player_start) || (InfoPlayer == info_player.info_player_rebel ))
        {
            GameObject appearingEffect = Instantiate(GameManager.instance.GetComponent<SkillsManager>().PlayerAppearing, transform.position, transform.rotation) as GameObject;
            Destroy(appearingEffect, 4f);
        }
    }

}

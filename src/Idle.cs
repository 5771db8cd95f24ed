/*
 * Ends the player's turn. Enter turns the player toward the nearest visible enemy for user
 * players, or toward the AI's own visible target. Update waits briefly, and Exit refills action
 * points and passes the turn with TurnManager.NextTurn. It costs no action points and skips the
 * camera move, and Action.perform excludes it from the cover and highlight steps.
 */
using UnityEngine;
using System.Collections;

public class Idle : Action
{
    private Turninng turn;
    private Transform enemyTurn;
    public bool fromPVP = false;
    public Idle(Player player) : base(player) 
    {
        name = "Idle";
        actionPoints = 0;
    }
    public Idle(Player player, bool _fromPVP) : base(player)
    {
        name = "Idle";
        actionPoints = 0;
        fromPVP = _fromPVP;
    }

    bool crouchStart = false;
    public override void Enter()
    {
        crouchStart = false;
        TurnManager.instance.SetTurnStart(false);
        enemyTurn = null;
        UserPlayer userPlayer = (player.GetComponent<UserPlayer>());
        if (userPlayer != null)
        {
            player.animator.SetFloat("Speed", 0);
            player.animator.SetFloat("Direction", 0);
            float sqr = Mathf.Infinity;
            // User players check every object tagged with their enemyTag that CanSeeTarget passes,
            // skip both kinds of disabled turret, and keep the nearest by squared distance.
            GameObject[] enemys = GameObject.FindGameObjectsWithTag(player.enemyTag);
            foreach(GameObject enemy in enemys)
            {
                if(player.CanSeeTarget(enemy.GetComponent<IngameObject>(), 0, 180f, 0))
                {
                    if(enemy.GetComponent<AIPlayer_Enemy_turret>() != null && enemy.GetComponent<AIPlayer_Enemy_turret>().disabled)
                        continue;
                    if (enemy.GetComponent<AIPlayer_Enemy_turret_big>() != null && enemy.GetComponent<AIPlayer_Enemy_turret_big>().disabled)
                        continue;
                    if(Vector3.SqrMagnitude(enemy.transform.position - player.transform.position) < sqr)
                    {
                        sqr = Vector3.SqrMagnitude(enemy.transform.position - player.transform.position);
                        enemyTurn = enemy.transform;
                    }
                }
            }
        }
        else
        {
            AIPlayer ai = player.GetComponent<AIPlayer>();
            // Non-static AI players zero their speed only if ai.thisPlayer is also non-static, and
            // turn only toward ai.target when it is seen within their hear and looking ranges.
            if (player.staticObject == false && ai != null)
            {
                if (ai.thisPlayer.staticObject == false)
                {
                    player.animator.SetFloat("Speed", 0);
                    player.animator.SetFloat("Direction", 0);
                }
                if (ai.target != null && player.CanSeeTarget(ai.target, ai.hearRange, 180f, ai.lookingRange))
                {
                    enemyTurn = ai.target.transform;
                }
            }
        }
        if (enemyTurn != null)
        {
            if (player.playerInventory.currentWeapon == null)
            {
                turn = new Turninng(player, enemyTurn.position, string.Empty, 16, true);
            }
            else
            {
                turn = new Turninng(player, enemyTurn.position, player.playerInventory.currentWeapon.AnimationSubMachine, 16, true);
            }
            // The turn starts only when the player is not in Shelter, so a player in cover keeps
            // its facing; enemyTurn is cleared once the turn has started.
            if (!player.animator.GetBool("Shelter"))
            {
                CoroutineExecutor.instance.Execute(turn.perform());
                enemyTurn = null;
            }
        }
    }

    public override void CameraStart()
    {
        // Sets the flag directly and yields nothing, so perform does not wait for any camera move.
        player.cameraShowMe = true;
    }
    public override IEnumerator CameraUpdate()
    {
        yield break;
    }
    public override IEnumerator Update()
    {
        if (GameManager.pause)
        {
            yield return new WaitForEndOfFrame();
        }
        if (enemyTurn != null && !player.animator.GetBool("Shelter"))
        {
            while (!turn.finished)
            {
                yield return new WaitForSeconds(0.1f);
            }
        }
        yield return new WaitForSeconds(0.1f);
    }

    public override void Exit()
    {
		// Action points are restored to actionPointsMax before NextTurn, so they are full when the
		// turn passes.
		player.actionPoints = player.resultParams.actionPointsMax;
		TurnManager.instance.NextTurn(false, false);
	}

    public override void EarlyCompletion()
    {
    }

}

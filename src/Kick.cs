/*
 * Performs a character's kick on a target tile. Enter starts a turn toward the tile as a separate
 * coroutine. Update waits for that turn to finish, starts the kick animation with a trail effect
 * on the right toe, then polls player.cellKick each frame. When the flag is set, it resets the
 * animator, calls the stored delegate and spawns hit effects at the target. Enter must run before
 * Update, because Update reads turn.finished.
 */
using UnityEngine;
using System.Collections;

public class Kick : Action
{
	#region Variables

	public const string KEY_DEBUFF_DURECTION = "CharacterAction.Kick.debuffDuration";
	public const string KEY_DEBUFF_POINTS = "CharacterAction.Kick.debuffPower";
	public const string KEY_BASE_DAMAGE = "CharacterAction.Kick.baseDamage";
	public const string KEY_BASE_FALLCHANCE = "CharacterAction.Kick.fallChanceBase";
	public const string KEY_FALLCHANCE_ITERATE = "CharacterAction.Kick.fallChanceIterate";

	private bool kick;
	private bool callDalegate;
	private System.Action methodDelegate;
	private AnimatorStateInfo stateInfo;
	public Tile _targetTile;
	private Turninng turn;
	private GameObject targetGO;
	private int hashAnimation;
	private Transform root;
	public float rand;
	#endregion

	public Kick(Player player, Tile _targetTile, float rand, System.Action methodDelegate)
	: base(player)
	{
		hashAnimation = Animator.StringToHash("Attack.Kick");
		this.methodDelegate = methodDelegate;
		this._targetTile = _targetTile;
		this.rand = rand;
	}

	public override void Enter()
	{
		if(player.playerInventory.currentWeapon == null)
		{
			// With no current weapon the turn uses the short Turninng constructor; otherwise it
			// also passes the weapon's animation sub-machine.
			turn = new Turninng(player, _targetTile.transform.position);
		}
		else
		{
			turn = new Turninng(player, _targetTile.transform.position, player.playerInventory.currentWeapon.AnimationSubMachine, false);
		}
		// The turn runs as its own coroutine, so Update only polls turn.finished rather than
		// driving it.
		CoroutineExecutor.instance.Execute(turn.perform());
	}

	public override void CameraStart()
	{
		player.cameraShowMe = true;
	}

	public override IEnumerator Update()
	{
		IngameObject targetIngameObject = MapManager.instance.TileToIngameObject(_targetTile);
		// If no object stands on the target tile, the action ends without turning into a kick.
		if (targetIngameObject == null)
		{
			yield break;
		}
		targetGO = targetIngameObject.gameObject;

		// A pause delays the coroutine by only one frame; it does not hold it for the whole pause.
		if (GameManager.pause)
		{
			yield return new WaitForEndOfFrame();
		}

		while (!turn.finished)
		{
			yield return new WaitForEndOfFrame();
		}

		player.animator.SetBool("Kick", true);
		player.animator.SetInteger("Attack", 1);

		Transform[] playerChilds = player.transform.GetComponentsInChildren<Transform>();
		// Every child named RightToeBase_END gets its own trail, which is destroyed after one
		// second.
		foreach (Transform child in playerChilds)
		{
			if (child.name == "RightToeBase_END")
			{
				GameObject _trailFX = Object.Instantiate(GameManager.instance.GetComponent<SkillsManager>().LegKickTrail, child.position, child.rotation) as GameObject;
				_trailFX.transform.parent = child;
				Object.Destroy(_trailFX, 1f);
			}

		}

		// This loop exits only once cellKick is set outside this class; it has no timeout.
		while (true)
		{
			if (player.cellKick)
			{
				// Clearing the flag first stops a later kick from ending at once on a stale value.
				player.cellKick = false;
				player.animator.SetBool ("Kick", false);
				player.animator.SetInteger("Attack", 0);
				if(methodDelegate != null)
					methodDelegate();

				GameObject hitFx = Object.Instantiate(GameManager.instance.GetComponent<SkillsManager>().LegKickHit, targetGO.transform.position + Vector3.up, targetGO.transform.rotation) as GameObject;
				hitFx.transform.LookAt(player.transform.position+Vector3.up);
				GameObject hitFxWaves = Object.Instantiate(GameManager.instance.GetComponent<SkillsManager>().HitMelee, targetGO.transform.position + Vector3.up, Quaternion.identity) as GameObject;
				hitFxWaves.transform.LookAt(player.transform.position+Vector3.up);
				
				Object.Destroy(hitFx, 1);
				Object.Destroy(hitFxWaves, 2);
				// The half-second wait keeps the action running while the hit effects start
				// playing.
				yield return new WaitForSeconds(0.5f);
				yield break;
			}
			yield return new WaitForEndOfFrame();
		}
	}

	public override void Exit()
	{
	}

	public override void EarlyCompletion()
	{
	}
}

/*
 * Describes a camera sequence for an attack between a player and a target. Constructors that take
 * both players and positions set thirdCameraShot. Those that take only positions leave player,
 * target and thirdCameraShot unset. When built from single Vector3 values, each position array
 * holds exactly one entry. waitEndThirdShotCamera defaults to DEFAUIL_THIRD_SHOT_WAIT (0.75).
 */
using UnityEngine;

public class CameraAttackModel
	{
	public const float DEFAUIL_THIRD_SHOT_WAIT = 0.75f;
	public Player player { get; private set; }
	public Player target { get; private set; }
	public Vector3[] playersPos { get; set; }
	public Vector3[] targetsPos { get; set; }
	public bool critDamage{ get; private set; }
	public System.Action callback { get; set; }
	public bool thirdCameraShot { get; private set; }
	public bool doneThirdCameraShot { get; set; }

	public float waitEndThirdShotCamera { get; set; }

	/// <summary>
	/// The base form leaves positions and callback null and thirdCameraShot false.
	/// </summary>
	public CameraAttackModel (Player player, Player target, bool critDamage = false)
		{
		this.player = player;
		this.target = target;
		this.critDamage = critDamage;
		waitEndThirdShotCamera = DEFAUIL_THIRD_SHOT_WAIT;
		}

	public CameraAttackModel (Player player, Player target, Vector3[] playersPos, Vector3[] targetsPos, System.Action callback, bool critDamage = false)
	: this (player, target, critDamage)
		{
		this.playersPos = playersPos;
		this.targetsPos = targetsPos;
		this.callback = callback;
		thirdCameraShot = true;
		waitEndThirdShotCamera = DEFAUIL_THIRD_SHOT_WAIT;
		}

	/// <summary>
	/// waitEndThirdShotCamera is not reassigned here, but the chained constructor has already set
	/// it to the default.
	/// </summary>
	public CameraAttackModel (Player player, Player target, Vector3 playerPos, Vector3 targetPos, System.Action callback, bool critDamage = false) : this (player, target, critDamage)
		{
		this.callback = callback;
		playersPos = new Vector3[]{ playerPos };
		targetsPos = new Vector3[]{ targetPos };
		thirdCameraShot = true;
		}


	/// <summary>
	/// In this position-only form player and target stay null, and critDamage and thirdCameraShot
	/// stay false.
	/// </summary>
	public CameraAttackModel (Vector3[] playersPos, Vector3[] targetsPos, System.Action callback)
		{
		this.playersPos = playersPos;
		this.targetsPos = targetsPos;
		this.callback = callback;
		waitEndThirdShotCamera = DEFAUIL_THIRD_SHOT_WAIT;
		}

	public CameraAttackModel (Vector3 playerPos, Vector3 targetPos, System.Action callback)
		{
		this.callback = callback;
		playersPos = new Vector3[]{ playerPos };
		targetsPos = new Vector3[]{ targetPos };
		waitEndThirdShotCamera = DEFAUIL_THIRD_SHOT_WAIT;
		}
	}

/*
 * Fires a kinetic wave in a cone in front of the caster. Enter turns the caster and spawns the
 * wave effect, finding its main, sparks and heat particle systems. Update plays the attack
 * animation, waits for the attack frame and then for projectileAnimation, which stretches and
 * moves the wave out to skill range. Exit finds every enemy-tagged player inside the sector and
 * range, gives each a debuff and scaled weapon damage, and sets the cooldown.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using strange.extensions.dispatcher.eventdispatcher.api;


public class Kinekt_T2_1 : ActiveSkill 
{
	public const string KEY_ACTION_POINTS = "MilitaryKinetic.Skill.T2.actionPoints";
	public const string KEY_COOLDOWN = "MilitaryKinetic.Skill.T2.cooldown";
	public const string KEY_WEAPON_DAMAGE_COEFT = "MilitaryKinetic.Skill.T2.weaponDamageCoef";//base 0.5
	public const string KEY_SECTOR_DEGREES = "MilitaryKinetic.Skill.T2.sectorDegrees";//base 30
	public const string KEY_DEBUFF_DURECTION = "MilitaryKinetic.Skill.T2.debuffDuration";
	public const string KEY_RANGE = "MilitaryKinetic.Skill.T2.skillRange";//base 0.8
	public const string KEY_OD_DEBUFF = "MilitaryKinetic.Skill.T2.ODdebuff";
	GameObject wave;
	ParticleSystem mainParticles;
	ParticleSystem heatParticles;
	ParticleSystem sparksParticles;
	/// <summary>
	/// How much of the flight is covered per second. At 1.5 a full flight takes about 0.67 s.
	/// </summary>
	float projSpeed = 1.5f; // projectile speed

	private FireArm fireArm;
	private GameObject projectile;
	private GameObject projectileInstance;	
	private bool projectileAnimationEnd = false;
	private GameObject targetGO;
	private bool animationAttack = false;//определится анимация атаки
	private float weaponDamageCoef;

	public Kinekt_T2_1(Player player) : base(player)
	{
		skillName = "Kinekt_T2_1";
		skillForTile.Add(TileHold.Enemy);
		// The skill can also be aimed at an empty tile; the tile only sets the direction of the
		// cone.
		skillForTile.Add(TileHold.Tile);
		descriptionLocalizationKey = "skill.MilitaryKinetic.T2";
	}
	public override void Init()
	{
		actionPoints = BalanceManager.Instance.GetI(KEY_ACTION_POINTS, 8);
		cooldown = BalanceManager.Instance.GetI(KEY_COOLDOWN, 6);
		// Vision 10 × 0.8 gives a range of 8.
		SkillRange = (int)(player.resultParams.visionRange*BalanceManager.Instance.GetF(KEY_RANGE, 0.8f));
		weaponDamageCoef = BalanceManager.Instance.GetF(KEY_WEAPON_DAMAGE_COEFT, 0.5f);
	}
	public override void EarlyCompletion()
	{
	}
	public override void Enter()
	{
		base.Enter();
		animationAttack = false;
		if (player.playerInventory.currentWeapon == null)
		{
			turn = new Turninng(player, _targetTile.transform.position);
		}
		else
		{
			turn = new Turninng(player, _targetTile.transform.position, player.playerInventory.currentWeapon.AnimationSubMachine, false);
		}
		CoroutineExecutor.instance.Execute(turn.perform());

		wave = Instantiate(GameManager.instance.GetComponent<SkillsManager>().KineticsWave, player.transform.position, player.transform.rotation) as GameObject;
		if (wave != null)
		{
			mainParticles = wave.GetComponent<ParticleSystem>();
			// The effect needs at least two children: child 0 holds the sparks and child 1 the
			// heat particles.
			if(wave.transform.childCount < 2)
			{
				Log.Error("In kinect t2 FX not enough childs. Check it out!");
			}
			else
			{
				heatParticles = wave.transform.GetChild(1).GetComponent<ParticleSystem>(); ;
				sparksParticles = wave.transform.GetChild(0).GetComponent<ParticleSystem>();
			}
		}
	}

	public override IEnumerator Update()
	{
		upd = base.Update();
		while(upd.MoveNext())
		{
			yield return upd.Current;
		}
		// Starts the attack animation only once per use.
		if (player.playerInventory.currentWeapon != null && !animationAttack)
		{
			animationAttack = true;
			AttackAngle(targetGO);
			player.animator.SetInteger("Attack", player.playerInventory.currentWeapon.AttackAnimationType);
		}
		while (player.playerInventory.currentWeapon != null && !player.Attack)//пока не наступит кадр атаки - ждать
		{
			yield return new WaitForSeconds(0.1f);
		}
		player.animator.SetInteger("Attack", 0);
		// Cleared before the flight starts, so the wait below does not pass on the previous cast's
		// value.
		projectileAnimationEnd = false;
		CoroutineExecutor.instance.Execute(projectileAnimation());
		while (!projectileAnimationEnd)
		{
			yield return new WaitForEndOfFrame();
		}
	}
	private IEnumerator projectileAnimation()
	{
		if (mainParticles != null&& sparksParticles != null&& heatParticles != null)
		{
		#region CalculateAnimationCoef
		/*calculate coef*/
		//main
		float mainStartX = 1;
		// The wave's main particles grow in x by mainEndX - mainStartX, which is 14, over a full
		// flight. Each start alpha equals its end alpha, so the fade deltas are zero and the
		// alphas stay unchanged.
		float mainEndX = 15;
		float mainStartA = 0.33f;
		//sparks
		float sparksStartA = 1;
		//heat
		float heatStartA = 0.09f;

		float mainEndA = 0.33f;
		//sparks
		float sparksEndA = 1;
		//heat
		float heatEndA = 0.09f;

		float mainDeltaX = mainEndX - mainStartX;
		float mainDeltaA = mainStartA - mainEndA;
		float sparksDeltaA = sparksStartA - sparksEndA;
		float heatDeltaA = heatStartA - heatEndA;

		//reset to start
		Color mainCol = mainParticles.startColor;
		mainCol.a = mainStartA;
		mainParticles.startColor = mainCol;
		Color sparksCol = sparksParticles.startColor;
		sparksCol.a = sparksStartA;
		sparksParticles.startColor = sparksCol;
		Color heatCol = heatParticles.startColor;
		heatCol.a = heatStartA;
		heatParticles.startColor = heatCol;
		float lerpCoef = 0;
		float timeCoef = Time.deltaTime * projSpeed;
		//turn direction
		wave.transform.LookAt(new Vector3(_targetTile.transform.position.x, wave.transform.position.y, _targetTile.transform.position.z));
		// The end point is SkillRange units from the caster toward the tile, whatever the tile's
		// distance. With range 8 and the tile 3 away, the wave still travels 8.
		Vector3 skillEndPos = player.transform.position + (_targetTile.transform.position - player.transform.position).normalized * SkillRange;
		#endregion
		// Stops once lerpCoef reaches 1, or earlier if the wave has been destroyed.
		while (lerpCoef < 1 && wave != null)
		{
			timeCoef = Time.deltaTime * projSpeed;
			//transparency-out
			mainCol.a -= mainDeltaA * timeCoef;
			sparksCol.a -= sparksDeltaA * timeCoef;
			heatCol.a -= heatDeltaA * timeCoef;
			mainParticles.startColor = mainCol;
			sparksParticles.startColor = sparksCol;
			heatParticles.startColor = heatCol;

			//increase size
			mainParticles.transform.localScale = new Vector3(mainParticles.transform.localScale.x + mainDeltaX * timeCoef, mainParticles.transform.localScale.y, mainParticles.transform.localScale.z);
			//move
			wave.transform.position = Vector3.Lerp(player.HitPosition.position, skillEndPos, lerpCoef);

			lerpCoef += timeCoef;
			yield return new WaitForEndOfFrame();
		}
		projectileAnimationEnd=true;

		if (wave != null)
		{
			// The half-second delay lets the particles fade before the wave is removed.
			Destroy(wave, 0.5f);
		}
		//animation end
		}
	}

	/// <summary>
	/// A target is inside the sector when the angle between the caster's forward and the line to
	/// its HitPosition is at most half the sector. It must also be closer than SkillRange. With 30
	/// degrees that is ±15°, and with range 8 the squared distance must be under 64. The target
	/// object needs a Player component.
	/// </summary>
	bool InSektor(GameObject go)
	{
		Vector3 forward = go.GetComponent<Player>().HitPosition.position - player.HitPosition.position;
		Vector3 target = player.transform.forward;
		float scanRange = BalanceManager.Instance.GetF(KEY_SECTOR_DEGREES, 30.0f);
		if (Mathf.Abs(Vector3.Angle(forward, target)) <= scanRange / 2 && (Vector3.SqrMagnitude(player.transform.position - go.transform.position)) < SkillRange * SkillRange)
		{
			return true;
		}
		return false;
	}
	public override void Exit()
	{

		List<Player> playersList = TurnManager.instance.GetPlayersList();
		if (playersList != null)
		{
			for (int i = 0; i < playersList.Count; i++)
			{
				// Only players whose tag matches the caster's enemy tag are hit.
				if (playersList[i].tag == player.enemyTag)
				{
					if(InSektor(playersList[i].gameObject))
					{
						//ignore turret
						if (playersList[i].gameObject.GetComponent<AIPlayer_Enemy_turret> () != null && playersList[i].gameObject.GetComponent<AIPlayer_Enemy_turret> ().disabled) {
							continue;
						}

						// The debuff is added before the damage, once for each enemy in the
						// sector.
						playersList[i].GetComponent<IngameObject>().debuffs.Add(new Kinekt_T2_1_Debuff(playersList[i].gameObject, player));
						AttackInfo attack = new AttackInfo();
						attack.hitEnum = AttackInfo.HitEnum.One_Shot;
						player.playerInventory.interf.ResultDamage(ref attack, player, playersList[i].GetComponent<IngameObject>());
						bool isCrit = false;
						if (rand <= player.playerInventory.interf.weaponCritChanceModifier)
						{
							isCrit = true;
						}
						attack.crit = isCrit;
						attack.critDamage = player.playerInventory.interf.weaponCritPower;
						attack.enemy = player;
						// With default balance, a 40-damage hit becomes 40 × 0.5 = 20.
						attack.damage = (int)(attack.damage * weaponDamageCoef);
						DamageTarget(playersList[i], attack);
						// The cooldown is set only when at least one enemy is hit; each further
						// hit writes the same value.
						player.playerSkills[player.getSkillSlot(this)].cooldown = cooldown;
					}
				}
			}
		}
		Destroy(projectileInstance);
	}
	public override void CameraStart()
	{
		if (player == null || _targetTile == null)
		{
			return;
		}

		player.cameraShowMe = false;
		// When the tile is empty, target is null and the camera frames only the caster and the
		// tile.
		Player target = MapManager.instance.TileToIngameObject(_targetTile) as Player;
		CameraAttackModel cameraAttack = null;
		bool isCrit = false;
		// This crit roll only affects the camera shot. Exit rolls again for each enemy it damages.
		if (rand <= player.playerInventory.interf.weaponCritChanceModifier)
		{
			isCrit = true;
		}
		if (target != null)
		{
			cameraAttack = new CameraAttackModel(
			player,
			target,
			new Vector3[] { player.transform.position, player.LookFromPosition.position },
			new Vector3[] { target.transform.position, target.LookFromPosition.position },
			() => 
			{
				player.cameraShowMe = true;
			},isCrit);
		}
		else
		{
			cameraAttack = new CameraAttackModel(
			new Vector3[] { player.transform.position, player.LookFromPosition.position },
			new Vector3[] { _targetTile.transform.position },
			() => 
			{
				player.cameraShowMe = true;
			});
		}


		MainContextView.DispatchStrangeEvent(EventGlobal.E_CameraAttack, cameraAttack);
	}
}

/*
 * Drives a walking turret enemy. On each AI turn it prunes its target list, walks toward the best
 * target until it can attack, then turns and fires. When it has nothing to do, it ends the turn by
 * zeroing action points. Disable and Enable switch it between a neutral state outside the turn
 * order and an attacking state, swapping renderer shaders and the animator's Disabled flag. Once
 * Disable has run, disabledWasCalled stays set, so later Enable calls only refresh outlines.
 */
using System.Collections.Generic;
using UnityEngine;

public class AIPlayer_Enemy_turret_walker : AIPlayer {

	public bool disabled;
	public bool disabledWasCalled;

	public AudioClip moveSound;
	public AudioClip footPlantingSound;


	[SerializeField]
	[Header("Audio:")]
	AudioClip shotSound;

	/// <summary>
	/// Filled in Start with ten SFX keys per prefab, e.g. prefab "X" gives "X_StepSound0" to
	/// "X_StepSound9".
	/// </summary>
	string[] soundKeys;


	public void Disable()
	{
		disabledWasCalled = true;
		disabled = true;

		currState = States.Neutral;

		TurnManager.instance.RemovePlayer (thisPlayer);
				
		thisPlayer.animator.SetBool ("Disabled", true);
		thisPlayer.HP_Canvas.SetActive (false);

		Log.Write ("DisableTurret");

		// Only renderers under the Drone child's first grandchild get the illuminated shader,
		// while Enable re-shades every renderer under the object.
		Renderer[] renderers = transform.FindChild("Drone").GetChild(0).GetChild(0).GetComponentsInChildren<Renderer> ();

		foreach(Renderer tempRend in renderers)
		{
			tempRend.material.shader = Shader.Find ("Custom/Diffuse With Illum");
		}
	}

	public void Enable()
	{

		Log.Write ("ActivateTurret");

		Renderer[] renderers = transform.GetComponentsInChildren<Renderer> ();

		foreach (Renderer tempRend in renderers) {
			tempRend.material.shader = Shader.Find ("Custom/Outline Bumped Diffuse");
			tempRend.material.SetColor ("_OutlineColor", Color.red);
			// Outline width starts at 0, and the AnimateOutlineShader component is attached at
			// most once per renderer object thanks to the null check.
			tempRend.material.SetFloat ("_Outline", 0);
			if (tempRend.material.GetTexture ("_OutlineTex") == null) {
				tempRend.material.SetTexture ("_OutlineTex", Resources.Load<Texture>("Textures/outline_texture"));
			}
			if (tempRend.gameObject.GetComponent<AnimateOutlineShader> () == null) {
				tempRend.gameObject.AddComponent<AnimateOutlineShader> ();
			}
		}


		// A player-controlled turret drops its AI targets and gets a cyan outline instead of red.
		if(thisPlayer.isUnderControl)
		{
			targets.Clear ();
			Log.Write ("UserControl");
			
			foreach (Renderer tempRend in renderers)
			{
				tempRend.material.SetColor ("_OutlineColor", Color.cyan);
			}
		}

		// The outlines above are still refreshed, but a turret that went through Disable stays
		// neutral and inactive.
		if (disabledWasCalled)
			return;
		
		disabled = false;
		currState = States.AttackingEnemy;

		thisPlayer.animator.SetBool ("Disabled", false);

		if (!thisPlayer.room.showFoW)
			thisPlayer.HP_Canvas.SetActive (true);

	}


	protected override void Start () {
		base.Start ();

		soundKeys = new string[10];

		Player pp = GetComponent<Player>();

		if (pp != null) {
			for (int i = 0; i < soundKeys.Length; i++) {
				soundKeys [i] = pp.prefabName + "_StepSound" + i;
			}
		}

		// Equips the weapon looked up by its prefab key, so every walker starts with the same
		// weapon.
		thisPlayer.playerInventory.Equip<Weapons>(WeaponsManager.instance.getWeaponPrefab("turret_01_weapon_walker").gameObject.GetComponent<Weapons>());
	}
	
	protected override void Update () {
		base.Update();

		// Clears a leftover Disabled animator flag once the turret has a target and is active.
		if (target != null && !disabled && thisPlayer.animator.GetBool("Disabled"))
			thisPlayer.animator.SetBool ("Disabled", false);
	}

	public override void TurnUpdate()
	{
		
		base.TurnUpdate();
			
		if (GameManager.instance.wined || GameManager.instance.loose) {
			return;
		}

		//Если выключен - пропускаем ход
		if (disabled || currState == States.Neutral)
		{
			// Zeroing action points is how a turn is passed, and currState is forced to Neutral so
			// a disabled turret stays neutral.
			aiDebug ("AI Turret " + name + ": I'm neutral. Passing turn");

			currState = States.Neutral;

			thisPlayer.actionPoints = 0;

			return;
		}
			

		//Если свободен
		if (thisPlayer.actionsManager.actionsBuffer.Count == 0 && thisPlayer.resultParams.HP > 0 && thisPlayer.actionPoints > 0)
		{

			//Перебираем список целей
			foreach(Player p in targets.ToArray())
			{
				// Iterates a copy so entries can be removed; null entries and players whose tag no
				// longer matches the enemy tag are dropped.
				if(p == null)
					targets.Remove (p);
				else
				//Если у цели в списке поменялся тэг, то убираем её из списка
				if(p.tag != thisPlayer.enemyTag)
				{
					aiDebug ("AI Turret " + name + ": " + p.name + " changed his tag");
						
					RemoveTarget(p);
				}
			}
			
			target = GetBestTarget ();

			//Если таргет всё равно null, то пропускаем ход
			if (target == null) {
				aiDebug ("AI Turret " + name + ": GetBestTarget == null. Passing turn");

				thisPlayer.actionPoints = 0;

				return;
			}


			// Out of reach: highlight tiles within MovementRange, queue one TurretMove toward a
			// tile from which it can attack (falling back to the closest tile toward the target),
			// and return so the next call re-evaluates.
			if (thisPlayer.actionPoints > 0 && !CanAttackTarget (target, hearRange, 180, lookingRange))
			{
				MapManager.instance.removeTileHighlights();

				MapManager.instance.highlightTilesAt (thisPlayer.onTile.indexList, thisPlayer.resultParams.MovementRange);
				
				Tile bestTile = MapManager.instance.FindClosestTileTowardsTileToAttack (target.onTile, 0);

                if (bestTile == null)
                {
                    bestTile = MapManager.instance.FindClosestTileTowardsTarget((target).GetComponent<Player>(), 0);
                }

				thisPlayer.actionsManager.AddAction(new TurretMove (thisPlayer, bestTile, 0, 0));

				return;
			}
				
			// Attacking needs at least 3 action points, and the turning action is queued before
			// the attack so they run in that order.
			if (thisPlayer.actionPoints >= 3 && target != null && target.resultParams.HP > 0 && CanAttackTarget (target, hearRange, 180, lookingRange))
			{
				thisPlayer.actionsManager.AddAction (new TurretTurning (thisPlayer, target.transform.position, 0));

				float chance = thisPlayer.CalculateResultAttackChance(target);
				float rand = Random.Range (0f, 1f);
				bool isEvasionWorks = false;
				
				// Evasion succeeds when the roll exceeds the hit chance, e.g. chance 0.7 and roll
				// 0.85 give a miss; PlayerSound is handed to TurretAttack as its sound callback.
				if (rand > chance) {
					isEvasionWorks = true;
				}

				aiDebug ("AI Turret " + name + ": Turret attack. Attack chance: " + chance + "%; rand: " + rand + "; evade: " + isEvasionWorks);
				
				thisPlayer.actionsManager.AddAction (new TurretAttack (thisPlayer, MapManager.instance.IngameObjectToTile (target), isEvasionWorks, PlayerSound)); 

				return;
			}


			// Reached when the target is in reach but AP is under 3 or its HP is gone.
			aiDebug ("AI Turret " + name + ": Not enough AP. Passing turn");

			thisPlayer.actionPoints = 0;
			
		}
		
	}

	void PlayerSound()
	{
		if (thisPlayer.mainAudioSource != null && shotSound != null) {
			thisPlayer.mainAudioSource.PlayOneShot (shotSound);
		}
	}

	public void TurretWalkerMoveSound()
	{
		if (thisPlayer.mainAudioSource != null && moveSound != null) {
			thisPlayer.mainAudioSource.PlayOneShot (moveSound);
		}
	}

	public void TurretWalkerFootPlantSound()
	{
		// Picks one of the step keys at random, e.g. Random.value 0.37 times 10 gives index 3.
		int ind = (int) (soundKeys.Length * Random.value);
		SFXManager.PlaySFX (soundKeys [ind], transform);
	}

}

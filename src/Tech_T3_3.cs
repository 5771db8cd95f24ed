/*
 * Self-destruct for a summoned unit. Enter starts the visual explosion, Update waits about one
 * second, and Exit kills the unit and damages every occupant of a square around its tile. The area
 * damage is credited to the owner and based on the owner's weapon. explosioneffect creates
 * inhibitor_Explosion and mine_Explosion before starting sphereExplosioneffect and lighteffect,
 * because both of those read those fields.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class Tech_T3_3 : ActiveSkill
{
	/// <summary>
	/// Half-width of the damage square. The loops run from -2 to 2, so 3 covers a 5x5 area centred
	/// on the unit.
	/// </summary>
	private int damageRange = 3;

	private GameObject inhibitor_Explosion;
	private GameObject mine_Explosion;
	private GameObject explosion;

	private bool waitStart = false;
	private bool waitEnd = false;
	private float time;

	public Tech_T3_3(Player player) : base(player)
	{
		skillName = "Tech_T3_3";
		cooldown = 3;
		skillForTile.Add(TileHold.Player);
		skillForTile.Add(TileHold.Tile);

		skillType = SkillType.SummonSkill;

		// Half the max action points, truncated; for example, 7 gives 3.
		actionPoints = (int)(player.resultParams.actionPointsMax*0.5f);
	}

	public override void Init()
	{
		actionPoints = (int)(player.resultParams.actionPointsMax*0.5f);
	}

	public override void Enter ()
	{
		base.Enter ();
		CoroutineExecutor.instance.Execute(explosioneffect ());
		waitStart = false;
		waitEnd = false;
	}

	public override IEnumerator Update ()
	{
		upd = base.Update();
		while (upd.MoveNext()) yield return upd.Current;

		// Records the start time once, then waits every frame until one second has passed.
		if (!waitStart)
		{
			time = Time.time;
			waitStart = true;
			yield return new WaitForEndOfFrame();
		}
		while (waitStart && Time.time < time + 1)
		{
			yield return new WaitForEndOfFrame();
		}
		waitEnd = true;
		if (waitEnd) {
			yield break;
		}
	}

	public override void Exit ()
	{
		// Deals a zero-damage hit to the unit itself, then sets its HP to 0, so the unit does not
		// survive the skill.
		AttackInfo result = new AttackInfo();

		result.enemy = player;
		result.evade = false;
		result.fall = false;
		result.hitEnum = AttackInfo.HitEnum.One_Shot;
		result.weaponClass = Weapons.WeaponClasses.FireArm;
		result.damage = 0;
		player.HitDamage(result);

		player.resultParams.HP = 0;
		explosion = GameObject.Instantiate (GameManager.instance.GetComponent<SkillsManager> ().Explosion);

		explosion.transform.position = player.transform.position;

		explosion.GetComponent<ParticleSystem> ().Play ();
		GameObject.Destroy (explosion, 2);

		AttackInfo result2 = new AttackInfo();

		// The owner's Player is credited with the damage. It equals 1.5 times the owner's current
		// weapon maximum, truncated; for example, 40 gives 60.
		result2.enemy = player.owner.GetComponent<Player>();
		result2.evade = false;
		result2.fall = true;
		result2.hitEnum = AttackInfo.HitEnum.Rocket;
		result2.weaponClass = Weapons.WeaponClasses.FireArm;
		result2.damage = (int)(player.owner.GetComponent<Player>().playerInventory.currentWeapon.weaponDamageMax*1.5f);
		for (int i = -damageRange + 1; i < damageRange; i++) {
			for (int j = -damageRange + 1; j < damageRange; j++) {
				Tile tile = MapManager.instance.GetTileByGridPos((int)player.onTile.gridPosition.x + i, (int)player.onTile.gridPosition.y + j);
				IngameObject ingO = MapManager.instance.TileToIngameObject (tile);
				if (ingO != null) {
					// The same result is applied to every occupied tile, the unit's own tile
					// included. Only occupants other than the unit get the hit effect.
					DamageTarget (ingO, result2);

					if (ingO.GetComponent<Player> () != player) {
						GameObject effect_Trigger = GameObject.Instantiate (GameManager.instance.GetComponent<SkillsManager> ().Thanderball_Effect);

						effect_Trigger.transform.position = ingO.transform.position + new Vector3 (0, 0.2f, 0);
					}
				}
			}
		}
		Log.Write("Tech_T2_3: Exit from exit :)");
	}

	public override void EarlyCompletion()
	{
	}

	IEnumerator explosioneffect() {
		// After 0.4 s, spawns both explosion objects 0.3 units above the unit and starts the
		// growth and light coroutines that use them.
		yield return new WaitForSeconds (0.4f);
		inhibitor_Explosion = GameObject.Instantiate (GameManager.instance.GetComponent<SkillsManager> ().damage_inhibitor);

		inhibitor_Explosion.transform.position = player.transform.position + new Vector3 (0, 0.3f, 0);

		mine_Explosion = GameObject.Instantiate (GameManager.instance.GetComponent<SkillsManager> ().seysmo_Explosion);

		mine_Explosion.transform.position = player.transform.position + new Vector3 (0, 0.3f, 0);


		CoroutineExecutor.instance.Execute(sphereExplosioneffect ());
		CoroutineExecutor.instance.Execute(lighteffect ());

		yield return new WaitForSeconds (0.5f);
		yield break;

	}

	IEnumerator sphereExplosioneffect() {

		inhibitor_Explosion.GetComponent<ParticleSystem> ().startSize = 6;

		float index = 0;
		float index2 = 0;

		// Growth speeds up every frame. The inhibitor's steps are 0, 0.0002, 0.0005, 0.0009 and so
		// on, and the mine grows by index/700, a little faster. Both are destroyed once the
		// inhibitor's x scale reaches 7.
		while (inhibitor_Explosion.transform.localScale.x < 7) {
			inhibitor_Explosion.transform.localScale += new Vector3 (index / 1000, index / 1000, index / 1000);
			mine_Explosion.transform.localScale += new Vector3 (index / 700, index / 700, index / 700);
			index2 += 0.1f;
			index += index2 + 0.1f;
			yield return new WaitForEndOfFrame ();
		}

		GameObject.Destroy (inhibitor_Explosion);
		GameObject.Destroy (mine_Explosion);


		yield break;

	}

	IEnumerator lighteffect()
	{
		GameObject light = new GameObject();

		light.transform.position = inhibitor_Explosion.transform.position + new Vector3(0,0.1f,0);

		light.AddComponent<Light>().color = Color.blue;

		// Blue light that widens at 25 per second and brightens at 12 per second until its
		// intensity reaches 8, then it is destroyed.
		while (light.GetComponent<Light>().intensity < 8)
		{
			light.GetComponent<Light>().range += Time.deltaTime * 25.0f;
			light.GetComponent<Light>().intensity += Time.deltaTime * 12.0f;
			yield return new WaitForEndOfFrame();
		}

		GameObject.Destroy (light);

		yield break;
	}
}

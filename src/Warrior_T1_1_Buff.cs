/*
 * Shield buff added by Warrior_T1_1. The constructor spawns a shield effect at the Spine1 bone (or
 * a fallback), flashes a cyan light, sets the shield points and starts buffAnimation. Each frame
 * buffAnimation keeps the effect at the bone's height and the player's rotation. When it ends, it
 * removes the buff and rebuilds the Warrior_T1_1 skill in its slot with the configured cooldown
 * plus one.
 */
using UnityEngine;
using System.Collections;
using System;

public class Warrior_T1_1_Buff : BuffSkill
{
	private Transform playerTransform;
	private Vector3 difference;
	private float yDiff;
	private Transform buffTransf;
	private Transform parent;

	private GameObject buff_effect;
	private GameObject _player;

	public int shieldHP;
	public int shieldMaxHP;
	public float shieldCoef = 0.2f;
	public Warrior_T1_1_Buff(GameObject player)
	{
		_player = player;

		if (!player)
			return;

		skillName = "Warrior_T1_1_Buff";
		TimeOfEffect = 9999;
		TimePassed = 0;

		Transform spine = FindChild (player.transform, "Spine1");

		buff_effect = UnityEngine.Object.Instantiate(GameManager.instance.GetComponent<SkillsManager>().Shelter_Buff_effect, spine.position, Quaternion.identity) as GameObject;
		SFXManager.PlaySFX("ActiveSkill_" + skillName, buff_effect.transform);
		buff_effect.transform.position += player.transform.forward * 0.5f;

		buffTransf = buff_effect.transform;
		buffTransf.parent = player.transform;
		// difference keeps the effect's offset from the player. yDiff keeps its height above the
		// bone so it follows the spine's vertical movement.
		difference = buff_effect.transform.localPosition;
		parent = spine;
		playerTransform = player.transform;
		yDiff = buffTransf.position.y - parent.position.y;

		GameObject light = UnityEngine.Object.Instantiate (GameManager.instance.GetComponent<SkillsManager> ().multiLight, buff_effect.transform.position, Quaternion.identity) as GameObject;

		if (light) {
			light.GetComponent<ParticleSystem> ().startColor = Color.cyan;
			light.GetComponent<ParticleSystem> ().startSize = 4;
			light.GetComponent<ParticleSystem> ().startLifetime = 2;
			light.GetComponent<ParticleSystem> ().Stop ();
			light.GetComponent<ParticleSystem> ().Play ();

		}

		UnityEngine.Object.Destroy (light, 0.5f);

		// Shield equals MaxHP times the configured percent (default 0.2), raised to the configured
		// minimum (default 30). For example, 100 MaxHP gives 20, which is raised to 30.
		shieldMaxHP += (int)(player.GetComponent<Player> ().resultParams.MaxHP * BalanceManager.Instance.GetF(Warrior_T1_1.KEY_HP_SHIELD_PERCENT, 0.2f));
		shieldHP += shieldMaxHP;
		if (shieldHP < BalanceManager.Instance.GetI(Warrior_T1_1.KEY_MIN_HP_SHIELD, 30))
			shieldHP = BalanceManager.Instance.GetI(Warrior_T1_1.KEY_MIN_HP_SHIELD, 30);

		CoroutineExecutor.instance.Execute(buffAnimation());

	}

	/// <summary>
	/// Finds the first transform in _parent's hierarchy, _parent included, with exactly this name.
	/// If none matches, it falls back to the IngameObject's HitPosition, then to _parent itself.
	/// </summary>
	Transform FindChild(Transform _parent, string _name)
	{
		Transform[] list = _parent.GetComponentsInChildren<Transform>();
		Transform _target = null;
		for (int i = 0; i < list.Length; i++)
		{
			if(list[i].name == _name)
				return list[i];
		}
		_target = _parent.GetComponent<IngameObject>().HitPosition;
		if (_target == null)
			_target = _parent;
		return _target;
	}

	public override void use(Player player)
	{
	}
	public override void useEveryTurn(Player player)
	{
	}

	public IEnumerator buffAnimation()
	{
		// Ends once shieldHP is 0 or below or TimePassed equals TimeOfEffect. Nothing in this
		// class changes either value.
		while (TimePassed != TimeOfEffect && shieldHP > 0)
		{
			if (buffTransf && parent && playerTransform)
			{
				buffTransf.localPosition = difference;
				Vector3 _pos = buffTransf.position;
				_pos.y = parent.position.y + yDiff;
				buffTransf.position = _pos;
				buffTransf.rotation = playerTransform.rotation;
			}
			yield return new WaitForEndOfFrame();
		}

		if (_player) {
			Player playerClass = _player.GetComponent<Player> ();
			playerClass.buffs.Remove (this);
			// Replaces the slot's PlayerSkill with a fresh Warrior_T1_1 whose cooldown is the
			// configured value plus one, 6 by default.
			playerClass.playerSkills[playerClass.getSkillSlot(playerClass.getSkillByName("Warrior_T1_1"))] =  new PlayerSkill(
				new Warrior_T1_1 (playerClass),
				BalanceManager.Instance.GetI(Warrior_T1_1.KEY_COOLDOWN, 5) + 1
			);
		}
		if (buff_effect)
			GameObject.Destroy (buff_effect);
		yield break;
	}

}

/*
 * Timed buff that fires an extra projectile each time its holder starts a new attack. The
 * constructor spawns an effect beside the "Root" transform, plays a sound and starts exoAttacks,
 * which polls every frame until TimePassed equals TimeOfEffect. When the holder's last action is
 * an attack with a target and the current action has a new hash code, exoAttacks launches
 * exoAttackAnimation. That coroutine flies a projectile to the target, deals scaled weapon damage
 * and clears lastAttackTarget. When the duration ends, the buff removes itself from the holder's
 * buffs and destroys its effect.
 */
using UnityEngine;
using System.Collections;

public class Kinekt_T2_2_Buff : BuffSkill
{
	private GameObject buff_effect;
	private GameObject _player;
	private Player playerClass;
	private int lastAttackID;
	private float speed = 2f;

	public Kinekt_T2_2_Buff(GameObject player)
	{
		// With no player object the constructor leaves every field at its default and starts no
		// coroutine.
		if(player == null)
		{
			return;
		}
		_player = player;
		playerClass = _player.GetComponent<Player>();
		skillName = "Kinekt_T2_2_Buff";
		TimeOfEffect = BalanceManager.Instance.GetI("CombatKinetic.Skill.T2.duration",3);
		TimePassed = 0;
		Transform parent = FindChild(player.transform, "Root");
		buff_effect = Instantiate(GameManager.instance.GetComponent<SkillsManager>().ExoEssence,
																		parent.position + new Vector3(0,2,0), Quaternion.identity) as GameObject;
		// The effect is lifted 2 units above the parent and then shifted 0.3 units toward the
		// parent's left.
		buff_effect.transform.position += parent.right * -0.3f;
		buff_effect.transform.parent = parent;
		SFXManager.PlaySFX("ActiveSkill_"+skillName, buff_effect.transform);
		CoroutineExecutor.instance.Execute(exoAttacks());
	}

	private Transform FindChild(Transform _parent, string _name)
	{
		Transform[] childs = _parent.GetComponentsInChildren<Transform>();
		Transform _returnObj = null;
		for(int i = 0; i < childs.Length; i++)
		{
			if(childs[i].name == _name)
			{
				return childs[i];
			}
		}

		_returnObj = _parent.GetComponent<IngameObject>().HitPosition;
		if(_returnObj == null)
		{
			_returnObj = _parent;
		}

		return _returnObj;
	}

	override public void use(Player player)
	{
	}

	override public void useEveryTurn(Player player)
	{

	}

	IEnumerator exoAttacks()
	{
		while(TimePassed != TimeOfEffect)
		{
			// The condition stays true for every frame of one attack action; storing that action's
			// hash code limits each action to a single shot.
			if(playerClass != null && playerClass.lastAttackTarget != null &&
				playerClass.actionsManager.lastActionName == "Attack action" &&
				playerClass.actionsManager.current != null &&
				lastAttackID != playerClass.actionsManager.current.GetHashCode())
			{
				lastAttackID = playerClass.actionsManager.current.GetHashCode();
				CoroutineExecutor.instance.Execute(exoAttackAnimation());
			}

			yield return new WaitForEndOfFrame();
		}
		if(playerClass != null)
		{
			playerClass.buffs.Remove(this);
		}

		if(buff_effect != null)
		{
			Destroy(buff_effect);
		}
		yield break;
	}

	IEnumerator exoAttackAnimation()
	{
		IngameObject target = null;
		GameObject boolet = null;

		if(playerClass == null)
		{
			playerClass.lastAttackTarget = null;
			yield break;
		}

		if(playerClass != null && playerClass.lastAttackTarget != null)
		{
			boolet = Instantiate(GameManager.instance.GetComponent<SkillsManager>().exoBoolet,
			                                                 buff_effect.transform.position, Quaternion.identity) as GameObject;
			target = playerClass.lastAttackTarget;
			boolet.transform.LookAt(target.HitPosition.position);
		}

		// lerpCoef grows by deltaTime*speed, so at speed 2 the flight lasts about half a second.
		// Both ends are re-read each frame, so the shot follows a moving target.
		float lerpCoef = 0f; 
		while(lerpCoef < 1f && target!=null)
		{
			boolet.transform.position = Vector3.Lerp(buff_effect.transform.position,
				                                      target.HitPosition.transform.position, lerpCoef);
			lerpCoef += Time.deltaTime*speed;

			yield return new WaitForEndOfFrame();
		}
		if(boolet != null)
		{
			Destroy(boolet);
		}

		if(target != null)
		{
			AttackInfo atInfo = new AttackInfo();
			playerClass.playerInventory.interf.ResultDamage(ref atInfo, playerClass, target);
			// In networked play rand is forced to 1, which removes the random roll: a crit then
			// happens only when weaponCritChanceModifier is at least 1.
			float rand = UnityEngine.Random.Range(0f, 1f);
			// region mp active for every m/u
			if(NetworkingDataCacheModel.instance!=null && NetworkingDataCacheModel.instance.isNetworking)
			{
				rand = 1f;
			}
			bool crit = false;
			if(rand <= playerClass.playerInventory.interf.weaponCritChanceModifier)
			{
				crit = true;
			}
			atInfo.crit = crit;
			atInfo.critDamage = playerClass.playerInventory.interf.weaponCritPower;
			// Final damage is the ResultDamage figure times the coefficient, truncated; 50 damage
			// with the 0.2 fallback gives 10.
			atInfo.damage = (int)(atInfo.damage*BalanceManager.Instance.GetF("CombatKinetic.Skill.T2.weaponDamageCoef",0.2f));

			target.HitDamage(atInfo);
		}

		if(playerClass != null)
		{
			// Clearing lastAttackTarget means another attack must set a target before the next
			// shot can fire.
			playerClass.lastAttackTarget = null;
		}
		yield break;
	}
}

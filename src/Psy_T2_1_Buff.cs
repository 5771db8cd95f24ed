/*
 * A timed buff that raises the owner's crit chance by 0.2 and crit damage by 0.5. While it lasts,
 * it fires a projectile from an effect near the owner's shoulder after each new attack. The
 * constructor spawns that effect, parents it to the player and starts exoAttacks, which polls
 * every frame for an attack action it has not seen yet and starts exoAttackAnimation for it. The
 * animation waits, flies the projectile to the last attack target, deals a share of the weapon
 * damage and clears lastAttackTarget. The buff removes itself and its effect once TimePassed
 * reaches TimeOfEffect.
 */
using UnityEngine;
using System.Collections;

#region BuffSkill

public class Psy_T2_1_Buff : BuffSkill
{

	GameObject buff_effect;
	GameObject _player;
	Player playerClass;

	public Psy_T2_1_Buff(GameObject player) : base() {
		_player = player;
		playerClass = _player.GetComponent<Player>();
		skillName = "Psy_T2_1_Buff";
		// Duration in turns comes from the balance table, 4 when the key is absent.
		TimeOfEffect = BalanceManager.Instance.GetI ("MediumDestructor.Skill.T2.duration", 4);
		TimePassed = 0;

        buff_effect = GameObject.Instantiate (GameManager.instance.GetComponent<SkillsManager> ().AllyInomorf, player.transform.position + new Vector3 (0, 2, 0), Quaternion.identity) as GameObject;
		// The effect is spawned 2 units above the player, then shifted 0.3 to the player's left.
		buff_effect.transform.position += _player.transform.right * -0.3f;
		buff_effect.transform.parent = player.transform;

		CoroutineExecutor.instance.Execute (exoAttacks ());
	}

	private Transform FindChild(Transform _parent, string _name) {

		Transform[] all = _parent.GetComponentsInChildren<Transform>();
		Transform result = null;
		for (int i = 0; i < all.Length; i++) {
			if(all[i].name == _name) {
				return all[i];
			}
		}

		result = _parent.GetComponent<IngameObject>().HitPosition;
		if(result == null) {
			result = _parent;
		}
		return result;
	}
	
	public override void use(Player player) {
		player.resultParams.critChance += 0.2f;
		player.resultParams.critDamage += 0.5f;
	}


	public override void useEveryTurn(Player player) {
	}

	IEnumerator exoAttacks() {
		while (TimePassed != TimeOfEffect) {
			// The hash of the current action tells one attack from the next, so each attack action
			// launches one projectile even though this check runs every frame.
			if (playerClass != null && playerClass.lastAttackTarget != null && playerClass.actionsManager.lastActionName == "Attack action"  && playerClass.actionsManager.current != null && lastAttackID != playerClass.actionsManager.current.GetHashCode()) {
				lastAttackID = playerClass.actionsManager.current.GetHashCode();
                CoroutineExecutor.instance.Execute (exoAttackAnimation());
			}

			yield return new WaitForEndOfFrame();
		}
		playerClass.buffs.Remove (this);
        GameObject.Destroy (buff_effect);
	}

	int lastAttackID;
	IEnumerator exoAttackAnimation() {

		// The shot waits a random 1 to 2 seconds; in a networked game the wait is fixed at 2
		// seconds instead.
		float rand = Random.Range(1f,2f);
		
		if(NetworkingDataCacheModel.instance != null && NetworkingDataCacheModel.instance.isNetworking) {
			rand = 2; //Fix timing de desmaia se muito cedo
		}
		
		yield return new WaitForSeconds(rand);
		GameObject boolet = null;
		IngameObject target = null;

		if (playerClass == null) {
			playerClass.lastAttackTarget = null;
			yield break;
		}

		if (playerClass != null && playerClass.lastAttackTarget != null) {
			target = playerClass.lastAttackTarget;
		}
		
		if (target != null) {
            Vector3 startPos = buff_effect != null ? buff_effect.transform.position : playerClass.transform.position + new Vector3 (0, 2, 0);
            boolet = GameObject.Instantiate (GameManager.instance.GetComponent<SkillsManager> ().exoBoolet, startPos, Quaternion.identity) as GameObject;
			boolet.transform.LookAt (target.HitPosition.position);

			float lerpCoef = 0;
			
			// startPos is refreshed each frame so the projectile follows the moving effect; at
			// speed 2 the flight takes about half a second.
			while(lerpCoef < 1 && target != null) {
				if (buff_effect != null) {
					startPos = buff_effect.transform.position;
				}
				boolet.transform.position = Vector3.Lerp(startPos, target.HitPosition.transform.position, lerpCoef);
				lerpCoef += Time.deltaTime * speed;
				yield return new WaitForEndOfFrame();
			}

			if (boolet != null) {
				GameObject.Destroy (boolet);
			}
			
			if(target != null) {
				AttackInfo atInfo = new AttackInfo();
				playerClass.playerInventory.interf.ResultDamage(ref atInfo, playerClass, target);
				
				// In a networked game rand2 is 1, so a crit happens only if
				// weaponCritChanceModifier is at least 1.
				float rand2 = Random.Range(0f,1f);
				
				if(NetworkingDataCacheModel.instance != null && NetworkingDataCacheModel.instance.isNetworking) {
					rand2 = 1f; //Fix rng dmg
				}
				
				bool crit = false;
				if(rand2 <= playerClass.playerInventory.interf.weaponCritChanceModifier) {
					crit = true;
				}
				
				atInfo.crit = crit;
				atInfo.critDamage = playerClass.playerInventory.interf.weaponCritPower;
				// Only a share of the computed damage lands: with the default 0.2 coefficient, 50
				// damage becomes 10.
				atInfo.damage = (int)(atInfo.damage * BalanceManager.Instance.GetF("MediumDestructor.Skill.T2.weaponDamageCoef", 0.2f));
				target.HitDamage(atInfo);
			}
			
		}
		
		// next enemy
		playerClass.lastAttackTarget = null;

	}

	float speed = 2f;


}
#endregion

/*
 * Applies a control debuff from a caster to a target and animates an effect that travels between
 * them until the debuff expires. The constructor either refreshes a same-named debuff already on
 * the target, or spawns the effect and starts buffAnimation through CoroutineExecutor. While the
 * instance is active, use sets isUnderControl. buffAnimation repeats its flights until TimePassed
 * equals TimeOfEffect.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class Pw_T3_Debuff : DebuffSkill
{
	GameObject buff_effect;

	GameObject _target;
	Player _player;

	public Pw_T3_Debuff(GameObject target, Player player)
	{
		skillName = "Psy_T2_3_Debuff";

		_target = target;
		_player = player;



		// Duration is the balance value plus one, so the default of 3 gives TimeOfEffect 4.
		TimeOfEffect = BalanceManager.Instance.GetI ("ParallelWorld.Skill.T3.debuffDuration", 3) + 1;
		TimePassed = 0;


		DebuffSkill newDebuff = target.GetComponent<IngameObject>().getDebuffSkillByName(skillName);
		// A debuff with this name already on the target gets a fresh duration instead of stacking.
		// This instance is flagged to remove itself on its first call and creates no second
		// effect.
		if(newDebuff != null)
		{
			newDebuff.TimePassed = 0; 
			newDebuff.TimeOfEffect = this.TimeOfEffect;
			onDeleteDebuf = true;
			return;
		}

		// The effect spawns at the caster's Head, not the target's.
		Transform TargetPos = FindChild(player.transform, "Head");

		buff_effect  =  Object.Instantiate(GameManager.instance.GetComponent<SkillsManager>().NeiroControlVFX, TargetPos.position,  Quaternion.identity) as GameObject;

		CoroutineExecutor.instance.Execute(buffAnimation());
	}
	
	Transform FindChild(Transform _parent, string _name)
	{
		Transform[] ch = _parent.GetComponentsInChildren<Transform>();
		Transform result = null;
		for(int i = 0; i <ch.Length; i++)
		{
			if(ch[i].name == _name)
			{
				return ch[i];
			}
		}
		result = _parent.GetComponent<IngameObject>().HitPosition;
		if(result == null)
		{
			result = _parent;
		}
		return result;
	}

	public override void useEveryTurn(Player target)
	{
		


		if(onDeleteDebuf)
		{
			target.debuffs.Remove(this);
			return;
		}


	}

	public override void use (Player player)
	{
		if(onDeleteDebuf)
		{
			player.debuffs.Remove(this);
			return;
		}
		player.isUnderControl = true;
		
	}

	public IEnumerator buffAnimation()
	{
		var buffPS = buff_effect.transform.GetChild(0).GetComponent<ParticleSystem>();

		while(TimePassed != TimeOfEffect)
		{
			
		
			Vector3 start_pos = _player.HitPosition.position + new Vector3(0f, 0.2f, 0f);
			Vector3 end_pos = _target.GetComponent<Player>().HitPosition.position + new Vector3(0f, 0.2f, 0f);
			
			buff_effect.transform.position = start_pos;
			buffPS.Play();
			
			float lerpCoef = 0f;
			float upCoef = 0f;
			
			// Each flight takes about one second because lerpCoef grows by frame time. The lift
			// rises with lerpCoef up to 0.5 and then shrinks by frame time, so the arc peaks about
			// 0.5 units above the straight line.
			while(lerpCoef < 1f)
			{
				lerpCoef += Time.deltaTime;
				buff_effect.transform.position = Vector3.Lerp(start_pos, end_pos, lerpCoef);
				
				if(lerpCoef < 0.5f) 
				{
					upCoef = lerpCoef;
				}
				else
				{
					upCoef -= Time.deltaTime;
				}

                buff_effect.transform.position = new Vector3(buff_effect.transform.position.x, buff_effect.transform.position.y + upCoef, buff_effect.transform.position.z);

                yield return new WaitForEndOfFrame();
			}

			buffPS.Stop();
			yield return new WaitForSeconds(0.5f);

			yield return new WaitForEndOfFrame();
		}
		buffPS.Stop();
		yield return new WaitForSeconds(0.2f);
		Object.Destroy(buff_effect);
		yield break;
	}
}

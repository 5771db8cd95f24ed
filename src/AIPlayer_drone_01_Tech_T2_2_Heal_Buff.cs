/*
 * Heal-over-time buff that spins a green cross above the target's head and, each time use runs,
 * restores 5% of maximum HP, capped at the maximum. The constructor spawns and parents the cross,
 * then starts the spin coroutine, which destroys the cross once TimePassed equals TimeOfEffect
 * (4).
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AIPlayer_drone_01_Tech_T2_2_Heal_Buff : BuffSkill
{
	GameObject cross;
	Player _player;
	int _skillLvl;

	public AIPlayer_drone_01_Tech_T2_2_Heal_Buff(Player player)
	{
		skillName = "AIPlayer_drone_01_Tech_T2_2_Heal_Buff";
		_player = player;
		TimeOfEffect = 4;
		TimePassed = 0;
		
		Transform _neck = FindChild(player.transform, "Head");
		cross = Object.Instantiate(GameManager.instance.GetComponent<SkillsManager>().green_cross_particle, _neck.position, GameManager.instance.GetComponent<SkillsManager>().green_cross_particle.transform.rotation) as GameObject;
		cross.transform.parent = _neck;
		// Keeps the cross centred on the head bone in X and Z and lifts it 0.2 local units.
		cross.transform.localPosition = new Vector3(0, cross.transform.localPosition.y + 0.2f, 0);
		SFXManager.PlaySFX("AIPlayer_drone_01_Tech_T2_2_Heal_Buff", player.transform);
		CoroutineExecutor.instance.Execute(buffAnimation());
	}

	/// <summary>
	/// Returns the first transform named _name among _parent and its descendants, else the
	/// IngameObject's HitPosition, else _parent itself.
	/// </summary>
	Transform FindChild(Transform _parent, string _name)
	{
		Transform[] _childs = _parent.GetComponentsInChildren<Transform>();
		Transform goToReturn = null;
		for(int i = 0; i < _childs.Length; i++)
		{
			if(_childs[i].name == _name)
			{
				return _childs[i];
			}
		}
		goToReturn = _parent.GetComponent<IngameObject>().HitPosition;
		if(goToReturn == null)
		{
			goToReturn = _parent;
		}
		return goToReturn;
	}

	public override void use(Player player)
	{
		Log.Write(player.name);
		if(player.resultParams.HP < player.resultParams.MaxHP)
		{
			// The heal is truncated to int: MaxHP 250 heals 12, and any MaxHP below 20 heals 0. HP
			// 245 of 250 rises to 257 and is then clamped to 250.
			player.resultParams.HP += (int)(player.resultParams.MaxHP * 0.05f);
			if(player.resultParams.HP > player.resultParams.MaxHP)
			{
				player.resultParams.HP = player.resultParams.MaxHP;
			}
		}
	}

	public override void useEveryTurn(Player player)
	{

	}

	public IEnumerator buffAnimation()
	{
		while(TimePassed != TimeOfEffect)
		{
			// Turns the cross one degree per frame for as long as TimePassed differs from
			// TimeOfEffect.
			cross.transform.Rotate(Vector3.up, 1);
			yield return new WaitForEndOfFrame();
		}
		Destroy(cross);
		yield break;
	}
}

/*
 * Timed shield buff whose hit points come from the holder's Absorbation stat. The constructor
 * reads the duration and absorption coefficient from BalanceManager, attaches an effect at the
 * "Spine" transform and sizes the shield. buffAnimation polls each frame until the duration ends
 * or shieldHP reaches zero. It then puts Kinekt_T2_3 on cooldown, refreshes the active panel if a
 * tile is selected, removes the buff and destroys the effect.
 */
using UnityEngine;
using System.Collections;

public class Kinekt_T2_3_Buff : BuffSkill
{
    private GameObject buff_effect;
	private GameObject _player;
	public int shieldHP;
	public int shieldMaxHP;
	public float shieldCoef = 0.2f;
	
	public Kinekt_T2_3_Buff(GameObject player)
	{
		_player = player;
		skillName = "Kinekt_T2_3_Buff";
		TimeOfEffect = BalanceManager.Instance.GetI("MasterKinetic.Skill.T2.duration",2);
		TimePassed = 0;
		shieldHP = 0;
		shieldMaxHP = 0;
		shieldCoef = BalanceManager.Instance.GetF(Kinekt_T2_3.KEY_ABSORBATION_COEF,0.2f);
		
        Transform parent = FindChild(player.transform, "Spine");
        buff_effect = Instantiate(GameManager.instance.GetComponent<SkillsManager>().ExoArmor,
                                    parent.position, Quaternion.identity) as GameObject;
        buff_effect.transform.parent = parent;
		
		// Shield size is Absorbation times shieldCoef, truncated and raised to at least
		// minShieldAmount. For example, 100 Absorbation at 0.2 gives 20, and the fallback minimum
		// lifts that to 30.
		int value = (int)(player.GetComponent<Player>().resultParams.Absorbation * shieldCoef);
		int minShieldAmount = BalanceManager.Instance.GetI(Kinekt_T2_3.KEY_MIN_SHIELD_AMOUNT,30);
		if(value < minShieldAmount)
		{
			value = minShieldAmount;
		}
		// Both values start at zero, so after these two lines shieldMaxHP and shieldHP both equal
		// value.
		shieldMaxHP += value;
		shieldHP += shieldMaxHP;
		
		CoroutineExecutor.instance.Execute(buffAnimation());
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
	
	public override void useEveryTurn(Player player)
	{

	}

    public IEnumerator buffAnimation()
	{
		// shieldHP is public, and this loop also ends as soon as shieldHP drops to zero or below.
		while(TimePassed != TimeOfEffect && shieldHP > 0)
        {
			yield return new WaitForEndOfFrame();
		}
        Player player = _player.GetComponent<Player>();
		if(player != null)
		{
            Skill tempSkill = player.getSkillByName("Kinekt_T2_3");
            if(tempSkill != null)
            {
                int index = player.getSkillSlot(tempSkill);
                // The cooldown is set one higher than the balance value, so the fallback of 6
                // gives 7.
                player.playerSkills[index].cooldown = BalanceManager.Instance.GetI("MasterKinetic.Skill.T2.cooldown",6)+1;
				if(ActivePanelController.instance.activeTile != null)
                {
                    CoroutineExecutor.instance.Execute(ActivePanelController.instance.ShowFlowerPanel(ActivePanelController.instance.activeTile._tileHold));
                }
            }
			player.buffs.Remove(this);
        }
		Destroy(buff_effect);
		yield break;
	}
}

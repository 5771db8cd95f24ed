/*
 * Computes a per-turn HP recovery coefficient from the character's MaxHP and a balance-table
 * bracket. It stores the value on both the injected model and the static CharacterBuildModel
 * instance.
 */
using System;
using strange.extensions.command.impl;
using UnityEngine;
using strange.extensions.dispatcher.api;

public class GetHpCoefCommand : BaseCommand 
{
    [Inject] public CharacterBuildModel charModelSingleton { get; private set; }
	
	public override void Execute ()
	{
		// At full HP the method returns early, and both models keep their previous coefficient.
		if (charModelSingleton.HP == charModelSingleton.MaxHP)
			return;
		
		float coef = GetCoefByMaxHP(charModelSingleton.MaxHP);
		
		charModelSingleton.HPRecoverCoef = coef;
		CharacterBuildModel.instance.HPRecoverCoef = coef;
	}
	
	private float GetCoefByMaxHP(int maxHP)
	{
		float koef = 0;
		if (maxHP < 150) 
		{
			koef = BalanceManager.Instance.GetIntValue ("HPRecoveryPointsByMaxHP.150", "Default", 0);
		} 
		else if (maxHP < 250) 
		{
			koef = BalanceManager.Instance.GetIntValue ("HPRecoveryPointsByMaxHP.250", "Default", 0);
		} 
		else if (maxHP < 320) 
		{
			koef = BalanceManager.Instance.GetIntValue ("HPRecoveryPointsByMaxHP.320", "Default", 0);
		} 
		else if (maxHP < 650) 
		{
			koef = BalanceManager.Instance.GetIntValue ("HPRecoveryPointsByMaxHP.650", "Default", 0);
		} 
		else if (maxHP < 900) 
		{
			koef = BalanceManager.Instance.GetIntValue ("HPRecoveryPointsByMaxHP.900", "Default", 0);
		}
		else 
		{
			koef = BalanceManager.Instance.GetIntValue ("HPRecoveryPointsByMaxHP.900+", "Default", 0);
		}
		
		// The brackets use strict less-than, so MaxHP 250 reads the 320 entry. Example: MaxHP 200
		// reads the 250 entry; if that entry is 4, then 200 / 100 / 4 gives 0.5 per turn. That
		// doubles to 1.0 while the stored subscription date is later than now.
		float valPerTurn = maxHP / 100f / koef;
		
		if (SaveLoadDelete._user.subscriptionBuyingDate != string.Empty && DateTime.Parse(SaveLoadDelete._user.subscriptionBuyingDate) > DateTime.Now)
		{
			valPerTurn = valPerTurn*2;
		}
		
		return valPerTurn;
	}
}

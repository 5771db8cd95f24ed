/*
 * Works out how long until the character's HP is full. LoadView and Update dispatch E_GetHPCoef
 * and then read HPRecoverCoef. They credit seconds since LastSavedDate times that coefficient as
 * AddedHP and store the seconds still needed in charModelSingleton.timer. UpdateTimer is a
 * coroutine that counts the timer down one second at a time, clamps HP to MaxHP and then stamps
 * LastSavedDate.
 */
using UnityEngine;
using System.Collections;
using System;

public class CustomTimerView : BaseView {

	[Inject]
	public CharacterBuildModel charModelSingleton{get; private set;}

	private float _currentHP;


	public void LoadView ()
	{
		if(charModelSingleton.HP == charModelSingleton.MaxHP) return;

		dispatcher.Dispatch (EventGlobal.E_GetHPCoef);
		float HPRecoverCoef = charModelSingleton.HPRecoverCoef;
		var timeDiff = (DateTime.UtcNow - SaveLoadDelete.LastSavedDate);
		float additionalHp = (float)timeDiff.TotalSeconds * HPRecoverCoef;
		SaveLoadDelete.AddedHP = additionalHp;
		float _additionHp = charModelSingleton.HP + SaveLoadDelete.AddedHP;
		// Example: HP 40, MaxHP 100, coefficient 0.5 and 60 s elapsed give AddedHP 30, so 70 HP
		// and (100 - 70) / 0.5 = 60 s to wait.
		float secToWait = (charModelSingleton.MaxHP - _additionHp)/HPRecoverCoef;
		TimeSpan tStamp = TimeSpan.FromSeconds(secToWait);
		charModelSingleton.timer = tStamp;
	}

	void Update()
	{
		// Once stored HP plus AddedHP reaches MaxHP, the timer is no longer recomputed and keeps
		// its last value.
		if(SaveLoadDelete.AddedHP + charModelSingleton.HP >= charModelSingleton.MaxHP) return;

		dispatcher.Dispatch (EventGlobal.E_GetHPCoef);
		float HPRecoverCoef = charModelSingleton.HPRecoverCoef;
		var timeDiff = (DateTime.UtcNow - SaveLoadDelete.LastSavedDate);
		float additionalHp = (float)timeDiff.TotalSeconds * HPRecoverCoef;
		SaveLoadDelete.AddedHP = additionalHp;
		float _additionHp = charModelSingleton.HP + SaveLoadDelete.AddedHP;
		float secToWait = (charModelSingleton.MaxHP - _additionHp)/HPRecoverCoef;
		TimeSpan tStamp = TimeSpan.FromSeconds(secToWait);
		charModelSingleton.timer = tStamp;
	}

	public IEnumerator UpdateTimer()
	{
		dispatcher.Dispatch (EventGlobal.E_GetHPCoef);
		float coef = charModelSingleton.HPRecoverCoef;
		// Uses stored HP only, without AddedHP.
		float seconds_wait = (charModelSingleton.MaxHP - charModelSingleton.HP) / coef;
		TimeSpan tStamp = TimeSpan.FromSeconds (seconds_wait);

		while (tStamp.TotalSeconds > 0) 
		{
			charModelSingleton.timer = tStamp;
			yield return new WaitForSeconds(1); 
			dispatcher.Dispatch (EventGlobal.E_GetHPCoef);
			// Whole seconds are subtracted, so 2.5 s gives 2.5, 1.5, 0.5 and the loop ends after
			// three waits.
			tStamp = tStamp.Subtract (new TimeSpan (0,0,1));
		}

		if(charModelSingleton.HP > charModelSingleton.MaxHP)
			charModelSingleton.HP = charModelSingleton.MaxHP;
	
		SaveLoadDelete.LastSavedDate = DateTime.UtcNow;

		yield return null;
	}

	public void RemoveView()
	{

	}

	void OnDestroy()
	{
	}
}

/*
 * Builds an avatar image name from a character's class and gender, folding the twelve handled
 * classes into six avatar groups.
 */
using System;
using UnityEngine;

public class CharacterAvatar
{
	public CharacterAvatar ()
	{
	}

	/// <summary>
	/// Returns avatar_&lt;group&gt;_&lt;gender&gt;, with both parts lowercased. For example,
	/// CombatKinetic falls in the MilitaryKinetic group, giving avatar_militarykinetic_ followed by
	/// the lowercased gender name. A null model yields an empty string. A class with no case logs
	/// and leaves the group empty, which produces a double underscore.
	/// </summary>
	public static string Get(CharacterBuildModel charModelSingleton)
	{
		if(charModelSingleton == null)
			return String.Empty;

		string _path = String.Empty;
		switch (charModelSingleton.className) {
		case ClasesStateEnum.MilitaryKinetic: 
            _path = ClasesStateEnum.MilitaryKinetic.ToString();
            break; 
		case ClasesStateEnum.CombatKinetic: 
            _path = ClasesStateEnum.MilitaryKinetic.ToString();
            break; 
		case ClasesStateEnum.MasterKinetic:
            _path = ClasesStateEnum.MilitaryKinetic.ToString();
            break; 
		case ClasesStateEnum.Sniper: 
            _path = ClasesStateEnum.Sniper.ToString();
            break; 
		case ClasesStateEnum.CombatMedic: 
            _path = ClasesStateEnum.Sniper.ToString();
            break; 
		case ClasesStateEnum.CyberEngineer:
            _path = ClasesStateEnum.Sniper.ToString();
            break; 
		case ClasesStateEnum.MediumDestructor: 
            _path = ClasesStateEnum.MediumDestructor.ToString();
            break; 
		case ClasesStateEnum.MediumGuardian:
            _path = ClasesStateEnum.MediumDestructor.ToString();
            break; 
		case ClasesStateEnum.MediumMaster:
            _path = ClasesStateEnum.MediumDestructor.ToString();
            break; 
		case ClasesStateEnum.Stormtrooper:
            _path = ClasesStateEnum.Stormtrooper.ToString();
            break; 
		case ClasesStateEnum.Destructor: 
            _path = ClasesStateEnum.Destructor.ToString();
            break; 
		case ClasesStateEnum.Agent: 
            _path = ClasesStateEnum.Agent.ToString();
            break; 
		default: 
            Log.Write("No"); 
            break;
		}
        string genderString = charModelSingleton.gender.ToString();

		string   str = "avatar_" + _path.ToLower() +"_"+ genderString.ToLower();
		return str;
	}
}

/*
 * Registry of passive skills. Awake reflects over every loaded assembly, collects each subclass of
 * PassiveSkill, direct or indirect, and creates one prototype of each through its parameterless
 * constructor. GetPassiveSkillByName returns null until Awake has run or when no prototype
 * matches.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Reflection;

public class PassiveSkillsManager : MonoBehaviour {
	private static List<PassiveSkill> passives = null;
	public static PassiveSkill GetPassiveSkillByName( string passiveSkillName ) {
		if( passives == null ) {
			return null;
		}

		foreach( PassiveSkill aSkill in passives ) {
			if( aSkill.skillName == passiveSkillName ) {
				// Returns a new instance of the first matching prototype's type, so callers never
				// share the prototype.
				return Activator.CreateInstance( aSkill.GetType() ) as PassiveSkill;
			}
		}

		return null;
	}

	void Awake() {
		List<Type> passiveSkills = new List<Type>();

		Assembly[] loadedAssemblies = AppDomain.CurrentDomain.GetAssemblies();

		foreach( Assembly anAssembly in loadedAssemblies ) {
			Type[] typesInProject = anAssembly.GetTypes();
			foreach( Type oneType in typesInProject ) {
				if( oneType.IsSubclassOf( typeof( PassiveSkill ) ) ) {
					passiveSkills.Add( oneType );
				}
			}
		}

		passives = new List<PassiveSkill>();
		foreach( Type aSkill in passiveSkills ) {
			object passiveSkill = Activator.CreateInstance( aSkill );
			passives.Add( passiveSkill as PassiveSkill );
		}
	}
}

/// <summary>
/// Class skills by class and tier; EnemyData.GetSkillByName builds the Skill for each. NONE is
/// 0, so an unset slot holds no skill.
/// </summary>
public enum Skills
{
	NONE,

	Sniper_T1,
	Sniper_T2,
	Sniper_T3,

	CyberEng_T1,
	CyberEng_T2,
	CyberEng_T3,

	CyberTech_T1,
	CyberTech_T2,
	CyberTech_T3,

	Destructor_T1,
	Destructor_T2,
	Destructor_T3,

	Stormtrooper_T1,
	Stormtrooper_T2,
	Stormtrooper_T3,

	Agent_T1,
	Agent_T2,
	Agent_T3,

	WarKinekt_T1,
	WarKinekt_T2,
	WarKinekt_T3,

	BattleKinekt_T1,
	BattleKinekt_T2,
	BattleKinekt_T3,

	MasterKinekt_T1,
	MasterKinekt_T2,
	MasterKinekt_T3,

	DestroyerPsyMedium_T1,
	DestroyerPsyMedium_T2,
	DestroyerPsyMedium_T3,

	GuardPsyMedium_T1,
	GuardPsyMedium_T2,
	GuardPsyMedium_T3,

	MasterPsyMedium_T1,
	MasterPsyMedium_T2,
	MasterPsyMedium_T3
}

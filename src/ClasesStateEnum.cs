///<summary>
/// State enum for ClasesStateEnum.
///</summary>
public enum ClasesStateEnum
{
	MilitaryKinetic,
	CombatKinetic,
	MasterKinetic,
	Sniper,
	CombatMedic,
	CyberEngineer,
	MediumDestructor,
	MediumGuardian,
	MediumMaster,
	Stormtrooper,
	Destructor,
	Agent,
	/// <summary>
	/// None is last, value 12; a zero-initialised field reads MilitaryKinetic, not None.
	/// </summary>
	None
}

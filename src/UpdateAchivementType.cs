/// <summary>
/// Which AchiveManager method an E_Achivement update calls.
/// </summary>
public enum UpdateAchivementType
{
	IncrementCounter,
	ResetCounter,
	SetAchivement
}

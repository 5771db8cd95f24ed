/// <summary>
/// Payload of E_Achivement: the AchiveManager call to make, its achievement and, for
/// IncrementCounter, the amount.
/// </summary>
public class UpdateAchiveData
{
	public UpdateAchivementType type;
	public Achive achive;
	public int count;

	public UpdateAchiveData(UpdateAchivementType _type, Achive _achive, int _count)
	{
		type = _type;
		achive = _achive;
		count = _count;
	}
}

/// <summary>
/// Runs an E_Achivement update on the AchiveManager.
/// </summary>
public class UpdateAchiveCommand : BaseCommand
{
	public override void Execute()
	{
		// The cast throws when the event carries another type; a null payload gets past the cast
		// and fails at data.type.
		UpdateAchiveData data = (UpdateAchiveData)eventData.data;
		// count is read only by IncrementCounter.
		switch (data.type)
		{
			case UpdateAchivementType.IncrementCounter: achiveManager.IncrementCounter(data.achive, data.count); break;
			case UpdateAchivementType.ResetCounter: achiveManager.ResetCounter(data.achive); break;
			case UpdateAchivementType.SetAchivement: achiveManager.SetAchivement(data.achive); break;
		}
	}
}

/*
 * Regenerates the injected character's HP for the time since SaveLoadDelete.LastSavedDate, at a
 * rate given as event data. It caps HP at MaxHP and resets the timestamp.
 */
using UnityEngine;

public class UpdateHPProgressByTime : BaseCommand
{	
	[Inject]
	public CharacterBuildModel charModelSingleton{ get; private set;}

	public override void Execute()
	{
		// Unboxing cast, so the event data must be a boxed float. For example, a rate of 0.5 over
		// 10 s adds 5 HP.
		var sliderSpeed = (float)this.eventData.data;
		var elapsedTime = System.DateTime.UtcNow - SaveLoadDelete.LastSavedDate;
		if(this.charModelSingleton.HP < this.charModelSingleton.MaxHP)
			this.charModelSingleton.HP += sliderSpeed * (float)elapsedTime.TotalSeconds;
		if(this.charModelSingleton.HP > this.charModelSingleton.MaxHP)
			this.charModelSingleton.HP = this.charModelSingleton.MaxHP;
		// Reset even when HP was already full, so time spent at full HP is not credited later.
		SaveLoadDelete.LastSavedDate = System.DateTime.UtcNow;
	}
}

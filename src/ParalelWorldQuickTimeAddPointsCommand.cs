/*
 * Adds quick-time points from the event payload to the menu view's counter. Once the counter
 * reaches 12, it fires the parallel world skill start event and resets the counter. Both progress
 * images show the counter as a share of 12.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using strange.extensions.command.impl;

public class ParalelWorldQuickTimeAddPointsCommand : BaseCommand
{
	private MenuView menuView;
	private UIQuickTimeView quickTime;

	public ParalelWorldQuickTimeAddPointsCommand ()
	{
	}

	public override void Execute ()
	{
		AddPoints ();
	}


	public void AddPoints ()
	{
		int points = 0;
		// A missing payload counts as zero points; otherwise the payload must be a boxed int.
		if (eventData.data != null)
			points = (int)eventData.data;
		Log.Write ("points" + points);

		if (MenuView.instance != null)
		{
			this.menuView = MenuView.instance;
			this.menuView.paraleleWorldQuickTimePoints += points;

			// Example: 10 stored plus 3 gives 13, which is clamped to 12. The event is dispatched
			// with the quick-time view's skill, or null if there is no view, and the counter drops
			// to 0, so both bars show empty.
			if (this.menuView.paraleleWorldQuickTimePoints >= 12)
			{
				this.menuView.paraleleWorldQuickTimePoints = 12;

				this.quickTime = UnityEngine.Object.FindObjectOfType<UIQuickTimeView>();
				ActiveSkill s = null;
				if(quickTime != null)
					s = quickTime.pwSkill;
				dispatcher.Dispatch(EventGlobal.E_ParalelWorldSkillStart, s);
				this.menuView.paraleleWorldQuickTimePoints = 0;				
			}
			else if (this.menuView.paraleleWorldQuickTimePoints < 0)
			{
				this.menuView.paraleleWorldQuickTimePoints = 0;
			}
			
			// For example, 6 points gives a fill of 0.5. Negative totals were already raised to 0
			// above.
			float pointsProgress = 1.0f / 12 * menuView.paraleleWorldQuickTimePoints;
			this.menuView.paralelworldPointsProgress.fillAmount = pointsProgress ;
			this.menuView.paralelWorldPointGlow.fillAmount = pointsProgress;
		
		}
		else
		{
			Log.Error ("MenuView.instance == null");
		}
	}
}

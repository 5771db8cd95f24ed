using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Counts down the seconds until the PvP battle starts (the server's wait_time, sent with E_CountDownPvpTimer) on
/// the loading screen's pvpTimer, once a second, and clears it at zero.
/// </summary>
public class TimerToStartCommand : BaseCommand
{
	[Inject]
	public IExecutor coroutineExecutor { get; private set; }

	public override void Execute()
	{
		int seconds = (int)eventData.data;
		UILoaderView loader = Object.FindObjectOfType<UILoaderView>();
		if (loader == null || loader.pvpTimer == null)
		{
			Log.Error("TimerToStartCommand: no loading screen timer");
			return;
		}
		coroutineExecutor.Execute(CountDown(loader.pvpTimer, seconds));
	}

	private IEnumerator CountDown(Text timer, int seconds)
	{
		// The loading screen may be gone before the count ends.
		while (seconds > 0 && timer != null)
		{
			timer.text = seconds.ToString();
			yield return new WaitForSeconds(1f);
			seconds--;
		}
		if (timer != null)
			timer.text = string.Empty;
	}
}

using System.Collections;
using UnityEngine;

/// <summary>
/// Fetches the translation table into texts.wwwlocalization for SaveLocalizationCommand to write.
/// The address comes with the event: UICityScreenView's localizationURL, a serialized value (this
/// machine's server or a file:// path). Without one the fetch is skipped and the chain goes on.
/// </summary>
public class UpdateLocalizatiobData : BaseCommand
{
	[Inject]
	public IExecutor coroutineExecutor { get; private set; }

	public override void Execute()
	{
		string url = eventData.data as string;
		if (string.IsNullOrEmpty(url))
		{
			Log.Warning("UpdateLocalizatiobData: no localization address set, nothing fetched");
			return;
		}
		// The command is retained until the download ends.
		Retain();
		coroutineExecutor.Execute(Load(url));
	}

	/// <summary>
	/// A failed download stops the chain, so no error text is saved as the table.
	/// </summary>
	private IEnumerator Load(string url)
	{
		texts.wwwlocalization = new WWW(url);
		yield return texts.wwwlocalization;

		if (texts.wwwlocalization.error != null)
		{
			Log.Error("UpdateLocalizatiobData " + url + ": " + texts.wwwlocalization.error);
			Fail();
		}
		else
		{
			Log.Write("UpdateLocalizatiobData: " + texts.wwwlocalization.bytes.Length + " bytes from " + url);
			Release();
		}
	}
}

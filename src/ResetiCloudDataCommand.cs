/*
 * Overwrites the current user's iCloud entry with a fixed ASCII byte string through the
 * iCloudManager singleton, then releases the command. The entry is keyed by the user name alone.
 * The command expects a GameObject named "iCloud" with an iCloudUseExample component in the scene.
 */
using UnityEngine;
using System.Collections;
using strange.extensions.command.impl;
using strange.extensions.command.api;
using GooglePlayGames.BasicApi.SavedGame;
using System.Text;

public class ResetiCloudDataCommand : BaseCommand
{

	[Inject]
	public Autorization_LoadModel model { get; private set; }

	[Inject]
	public IExecutor coroutineExecutor { get; private set; }

	iCloudUseExample iCloudUseExample;

	public override void Execute ()
	{
		Retain ();
		iCloudUseExample = GameObject.Find ("iCloud").GetComponent<iCloudUseExample> ();
		coroutineExecutor.Execute (ResetGlobalSaves ());


	}

	IEnumerator ResetGlobalSaves ()
	{
		Log.Write ("RESET ICLOUD where user name = " + SaveLoadDelete._user.name + "SaveDate");

		byte[] newCloudBytes = System.Text.Encoding.ASCII.GetBytes ("dsfsdfsdfsdfsdfsdfsd");
		ISN_Singleton<iCloudManager>.Instance.setData (SaveLoadDelete._user.name, newCloudBytes);//files
		Release ();
		yield return null;
	}

	/// <summary>
	/// Serializes the object to JSON with JsonUtility, then encodes it as UTF-8 bytes; null input
	/// returns null.
	/// </summary>
	byte[] ObjectToByteArray (System.Object obj)
	{
		if (obj == null){
			return null;
		}

		string json = JsonUtility.ToJson (obj);
		return System.Text.Encoding.UTF8.GetBytes (json);
	}
}

using UnityEngine;

/// <summary>
/// Shows the camera help screen (move, scale and rotate) and holds the chain until the screen's
/// animation ends and it closes itself.
/// </summary>
public class UITutorialCameraHelpShowCommand : BaseCommand
{
	public override void Execute()
	{
		UnityEngine.Object prefab = Resources.Load("Prefabs/UI/Tutorial/TutorialScreen", typeof(GameObject));
		if (prefab == null)
		{
			Log.Error("Resources.Load  prefab == NULL");
			return;
		}
		GameObject screen = Instantiate(prefab, Vector3.zero, Quaternion.identity) as GameObject;
		screen.name = "TutorialScreen";

		Retain();
		screen.GetComponent<TutorialScreenManager>().callbackEndAll = Release;
	}
}

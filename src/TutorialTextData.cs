using UnityEngine;

/// <summary>
/// One text of a tutorial step: its localization key and where it stands on the step's canvas.
/// </summary>
public class TutorialTextData {
	public string text;
	public Vector2 position;
}

using UnityEngine;

/// <summary>
/// One image of a tutorial step: the name of its sprite and where it stands on the step's canvas.
/// </summary>
public class TutorialImagetData {
	public string name;
	public Vector2 position;
}

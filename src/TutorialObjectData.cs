using UnityEngine;

/// <summary>
/// One object of a tutorial step: the name of its prefab and where it stands on the step's canvas.
/// </summary>
public class TutorialObjectData {
	public string name;
	public Vector2 position;
}

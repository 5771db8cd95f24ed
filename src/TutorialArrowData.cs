using UnityEngine;

/// <summary>
/// One arrow of a tutorial step: where it points on the step's canvas and its turn in degrees.
/// </summary>
public class TutorialArrowData {
	public Vector2 position;
	public float rotation;
}

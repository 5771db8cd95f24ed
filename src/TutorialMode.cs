/// <summary>
/// Camera gesture the tutorial currently allows. NONE and None are the same value: no tutorial
/// step, every gesture is free.
/// </summary>
public enum TutorialMode
{
	NONE,
	None = NONE,
	Move_Touch,
	Rotate,
	Scale_Touch
}

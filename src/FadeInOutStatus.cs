/// <summary>
/// Seven fade modes; In is value 0, so it is the default.
/// </summary>
public enum FadeInOutStatus
{
	In,
	Out,
	InOut,
	In_OutAfterCollision,
	InAfterCollision,
	OutAfterCollision,
	InOutAfterCollision
}

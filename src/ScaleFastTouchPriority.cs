/// <summary>
/// Priority of a fast pinch over the other touch gestures.
/// </summary>
public enum ScaleFastTouchPriority
{
	MED
}

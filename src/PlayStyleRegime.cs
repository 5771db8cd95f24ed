/// <summary>
/// Holds the PlayStyle choice for the UI animations: once, looping or ping-pong.
/// </summary>
public class PlayStyleRegime
{
	public enum PlayStyle
	{
		Once,
		Loop,
		PingPong
	}
}

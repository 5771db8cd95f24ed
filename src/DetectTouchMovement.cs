using UnityEngine;

/// <summary>
/// Reads a two-finger gesture from Input.touches: how much the distance between the fingers
/// (pinch, in pixels) and the angle of the line through them (turn, in degrees) changed this
/// frame. Calculate must run each frame before the deltas are read.
/// </summary>
public class DetectTouchMovement
{
	public static float pinchDistanceDelta;
	public static float turnAngleDelta;

	/// <summary>
	/// Both deltas are 0 unless exactly two fingers are down and at least one of them moved.
	/// </summary>
	public static void Calculate()
	{
		pinchDistanceDelta = 0;
		turnAngleDelta = 0;

		if (Input.touchCount != 2)
			return;

		Touch touch1 = Input.touches[0];
		Touch touch2 = Input.touches[1];
		if (touch1.phase != TouchPhase.Moved && touch2.phase != TouchPhase.Moved)
			return;

		Vector2 prev1 = touch1.position - FixTouchDelta(touch1);
		Vector2 prev2 = touch2.position - FixTouchDelta(touch2);

		pinchDistanceDelta = Vector2.Distance(touch1.position, touch2.position) - Vector2.Distance(prev1, prev2);
		turnAngleDelta = Mathf.DeltaAngle(Angle(prev1, prev2), Angle(touch1.position, touch2.position));
	}

	/// <summary>
	/// A touch's deltaPosition covers the time since its last report (touch.deltaTime), which can
	/// differ from the frame time; this scales it to one frame.
	/// </summary>
	public static Vector2 FixTouchDelta(Touch touch)
	{
		if (touch.deltaTime <= 0f)
			return touch.deltaPosition;

		return touch.deltaPosition * (Time.deltaTime / touch.deltaTime);
	}

	private static float Angle(Vector2 from, Vector2 to)
	{
		Vector2 dir = to - from;
		return Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;
	}
}

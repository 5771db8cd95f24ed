/*
 * Turns a RectTransform about its z axis with a coroutine that OnEnable builds and starts when
 * StartOnEnable is set. Once waits two seconds, sets the angle to from and turns by to degrees.
 * Loop spins without end. PingPong waits one frame and finishes.
 */
using System.Collections;
using UnityEngine;

public class UIRotateAnimation : MonoBehaviour
{
	public bool StartOnEnable;

	public bool RotateFromCurrentPosition;

	public float speed = 1f;

	public float from;

	public float to;

	public PlayStyle playStyle;

	private IEnumerator play;

	private float _from;

	private float _to;

	private RectTransform _rectTransform;

	private void Awake()
	{
	}

	private void Start()
	{
	}

	private void OnEnable()
	{
		_rectTransform = base.transform.GetComponent<RectTransform>();
		play = PlayCor();
		if (StartOnEnable)
		{
			StartCoroutine(play);
		}
	}

	private void OnDisable()
	{
	}

	public IEnumerator PlayCor()
	{
		if (RotateFromCurrentPosition)
		{
			from = _rectTransform.localEulerAngles.z;
		}
		_from = from;
		_to = to;
		if (playStyle == PlayStyle.Once)
		{
			// WaitForSeconds counts scaled time, unlike the turning steps, which use unscaled
			// time.
			yield return new WaitForSeconds(2f);
			base.transform.localEulerAngles = new Vector3(0f, 0f, _from);
			while (true)
			{
				// _to is the amount left to turn, counted down by each frame's step. Its sign sets
				// the direction, and the last short step is replaced by setting the angle to from plus to.
				if (_to >= 0f)
				{
					float rotation = speed * Time.unscaledDeltaTime;
					Log.Write(rotation.ToString());
					// Example: to 90 and speed 180 at 60 frames per second gives 3 degrees a
					// frame. After 29 such steps the 3 degrees left are not more than a step, so
					// the angle is set to from plus 90 and the loop ends.
					if (_to > rotation)
					{
						_to -= rotation;
					}
					else
					{
						base.transform.localEulerAngles = new Vector3(0f, 0f, _from + to);
						_to = to;
						break;
					}
					base.transform.Rotate(new Vector3(0f, 0f, rotation), Space.Self);
				}
				else
				{
					float rotation = 0f - speed * Time.unscaledDeltaTime;
					if (_to < rotation)
					{
						_to -= rotation;
					}
					else
					{
						base.transform.localEulerAngles = new Vector3(0f, 0f, _from + to);
						_to = to;
						break;
					}
					base.transform.Rotate(new Vector3(0f, 0f, rotation), Space.Self);
				}
				yield return null;
			}
		}
		if (playStyle == PlayStyle.Loop)
		{
			while (true)
			{
				float step = speed * Time.unscaledDeltaTime;
				// Turning about Vector3.back means a positive speed lowers the z angle.
				base.transform.Rotate(Vector3.back * step, Space.Self);
				yield return null;
			}
		}
		if (playStyle == PlayStyle.PingPong)
		{
		}
		yield return null;
	}

	public void Play()
	{
		// Play and Stop reuse the enumerator made in OnEnable, so calling Play after Stop resumes
		// the run where it halted instead of starting over.
		StartCoroutine(play);
	}

	public void Stop()
	{
		StopCoroutine(play);
	}
}

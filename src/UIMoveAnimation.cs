/*
 * Moves a RectTransform's local position toward a target at constant speed, in units per second of
 * unscaled time, once, looping or ping-ponging. OnEnable caches the RectTransform and prepares an
 * enumerator, which it starts when StartOnEnable is set. Play swaps in a fresh enumerator with an
 * optional callback, and Stop halts it, including on destroy.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class UIMoveAnimation : MonoBehaviour
{
	public bool StartOnEnable;

	public bool MoveFromCurrentPosition;

	public float speed = 1f;

	public Vector3 from;

	public Vector3 to;

	public PlayStyle playStyle;

	private IEnumerator play;

	private Vector3 _from;

	private Vector3 _to;

	private RectTransform _rectTransform;

	private void OnEnable()
	{
		_rectTransform = base.transform.GetComponent<RectTransform>();
		play = PlayCor(delegate
		{
		});
		if (StartOnEnable)
		{
			StartCoroutine(play);
		}
	}

	private void OnDisable()
	{
	}

	public IEnumerator PlayCor(System.Action action)
	{
		if (MoveFromCurrentPosition)
		{
			// This overwrites the public from field, so loop and ping-pong return to the position
			// the move began at.
			from = _rectTransform.localPosition;
		}
		_from = from;
		_to = to;
		if (playStyle == PlayStyle.Once)
		{
			// Runs until the squared distance is at most about 0.01, so the move stops within
			// about 0.1 units of the target. Example: 100 units at speed 200 and 60 frames per
			// second is about 3.3 units a frame, or about 30 frames.
			while (Vector3.SqrMagnitude(_from - _to) > 0.010000001f)
			{
				float step = speed * Time.unscaledDeltaTime;
				_rectTransform.localPosition = Vector3.MoveTowards(_from, _to, step);
				_from = _rectTransform.localPosition;
				yield return null;
			}
			if (action != null)
			{
				action();
			}
		}
		if (playStyle == PlayStyle.Loop)
		{
			while (true)
			{
				if (Vector3.SqrMagnitude(_from - _to) > 0.010000001f)
				{
					float step = speed * Time.unscaledDeltaTime;
					_rectTransform.localPosition = Vector3.MoveTowards(_from, _to, step);
					_from = _rectTransform.localPosition;
				}
				else
				{
					_rectTransform.localPosition = _from;
					// Once the target is reached, _from jumps back to from, so the next frame
					// moves on from the start point.
					_from = from;
				}
				yield return null;
			}
		}
		if (playStyle == PlayStyle.PingPong)
		{
			bool end = false;
			while (true)
			{
				while (Vector3.SqrMagnitude(_from - _to) > 0.010000001f)
				{
					float step = speed * Time.unscaledDeltaTime;
					_rectTransform.localPosition = Vector3.MoveTowards(_from, _to, step);
					_from = _rectTransform.localPosition;
					yield return null;
				}
				// end flips on each leg, aiming first at from and then at to again. _from stays at
				// the point just reached.
				if (end)
				{
					end = false;
					_to = to;
				}
				else
				{
					end = true;
					_to = from;
				}
				yield return null;
			}
		}
		Stop();
	}

	public void Play(System.Action action = null)
	{
		// Unity's overloaded == treats a destroyed component or object as null, so Play does
		// nothing after destruction.
		if (!(this == null) && !(base.gameObject == null))
		{
			if (play != null)
			{
				StopCoroutine(play);
			}
			play = PlayCor(action);
			StartCoroutine(play);
		}
	}

	public void Stop()
	{
		StopCoroutine(play);
	}

	private void OnDestroy()
	{
		Stop();
	}
}

/*
 * Moves a RectTransform's anchoredPosition toward a target at constant speed, in units per second
 * of unscaled time, once, looping or ping-ponging between from and to. OnEnable caches the
 * RectTransform and prepares an enumerator, which it starts when StartOnEnable is set. Play stops
 * the current run and starts a fresh enumerator with an optional callback; Stop halts it.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class UIMoveAnimationAnchored : MonoBehaviour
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
			// anchoredPosition is a Vector2. Read into a Vector3 it gets z zero, and when a
			// Vector3 is written to it, the z is dropped.
			from = _rectTransform.anchoredPosition;
		}
		_from = from;
		_to = to;
		if (playStyle == PlayStyle.Once)
		{
			// The squared-distance limit of about 0.01 ends the move within about 0.1 units of the
			// target.
			while (Vector3.SqrMagnitude(_from - _to) > 0.010000001f)
			{
				float step = speed * Time.unscaledDeltaTime;
				_rectTransform.anchoredPosition = Vector3.MoveTowards(_from, _to, step);
				_from = _rectTransform.anchoredPosition;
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
					_rectTransform.anchoredPosition = Vector3.MoveTowards(_from, _to, step);
					_from = _rectTransform.anchoredPosition;
				}
				else
				{
					_rectTransform.anchoredPosition = _from;
					// Once the target is reached, _from returns to from, so the next frame starts
					// the move over from the start point.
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
					_rectTransform.anchoredPosition = Vector3.MoveTowards(_from, _to, step);
					_from = _rectTransform.anchoredPosition;
					yield return null;
				}
				// Each pass flips end and retargets the other endpoint, starting from the point
				// just reached.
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
		// The object must also be active in the hierarchy, because a coroutine cannot be started
		// on an inactive object.
		if (!(this == null) && !(base.gameObject == null) && base.gameObject.activeInHierarchy)
		{
			Stop();
			play = PlayCor(action);
			StartCoroutine(play);
		}
	}

	public void Stop()
	{
		// The stop is skipped once the component is destroyed, which Unity's == reports as null.
		if (this != null)
		{
			StopCoroutine(play);
		}
	}
}

/*
 * Animates a UI element's local scale from one vector toward another, stepping by speed times
 * unscaled time so it still runs while the time scale is zero. OnEnable caches the RectTransform
 * and builds a fresh coroutine, starting it right away if StartOnEnable is set. Play restarts the
 * coroutine and Stop halts the current one. playStyle picks one of three shapes: a single pass, a
 * repeating pass that snaps back to the start, or an endless back-and-forth.
 */
using System.Collections;
using UnityEngine;

public class UIScaleAnimation : MonoBehaviour
{
	public bool StartOnEnable;

	public float speed = 1f;

	public bool MoveFromCurrentPosition;

	public Vector3 from;

	public Vector3 to;

	public PlayStyle playStyle;

	private IEnumerator play;

	private Vector3 _from;

	private Vector3 _to;

	private RectTransform _rectTransform;

	private void Awake()
	{
	}

	private void Start()
	{
	}

	private void OnEnable()
	{
		this._rectTransform = base.transform.GetComponent<RectTransform>();
		// A new enumerator on every enable, since a finished one cannot restart; Play replaces
		// it, so Stop halts the one started last.
		this.play = this.PlayCor();
		if (this.StartOnEnable)
		{
			base.StartCoroutine(this.play);
		}
	}

	public void Play()
	{
		if (this.play != null)
		{
			base.StopCoroutine(this.play);
		}
		this.play = this.PlayCor();
		base.StartCoroutine(this.play);
	}

	private void OnDisable()
	{
	}

	public IEnumerator PlayCor()
	{
		// Overwrites the public from field, so later loop restarts and ping-pong returns go back
		// to the scale the animation started at.
		if (this.MoveFromCurrentPosition)
		{
			this.from = this._rectTransform.localScale;
		}
		this._from = this.from;
		this._to = this.to;
		if (this.playStyle == PlayStyle.Once)
		{
			// The pass ends once the distance is at most 0.1 (squared 0.01), and the last step is
			// not snapped, so the final scale can be up to about 0.1 short of the target.
			while ((this._rectTransform.localScale - this._to).sqrMagnitude > 0.010000001f)
			{
				float step = this.speed * Time.unscaledDeltaTime;
				this._rectTransform.localScale = Vector3.MoveTowards(this._from, this._to, step);
				this._from = this._rectTransform.localScale;
				yield return null;
			}
		}
		if (this.playStyle == PlayStyle.Loop)
		{
			for (;;)
			{
				if ((this._rectTransform.localScale - this._to).sqrMagnitude > 0.010000001f)
				{
					float step = this.speed * Time.unscaledDeltaTime;
					this._rectTransform.localScale = Vector3.MoveTowards(this._from, this._to, step);
					this._from = this._rectTransform.localScale;
				}
				else
				{
					// This leaves the scale where it is for this frame. Because the scale is still
					// near the target on the next frame, that frame takes this branch again and
					// sets the scale back to from.
					this._rectTransform.localScale = this._from;
					this._from = this.from;
				}
				yield return null;
			}
		}
		if (this.playStyle == PlayStyle.PingPong)
		{
			for (;;)
			{
				// The threshold here is much tighter, a distance of 0.0001, so each leg ends
				// almost exactly on its target.
				while ((this._rectTransform.localScale - this._to).sqrMagnitude > 9.999999E-09f)
				{
					float step = this.speed * Time.unscaledDeltaTime;
					this._rectTransform.localScale = Vector3.MoveTowards(this._from, this._to, step);
					this._from = this._rectTransform.localScale;
					yield return null;
				}
				// The return leg goes from to back to from, using the public fields rather than
				// the current scale.
				this._from = this.to;
				this._to = this.from;
				while ((this._rectTransform.localScale - this._to).sqrMagnitude > 9.999999E-09f)
				{
					float step = this.speed * Time.unscaledDeltaTime;
					this._rectTransform.localScale = Vector3.MoveTowards(this._from, this._to, step);
					this._from = this._rectTransform.localScale;
					yield return null;
				}
				this._from = this.from;
				this._to = this.to;
				yield return null;
			}
		}
		yield return null;
		yield break;
	}

	public void Stop()
	{
		base.StopCoroutine(this.play);
	}
}

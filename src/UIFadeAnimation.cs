/*
 * Fades the alpha of an Image, or else a Text, on the same object with a coroutine that runs once,
 * loops or ping-pongs between from and to. OnEnable finds the graphic and prepares an enumerator,
 * which it starts when StartOnEnable is set. Play replaces the running enumerator with one that
 * carries an optional finish callback, and Stop halts the current one. Steps use unscaled time, so
 * the fade runs even when timeScale is zero.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class UIFadeAnimation : MonoBehaviour
{
	public delegate void FinishAction();

	[Range(0f, 1f)]
	public float from;

	[Range(0f, 1f)]
	public float to = 1f;

	public float speed = 1f;

	public static FinishAction OnFinish;

	public bool StartOnEnable;

	public bool fadeFromCurrentAlpha;

	public PlayStyle playStyle;

	private IEnumerator play;

	private float _from;

	private float _to;

	private MaskableGraphic _objectImage;

	private void Awake()
	{
	}

	private void Start()
	{
	}

	private void OnEnable()
	{
		// Image is checked first, so an object with both an Image and a Text fades the Image.
		if (base.gameObject.GetComponent<Image>() != null)
		{
			_objectImage = base.gameObject.GetComponent<Image>();
		}
		else if (base.gameObject.GetComponent<Text>() != null)
		{
			_objectImage = base.gameObject.GetComponent<Text>();
		}
		// A new enumerator is made on every enable. Play replaces it, so Stop halts the fade
		// started last.
		play = PlayCor(null);
		if (StartOnEnable)
		{
			StartCoroutine(play);
		}
	}

	private void OnDisable()
	{
	}

	private IEnumerator PlayCor(FinishAction action)
	{
		if (fadeFromCurrentAlpha)
		{
			// The current alpha is written into the public from field, so later loop and ping-pong
			// resets return to this alpha, not the inspector value.
			from = _objectImage.color.a;
		}
		_from = from;
		_to = to;
		if (playStyle == PlayStyle.Once)
		{
			_objectImage.color = new Color(_objectImage.color.r, _objectImage.color.g, _objectImage.color.b, _from);
			float step = 0f;
			// Each frame lerps from the alpha reached so far toward _to by a step that grows every
			// frame, so the fade starts slowly and speeds up. It ends once within 0.01 of the
			// target, which can leave the alpha up to 0.01 short of it.
			while (Mathf.Abs(_to - _from) > 0.01f)
			{
				step += Time.unscaledDeltaTime / 10000f * speed;
				_objectImage.color = Color.Lerp(new Color(_objectImage.color.r, _objectImage.color.g, _objectImage.color.b, _from), new Color(_objectImage.color.r, _objectImage.color.g, _objectImage.color.b, _to), step);
				_from = _objectImage.color.a;
				yield return null;
			}
			if (action != null)
			{
				action();
			}
		}
		if (playStyle == PlayStyle.Loop)
		{
			_objectImage.color = new Color(_objectImage.color.r, _objectImage.color.g, _objectImage.color.b, _from);
			float step = 0f;
			while (true)
			{
				if (Mathf.Abs(to - _objectImage.color.a) > 0.01f)
				{
					step += Time.unscaledDeltaTime / 10000f * speed;
					_objectImage.color = Color.Lerp(new Color(_objectImage.color.r, _objectImage.color.g, _objectImage.color.b, _from), new Color(_objectImage.color.r, _objectImage.color.g, _objectImage.color.b, _to), step);
					_from = _objectImage.color.a;
					yield return null;
					continue;
				}
				// Reached within 0.01 of to. The alpha is set to _from, still the value just
				// reached, and _from goes back to from, so on the next frame the alpha jumps to
				// from and the fade starts over.
				_objectImage.color = new Color(_objectImage.color.r, _objectImage.color.g, _objectImage.color.b, _from);
				_from = from;
				step = 0f;
				yield return null;
			}
		}
		if (playStyle == PlayStyle.PingPong)
		{
			_objectImage.color = new Color(_objectImage.color.r, _objectImage.color.g, _objectImage.color.b, _from);
			while (true)
			{
				float step = 0f;
				while (Mathf.Abs(_to - _from) > 0.01f)
				{
					step += Time.unscaledDeltaTime / 10000f * speed;
					_objectImage.color = Color.Lerp(new Color(_objectImage.color.r, _objectImage.color.g, _objectImage.color.b, _from), new Color(_objectImage.color.r, _objectImage.color.g, _objectImage.color.b, _to), step);
					_from = _objectImage.color.a;
					yield return null;
				}
				// The return leg starts exactly at to and heads for from. Afterwards both ends are
				// restored for the next round.
				_from = to;
				_to = from;
				step = 0f;
				while (Mathf.Abs(_to - _from) > 0.01f)
				{
					step += Time.unscaledDeltaTime / 10000f * speed;
					_objectImage.color = Color.Lerp(new Color(_objectImage.color.r, _objectImage.color.g, _objectImage.color.b, _from), new Color(_objectImage.color.r, _objectImage.color.g, _objectImage.color.b, _to), step);
					_from = _objectImage.color.a;
					yield return null;
				}
				_from = from;
				_to = to;
				yield return null;
			}
		}
		Stop();
	}

	public void Play(FinishAction action = null)
	{
		// Stopping the previous enumerator first keeps two fades from writing the alpha at the
		// same time.
		if (play != null)
		{
			StopCoroutine(play);
		}
		play = PlayCor(action);
		StartCoroutine(play);
	}

	public void Stop()
	{
		StopCoroutine(play);
	}
}

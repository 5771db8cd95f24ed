/*
 * On Start, steps this object's renderer texture through the textures array at frame frames per
 * second, once or forever depending on CycleAnimation, and sets animatedTexture after each full
 * pass. The public coroutines, which other code must start, grow the object's scale, widen a
 * light's range, or destroy the object after a delay.
 */
using UnityEngine;
using System.Collections;

public class AnimateVFX : MonoBehaviour {

	public Texture2D[] textures;
	[HideInInspector]
	public bool animatedTexture = false;

	/// <summary>
	/// Each texture stays up for 1/frame seconds, so 32 gives about 0.031 s per texture.
	/// </summary>
	public float frame = 32;        // this one controls how fast the animation is

	public bool CycleAnimation = true;

	void Start()
	{

		animatedTexture = false;

		if (textures.Length > 0) {

			StartCoroutine(AnimTexture());

		}

	}

	IEnumerator AnimTexture() {
		// In cycle mode this while loop never ends, so the one-shot pass below runs only when
		// CycleAnimation is false.
		if (CycleAnimation){
			while (true)
			{ 
				for (int i = 0; i < textures.Length; i++)

				{

					this.gameObject.GetComponent<Renderer>().material.mainTexture = textures[i];

					yield return new WaitForSeconds(1f / frame);
				}

				animatedTexture = true;
			}
		}

		for (int i = 0; i < textures.Length; i++)

		{

			this.gameObject.GetComponent<Renderer>().material.mainTexture = textures[i];

			yield return new WaitForSeconds(1f / frame);
		}

		animatedTexture = true;
		yield break;
	}

	public IEnumerator AnimScale(Vector3 from, Vector3 to, float speed, bool ping_pong = false)
	{
		if (ping_pong == true)
		{ 
			while (true)
			{
				this.gameObject.transform.localScale = from;
				while (this.gameObject != null && this.gameObject.transform.localScale.x < to.x)
				{
					this.gameObject.transform.localScale += new Vector3(0.1f, 0.1f, 0.1f) * speed;
					yield return null;
				}
				this.gameObject.transform.localScale = to;
				while (this.gameObject != null && this.gameObject.transform.localScale.x > from.x)
				{
					this.gameObject.transform.localScale -= new Vector3(0.1f, 0.1f, 0.1f) * speed;
					yield return null;
				}
				yield return null;
			}
		}
		this.gameObject.transform.localScale = from;
		// Adds 0.1*speed on every axis each frame until x reaches to.x, with no final snap to
		// `to`; e.g. 0 to 1 at speed 1 takes ten frames.
		while (this.gameObject != null && this.gameObject.transform.localScale.x < to.x)
		{
			this.gameObject.transform.localScale += new Vector3(0.1f, 0.1f, 0.1f) * speed;
			yield return null;
		}
		yield break;
	}

	public IEnumerator AnimLight(Light light, float rangr_from, float range_to, float speed)
	{
		light.range = rangr_from;
		while (light.range < range_to)
		{
			light.range += 0.1f*speed;
			yield return null;
		}
		// Once the range passes range_to it drops to 0, so the light ends at zero range.
		light.range = 0;
		yield break;
	}

	public IEnumerator DestroyObj(float time)
	{
		yield return new WaitForSeconds(time);
		GameObject.Destroy(this.gameObject);
	}

}

/*
 * Caches at start this object's renderer, or the first one found in its children when it has none.
 */
using UnityEngine;

public class AnimateOutlineShader : MonoBehaviour {
	float t = 0;
	Renderer _renderer;

	// Use this for initialization
	void Start () {
	if(GetComponent<Renderer>()!=null)
		{
			_renderer = GetComponent<Renderer>();
		}else
		{
			_renderer = transform.GetComponentInChildren<Renderer>();
		}
	}
}

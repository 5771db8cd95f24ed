/*
 * Swaps the renderer's shared material between mat1 and mat2 every second, after a random 0 to 2
 * second start delay.
 */
using UnityEngine;
using System.Collections;

public class material_swap : MonoBehaviour
{
	private Renderer objectRenderer;
	public Material mat1;
	public Material mat2;
				
	void Awake ()
	{
	}

	void Start ()
	{
		objectRenderer = gameObject.GetComponent<Renderer>();

		StartCoroutine(anim());
	}

	IEnumerator anim()
	{
		yield return new WaitForSeconds(Random.Range(0f, 2f));

		while (true)
		{
			// Assigns sharedMaterial, so no per-object material copy is made.
			objectRenderer.sharedMaterial = mat1;
			
			yield return new WaitForSeconds(1f);
			
			objectRenderer.sharedMaterial = mat2;
			
			yield return new WaitForSeconds(1f);
		}
	}
}

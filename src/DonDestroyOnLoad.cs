/*
 * Keeps the attached GameObject alive across scene loads once Start runs.
 */
using UnityEngine;

public class DonDestroyOnLoad : MonoBehaviour
{
	void Start ()
	{
		DontDestroyOnLoad (gameObject);
	}
}

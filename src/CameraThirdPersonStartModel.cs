/*
 * Carries the transform a third-person camera starts on and a savePosition flag, which the
 * constructor leaves false.
 */
using UnityEngine;

public class CameraThirdPersonStartModel
	{
  public Transform target { get; set; }
  public bool savePosition { get; set; }

  public CameraThirdPersonStartModel(Transform target)
		{
    this.target = target;
		}
	}

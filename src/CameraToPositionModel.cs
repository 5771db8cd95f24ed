/*
 * Carries a world position for the camera to move to and a callback. The parameterless form uses
 * the origin and no callback.
 */
using UnityEngine;

public class CameraToPositionModel
	{
  public Vector3 position { get; set; }
  public System.Action callback { get; set; }

	public CameraToPositionModel()
		{
    position = Vector3.zero;
    callback = null;
		}

	public CameraToPositionModel	(Vector3 position, System.Action callback)
		{
    this.position = position;
    this.callback = callback;
		}
	}

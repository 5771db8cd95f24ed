/*
 * Pairs an EventGlobal type with a callback action. The parameterless constructor leaves type at
 * its default value and callback null.
 */
using UnityEngine;

public class CameraCallbackModel
	{
  public EventGlobal type { get; set; }
  public System.Action callback { get; set; }

	public CameraCallbackModel()
		{

		}

	public CameraCallbackModel (EventGlobal type, System.Action callback)
		{
    this.type = type;
    this.callback = callback;
		}
	}

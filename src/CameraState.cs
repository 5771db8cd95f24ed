using UnityEngine;

/// <summary>
/// Camera state.
/// </summary>
public enum CameraState
{
	/// <summary>
	/// None is 0, the value of any unset field.
	/// </summary>
	None,
	Move,
	ScaleMax,
	ScaleMin
}

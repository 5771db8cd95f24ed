using UnityEngine;

/// <summary>
/// This is an enumeration containing constants that indicate the user’s device model.
/// </summary>
public enum ISN_InterfaceIdiom  {
	Phone,
	Pad,
	/// <summary>
	/// Undefined is -1, so the zero default is Phone, not Undefined.
	/// </summary>
	Undefined = -1
}

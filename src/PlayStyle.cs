using UnityEngine;

/// <summary>
/// Play style.
/// </summary>
public enum PlayStyle
{
	/// <summary>
	/// Once is 0, so an unset PlayStyle field holds Once.
	/// </summary>
	Once,
	Loop,
	PingPong
}

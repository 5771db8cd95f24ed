using UnityEngine;

/// <summary>
/// One side of a unit's cover, as Shield.GetInfo finds it. A default value is a side without
/// cover.
/// </summary>
public struct ShieldSide
{
	public bool defenseSide;
	public float percent;
	public Vector3 direction;
	public Vector3 hitPosition;
}

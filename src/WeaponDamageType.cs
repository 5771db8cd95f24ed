/// <summary>
/// Kind of damage a weapon deals; FireArm times its shots by it.
/// </summary>
public enum WeaponDamageType
{
	Physics,
	Energy
}

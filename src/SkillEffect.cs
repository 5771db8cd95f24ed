using UnityEngine;

/// <summary>
/// Base of buffs, debuffs and passive skills. These are plain objects, so the effect objects
/// they show are made and removed through UnityEngine.Object.
/// </summary>
public abstract class SkillEffect
{
	protected static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
	{
		return Object.Instantiate(original, position, rotation);
	}

	protected static void Destroy(Object obj)
	{
		Object.Destroy(obj);
	}

	protected static void Destroy(Object obj, float delay)
	{
		Object.Destroy(obj, delay);
	}
}

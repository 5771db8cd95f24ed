using UnityEngine;

/// <summary>
/// Data holder for a corporation; inheritors fill in every field.
/// </summary>
public abstract class Corporation {
	public string name; // For this corporation (Custom string, fill in inheritor)
	public string description; // Info about the mod bonuses for this corporate (Custom string, fill in inheritor)
	public Texture2D emblem = null; // Texture for this corporation (fill in inheritor)

	public Skill buffEffect = null;
}

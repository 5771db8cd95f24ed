/// <summary>
/// Base of buffs, debuffs and passive skills.
/// </summary>
public abstract class SkillEffect
{
}

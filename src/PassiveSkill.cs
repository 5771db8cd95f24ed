/// <summary>
/// Base for passive skills, identified by skillName, applied through use.
/// </summary>
public abstract class PassiveSkill : SkillEffect {
    public string skillName = string.Empty;
    public string description;
    public abstract void use(Player player);
}

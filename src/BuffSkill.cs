/// <summary>
/// Base for timed buffs: a turn duration, a turn counter and use hooks.
/// </summary>
public abstract class BuffSkill : SkillEffect {
	public int TimeOfEffect = 1;
	public string skillName;
	public int TimePassed = 0;

    public abstract void use(Player player);

    public abstract void useEveryTurn(Player player);
}

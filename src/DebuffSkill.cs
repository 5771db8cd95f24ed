/// <summary>
/// Base for timed debuffs: a duration counter, per-turn and one-off use hooks, and a deletion flag.
/// </summary>
public abstract class DebuffSkill : SkillEffect {
    public int TimeOfEffect = 1;
    public int TimePassed = 0;
    public string skillName;
    public bool onDeleteDebuf;

    public abstract void use(Player player);

    public abstract void useEveryTurn(Player player);
}

using UnityEngine;

public class S7_Skill : PassiveSkill
{
    public S7_Skill()
    {
        skillName = GetType().Name;
    }

    /// <summary>
    /// Grants no stat change.
    /// </summary>
    public override void use(Player player)
    {
    }
}

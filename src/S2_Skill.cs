using UnityEngine;

public class S2_Skill : PassiveSkill
{
    public S2_Skill()
    {
        skillName = GetType().Name;
    }

    public override void use(Player player)
    {
         //Это скилл "Внутренний огонь". Не влияет на статы
    }
}

using UnityEngine;

public class S8_Skill : PassiveSkill
{
    public S8_Skill()
    {
        skillName = GetType().Name;
    }

    public override void use(Player player)
    {
        //Это скилл "Дробовик". Не влияет на статы
    }
}

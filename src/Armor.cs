/*
 * Init reads armor stats from balance data under keys built from class, grade and enchant level,
 * e.g. class X, grade 2, enchant 1 gives "Armor.X.Grade_2.EnchantLvl_1.ArmorAmount". Each read
 * passes a default key and number (5 for armor amount, 0 otherwise), and the mastery bonus uses
 * its own key pattern. Set the three fields before calling Init.
 */
using UnityEngine;

public class Armor : Item
{
    public int EnchantLvl = 0;
    public int GradeLvl = 0;
    public ClasesStateEnum armorForClass;

    public int ArmorAmount;
    public int EvasionValue;
    public int Absorbation;
    public int PossesionBonus;

    public Armor()
    {
    }


    public void Init()
    {
        ArmorAmount = BalanceManager.Instance.GetIntValue("Armor." + armorForClass.ToString() + ".Grade_" + GradeLvl + ".EnchantLvl_" + EnchantLvl + ".ArmorAmount", "Default.Armor.ArmorAmount", 5);
        EvasionValue = BalanceManager.Instance.GetIntValue("Armor." + armorForClass.ToString() + ".Grade_" + GradeLvl + ".EnchantLvl_" + EnchantLvl + ".EvasionValue", "Default.Armor.EvasionValue", 0);
        Absorbation = BalanceManager.Instance.GetIntValue("Armor." + armorForClass.ToString() + ".Grade_" + GradeLvl + ".EnchantLvl_" + EnchantLvl + ".Absorbation", "Default.Armor.Absorbation", 0);
        PossesionBonus = BalanceManager.Instance.GetI("Armor.MasteryBonus.Grade_" + GradeLvl + ".Enchant_" + EnchantLvl, 0);
    }
}

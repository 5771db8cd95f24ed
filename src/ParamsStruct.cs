/*
 * Holds a character's combat and movement stats, with PlayerSkill pairing a skill with its
 * cooldown count. ParamsStruct calls HpUIUpdate on every HP write and remembers the previous
 * MovementRange. It can be copied field by field, merged with another instance wherever that one
 * holds non-zero values, and turned into and back from a semicolon-separated string. Movement
 * range and speeds are copied and merged but not packed.
 */
using UnityEngine;
using System;

/// <summary>
/// Value type: each copy carries its own cooldown, so changing one read out of a collection needs
/// the struct written back.
/// </summary>
public struct PlayerSkill
{
    public Skill skill;
    public int cooldown;

    public PlayerSkill(Skill skill, int cooldown)
    {
        this.skill = skill;
        this.cooldown = cooldown;
    }

}

[System.Serializable]
public class ParamsStruct {
    #region Stats
    /// <summary>
    /// Called after every HP assignment, including those made by ParamsStructCopyIfNotZero and
    /// Unpack.
    /// </summary>
    public System.Action HpUIUpdate;
    /// <summary>
    /// Количество ПД
    /// </summary>
    public int actionPointsMax;
    /// <summary>
    /// Дополнительное бронепробитие бронежилетом
    /// </summary>
    public float armorODmodifier;
    /// <summary>
    /// Макс. уровень жизни игрока
    /// </summary>
    public int MaxHP;
    /// <summary>
    /// Written only through the HP setter, so every change reaches HpUIUpdate; being private and
    /// without SerializeField, Unity does not serialize it with the public fields.
    /// </summary>
    private int _HP;
    /// <summary>
    /// Макс. уровень жизни щита
    /// </summary>
    public int shieldMaxHP;
    /// <summary>
    /// Текущий уровень жизни щита
    /// </summary>
    public int shieldHP;
    /// <summary>
    /// Дальность атаки
    /// </summary>
    public int attackRange;
    /// <summary>
    /// Модификатор шанса попаданияи
    /// </summary>
    public float attackChanceModifier;
    /// <summary>
    /// Дальность обзора
    /// </summary>
    public float visionRange;
    /// <summary>
    /// Общее, полное значение уклонения
    /// </summary>
    public float evasionValue;
    /// <summary>
    /// Шанс уклонения
    /// </summary>
    public float evasion;
    /// <summary>
    /// Шанс критического увеличения урона
    /// </summary>
    public float critChance;
    /// <summary>
    /// Коэффициент критического увеличения урона
    /// </summary>
    public float critDamage;
    /// <summary>
    /// Коэффициент критического уменьшения урона
    /// </summary>
    public float critReduction;
    /// <summary>
    /// Броня
    /// </summary>
    public float armor;
    /// <summary>
    /// Уменьшение урона
    /// </summary>
    public float damageReduction;
    /// <summary>
    /// Коэффициент увеличения урона
    /// </summary>
    public float damageMultiplier;
    /// <summary>
    /// Добавка ко всем видам урона
    /// </summary>
    public float damageAdd;
    /// <summary>
    /// Коэффициент бронебойности
    /// </summary>
    public float armorPenetration;
    /// <summary>
    /// Дополнительное бронепробитие для стандартного оружия
    /// </summary>
    public float armorPenetrationFlat;
    /// <summary>
    /// Коэффициент увеличения урона при напарднике
    /// </summary>
    public float reflection;
    public float Absorbation;
    public float Concentration;
    public float Possesion;
    /// <summary>
    /// Бонус к синтетическому урону
    /// </summary>
    public float synt_damage_modifier;
    /// <summary>
    /// Бонус к органическому урону
    /// </summary>
    public float organic_damage_modifier;
    /// <summary>
    /// Восстановление здоровья
    /// </summary>
    public float HP_regen;
    /// <summary>
    /// Зарядка щита в секунд в пошаговом бою
    /// </summary>
    public float Shield_regen;
    public float melee_damage_modifier;
    public float granade_damage_modifier;
    public float physical_damage_modifier;
    public float energy_damage_modifier;

    [HideInInspector]
    public float MovementRangeModifier;
    [HideInInspector]
    private int movementRange;
    [HideInInspector]
    private int lateMovementRange;
    [HideInInspector]
    public float moveSpeed;
    [HideInInspector]
    public float rotateSpeed;
    #endregion

    /// <summary>
    /// Leaves every field at its default: numbers at 0 and no HpUIUpdate listener.
    /// </summary>
    public ParamsStruct()
    {
    }
    /// <summary>
    /// Copy constructor. HpUIUpdate listeners are not carried over.
    /// </summary>
    public ParamsStruct(ParamsStruct other)
    {
        actionPointsMax = other.actionPointsMax;
        armorODmodifier = other.armorODmodifier;
        MaxHP = other.MaxHP;
        // HpUIUpdate is still null here, so this assignment notifies no one.
        HP = other.HP;
        shieldMaxHP = other.shieldMaxHP;
        shieldHP = other.shieldHP;
        attackRange = other.attackRange;
        attackChanceModifier = other.attackChanceModifier;
        visionRange = other.visionRange;
        evasionValue = other.evasionValue;
        evasion = other.evasion;
        critChance = other.critChance;
        critDamage = other.critDamage;
        critReduction = other.critReduction;
        armor = other.armor;
        damageReduction = other.damageReduction;
        damageMultiplier = other.damageMultiplier;
        damageAdd = other.damageAdd;
        armorPenetration = other.armorPenetration;
        armorPenetrationFlat = other.armorPenetrationFlat;
        reflection = other.reflection;
        Absorbation = other.Absorbation;
        Concentration = other.Concentration;
        Possesion = other.Possesion;
        synt_damage_modifier = other.synt_damage_modifier;
        organic_damage_modifier = other.organic_damage_modifier;
        HP_regen = other.HP_regen;
        Shield_regen = other.Shield_regen;
        melee_damage_modifier = other.melee_damage_modifier;
        granade_damage_modifier = other.granade_damage_modifier;
        physical_damage_modifier = other.physical_damage_modifier;
        energy_damage_modifier = other.energy_damage_modifier;
        // Goes through the setter, so the copy's LateMovementRange becomes 0 rather than the
        // source's value.
        MovementRange = other.MovementRange;
        moveSpeed = other.moveSpeed;
        rotateSpeed = other.rotateSpeed;
        MovementRangeModifier = other.MovementRangeModifier;
    }

    /// <summary>
    /// No clamping here: callers such as the aid items cap HP at MaxHP themselves.
    /// </summary>
    public int HP
    {
        get { return _HP; }
        set{
            _HP = value;
            if (HpUIUpdate!=null)
                HpUIUpdate();
        }
    }

    public int MovementRange {
        get { return movementRange; }
        // Each set records the value it replaces: 5 then 7 gives MovementRange 7 and
        // LateMovementRange 5; setting 7 again makes both 7.
        set { lateMovementRange = movementRange; movementRange = value; }
    }

    public int LateMovementRange {
        get { return lateMovementRange; }
    }
    /// <summary>
    /// Копирует ненулевые значения из newParams в old
    /// </summary>
    /// <param name="old"></param>
    /// <param name="newParams"></param>
    /// <returns></returns>
    public ParamsStruct ParamsStructCopyIfNotZero(ParamsStruct old, ParamsStruct newParams)
    {
        if(newParams.actionPointsMax!=0)
            old.actionPointsMax = newParams.actionPointsMax;
        if(newParams.armorODmodifier!=0)
            old.armorODmodifier = newParams.armorODmodifier;
        if(newParams.MaxHP!=0)
            old.MaxHP = newParams.MaxHP;
        // Assigning through the property fires old's HpUIUpdate.
        if(newParams.HP!=0)
            old.HP = newParams.HP;
        if(newParams.shieldHP!=0)
            old.shieldHP = newParams.shieldHP;
        // attackRange is an int compared with 0.001f, so any positive range is copied and zero or
        // negative is not.
        if(newParams.attackRange>0.001f)
            old.attackRange = newParams.attackRange;
        if(newParams.attackChanceModifier>0.001f)
            old.attackChanceModifier = newParams.attackChanceModifier;
        if(newParams.visionRange>0.001f)
            old.visionRange = newParams.visionRange;
        if(newParams.evasionValue>0.001f)
            old.evasionValue = newParams.evasionValue;
        if(newParams.evasion>0.001f)
            old.evasion = newParams.evasion;
        if(newParams.critChance>0.001f)
            old.critChance = newParams.critChance;
        if(newParams.critDamage>0.001f)
            old.critDamage = newParams.critDamage;
        if(newParams.critReduction>0.001f)
            old.critReduction = newParams.critReduction;
        if(newParams.armor>0.001f)
            old.armor = newParams.armor;
        if(newParams.damageReduction>0.001f)
            old.damageReduction = newParams.damageReduction;
        if(newParams.damageMultiplier>0.001f)
            old.damageMultiplier = newParams.damageMultiplier;
        if(newParams.damageAdd>0.001f)
            old.damageAdd = newParams.damageAdd;
        if(newParams.armorPenetration>0.001f)
            old.armorPenetration = newParams.armorPenetration;
        if(newParams.armorPenetrationFlat>0.001f)
            old.armorPenetrationFlat = newParams.armorPenetrationFlat;
        if(newParams.reflection>0.001f)
            old.reflection = newParams.reflection;
        if(newParams.Absorbation>0.001f)
            old.Absorbation = newParams.Absorbation;
        if(newParams.Concentration>0.001f)
            old.Concentration = newParams.Concentration;
        if(newParams.Possesion>0.001f)
            old.Possesion = newParams.Possesion;
        if(newParams.synt_damage_modifier>0.001f)
            old.synt_damage_modifier = newParams.synt_damage_modifier;
        if(newParams.organic_damage_modifier>0.001f)
            old.organic_damage_modifier = newParams.organic_damage_modifier;
        if(newParams.HP_regen>0.001f)
            old.HP_regen = newParams.HP_regen;
        if(newParams.Shield_regen>0.001f)
            old.Shield_regen = newParams.Shield_regen;
        if(newParams.melee_damage_modifier>0.001f)
            old.melee_damage_modifier = newParams.melee_damage_modifier;
        if(newParams.granade_damage_modifier>0.001f)
            old.granade_damage_modifier = newParams.granade_damage_modifier;
        if(newParams.physical_damage_modifier>0.001f)
            old.physical_damage_modifier = newParams.physical_damage_modifier;
        if(newParams.energy_damage_modifier>0.001f)
            old.energy_damage_modifier = newParams.energy_damage_modifier;
        // Through the setter, so old's LateMovementRange takes its previous MovementRange.
        if(newParams.MovementRange>0.001f)
            old.MovementRange = newParams.MovementRange;
        if(newParams.moveSpeed>0.001f)
            old.moveSpeed = newParams.moveSpeed;
        if(newParams.rotateSpeed>0.001f)
            old.rotateSpeed = newParams.rotateSpeed;
        if(newParams.MovementRangeModifier>0.001f)
            old.MovementRangeModifier = newParams.MovementRangeModifier;
        return old;
    }

    /// <summary>
    /// Produces 33 fields in a fixed order: index 21 is a blank placeholder and the rest line up
    /// with the indices Unpack reads. Numbers are formatted with the current culture, as
    /// float.Parse reads them, so a string round-trips when packed and unpacked under the same
    /// culture.
    /// </summary>
    public string Pack()
    {
        return actionPointsMax + ";" +
            armorODmodifier + ";" +
            MaxHP + ";" +
            HP + ";" +
            shieldMaxHP + ";" +
            shieldHP + ";" +
            attackRange + ";" +
            attackChanceModifier + ";" +
            visionRange + ";" +
            evasionValue + ";" +
            evasion + ";" +
            critChance + ";" +
            critDamage + ";" +
            critReduction + ";" +
            armor + ";" +
            damageReduction + ";" +
            damageMultiplier + ";" +
            damageAdd + ";" +
            armorPenetration + ";" +
            armorPenetrationFlat + ";" +
            reflection + ";" +
            " ;" +
            Absorbation + ";" +
            Concentration + ";" +
            Possesion + ";" +
            synt_damage_modifier + ";" +
            organic_damage_modifier + ";" +
            HP_regen + ";" +
            Shield_regen + ";" +
            melee_damage_modifier + ";" +
            granade_damage_modifier + ";" +
            physical_damage_modifier + ";" +
            energy_damage_modifier;
    }

    /// <summary>
    /// Reads the layout Pack writes and skips index 21. Fewer than 33 parts throw
    /// IndexOutOfRangeException, and a non-numeric part throws FormatException. Movement range,
    /// speeds and MovementRangeModifier keep their current values, and the HP assignment fires
    /// HpUIUpdate.
    /// </summary>
    public void Unpack(string pack)
    {
        string[] a = pack.Split(';');
        actionPointsMax = int.Parse(a[0]);
        armorODmodifier = float.Parse(a[1]);
        MaxHP = int.Parse(a[2]);
        HP = int.Parse(a[3]);
        shieldMaxHP = int.Parse(a[4]);
        shieldHP = int.Parse(a[5]);
        attackRange = int.Parse(a[6]);
        attackChanceModifier = float.Parse(a[7]);
        visionRange = float.Parse(a[8]);
        evasionValue = float.Parse(a[9]);
        evasion = float.Parse(a[10]);
        critChance = float.Parse(a[11]);
        critDamage = float.Parse(a[12]);
        critReduction = float.Parse(a[13]);
        armor = float.Parse(a[14]);
        damageReduction = float.Parse(a[15]);
        damageMultiplier = float.Parse(a[16]);
        damageAdd = float.Parse(a[17]);
        armorPenetration = float.Parse(a[18]);
        armorPenetrationFlat = float.Parse(a[19]);
        reflection = float.Parse(a[20]);
        // Index 21 is the placeholder, so Absorbation starts at 22.
        Absorbation = float.Parse(a[22]);
        Concentration = float.Parse(a[23]);
        Possesion = float.Parse(a[24]);
        synt_damage_modifier = float.Parse(a[25]);
        organic_damage_modifier = float.Parse(a[26]);
        HP_regen = float.Parse(a[27]);
        Shield_regen = float.Parse(a[28]);
        melee_damage_modifier = float.Parse(a[29]);
        granade_damage_modifier = float.Parse(a[30]);
        physical_damage_modifier = float.Parse(a[31]);
        energy_damage_modifier = float.Parse(a[32]);
    }
}

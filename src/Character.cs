/*
 * Holds one saved character's appearance, progress, quests, equipment and skills as a serializable
 * record. Colors are kept as four-float arrays behind Color properties. UpdateGlobalDataChar
 * pushes the record into the static GlobalData fields so the rest of the game reads this character
 * as the current one.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class Character
{
	public RaseState userRase;
	public GenderState userGender = GenderState.Woman;
	public CorporationState corporation = CorporationState.Corp2;
	public ClasesStateEnum skillsClass = ClasesStateEnum.Sniper;
	public int hairID;
	public int faceID;
    /// <summary>
    /// Four components in r, g, b, a order, written and read only through the hairColor property
    /// below; headColor uses the matching array the same way.
    /// </summary>
    private float[] _hairColor = new float[4];
    private float[] _headColor = new float[4];
	
	public int playerId;
	public string playerName;
    public int money;
    public int moneyDon;
    public int freeSkillPoints;
    public int exp;
	public int lvl;
    /// <summary>
    /// Railway tutorial passed quest ID
    /// </summary>
	public int questId;
    /// <summary>
    /// Where is user in Main Menu
    /// </summary>
    public int currentQuestId;

    public string levelName;
    public int dailyQuest_1;
    public bool dailyQuest_1_passed;
    public int dailyQuest_2;
    public bool dailyQuest_2_passed;
    public int dailyQuest_3;
    public bool dailyQuest_3_passed;

	// инвентарь
	public GlobalData.ItemSlot armorSlot;
	public GlobalData.ItemSlot weaponSlot_1;
	public GlobalData.ItemSlot weaponSlot_2;
    public GlobalData.ItemSlot miscSlot;
    public GlobalData.ItemSlot buffSlot;
    public GlobalData.ItemSlot aidSlot = default(GlobalData.ItemSlot);
    // инвентарь

	//Скиллы
	public GlobalData.SkillSlot skillSlot_1;
	public GlobalData.SkillSlot skillSlot_2;
	public GlobalData.SkillSlot skillSlot_3;
	public List<String> passives_names;
	//Скиллы

    public Color hairColor
    {
        // Unpacks the Color into the array by component, so the array must keep exactly four slots
        // for indexes 0 to 3.
        set
        {
            _hairColor[0] = value.r;
            _hairColor[1] = value.g;
            _hairColor[2] = value.b;
            _hairColor[3] = value.a;
        }
        // Builds a fresh Color from the stored floats on every read, so changing the returned
        // value does not write back into the character.
        get
        {
            return new Color(_hairColor[0], _hairColor[1], _hairColor[2], _hairColor[3]);
        }
    }

    public Color headColor
    {
        set
        {
            _headColor[0] = value.r;
            _headColor[1] = value.g;
            _headColor[2] = value.b;
            _headColor[3] = value.a;
        }

        get
        {
            return new Color(_headColor[0], _headColor[1], _headColor[2], _headColor[3]);
        }
    }

    /// <summary>
    /// Copies this character's fields one by one into the static GlobalData fields. Equipment goes
    /// through armorSlot, weaponSlot_1 and weaponSlot_2, and skills through the three skill slots
    /// and passives_names. Assigning the passives_names reference hands GlobalData the same list
    /// object instead of a copy.
    /// </summary>
    public void UpdateGlobalDataChar()
    {
        GlobalData.userRase = this.userRase;
        GlobalData.userGender = this.userGender;
        GlobalData.corporation = this.corporation;
        GlobalData.skillsClass = this.skillsClass;
        // Goes through the property getters, so GlobalData receives newly built Color values
        // rebuilt from the float arrays.
        GlobalData.hairColor = hairColor;
        GlobalData.headColor = headColor;
        GlobalData.hairID = this.hairID;
        GlobalData.faceID = this.faceID;
        GlobalData.playerId = this.playerId;
        GlobalData.playerName = this.playerName;
        GlobalData.money = this.money;
        GlobalData.moneyDon = this.moneyDon;
        GlobalData.lvl = this.lvl;
        GlobalData.questId = this.questId;
        GlobalData.currentQuestId = this.currentQuestId;
        GlobalData.levelName = this.levelName;
        GlobalData.dailyQuest_1 = this.dailyQuest_1;
        GlobalData.dailyQuest_1_passed = this.dailyQuest_1_passed;
        GlobalData.dailyQuest_2 = this.dailyQuest_2;
        GlobalData.dailyQuest_2_passed = this.dailyQuest_2_passed;
        GlobalData.dailyQuest_3 = this.dailyQuest_3;
        GlobalData.dailyQuest_3_passed = this.dailyQuest_3_passed;

        GlobalData.armorSlot = armorSlot;
        GlobalData.weaponSlot_1 = weaponSlot_1;
        GlobalData.weaponSlot_2 = weaponSlot_2;
        
        GlobalData.skillSlot_1 = skillSlot_1;
        GlobalData.skillSlot_2 = skillSlot_2;
        GlobalData.skillSlot_3 = skillSlot_3;
        GlobalData.passives_names = passives_names;
    }

    /// <summary>
    /// A value type nested in Character, separate from the GlobalData.ItemSlot type the inventory
    /// fields use.
    /// </summary>
    [Serializable]
    public struct ItemSlot
    {
        public int itemId;
        public string itemName;
        public string ItemPrefabName;
        public string IconName;
        public int itemCount;

		/// <summary>
		/// Resets every field to zero or an empty string. Because ItemSlot is a struct, calling
		/// this on a copy leaves the original slot unchanged.
		/// </summary>
		public void Clear()
		{
			itemId = 0;
			itemName = string.Empty;
			ItemPrefabName = string.Empty;
			IconName = string.Empty;			
			itemCount = 0;
		}
    }

    [Serializable]
    public struct SkillSlot
    {
        public int skillId;
        public string skillname;
    }
}

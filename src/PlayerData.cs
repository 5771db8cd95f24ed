/*
 * Holds the current player's profile as private state: ID and name, race, gender and corporation,
 * two money counters, free skill points, experience and level, the current quest and three daily
 * quests with pass flags, and the equipped item and skill slots. A static reference lets the rest
 * of the game reach the first instance to wake.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


public class PlayerData : MonoBehaviour
{
	/// <summary>
	/// Set in Awake by the first instance only.
	/// </summary>
	public static PlayerData instance;

	// ID текущего игрока
	private int playerId;

	public enum PlayerRace
	{
		Human,
		Synthetics
	}

	public enum PlayerCorporation
	{
		Sinta,
		Genothetic,
		SystEx
	}

	// Имя текущего игрока
	private string playerName;
	// Раса игрока и пол
	private PlayerRace race;
	private string gender;
	private PlayerCorporation playerCorporation;

	private int money;
	private int moneyDon;
	private int freeSkillPoints;
	private int exp;
	private int lvl;

	// Квесты
	private int questId;
	private int dailyQuest_1;
	private bool dailyQuest_1_passed;
	private int dailyQuest_2;
	private bool dailyQuest_2_passed;
	private int dailyQuest_3;
	private bool dailyQuest_3_passed;

	// Предметы
	private struct ItemSlot
	{
		public int itemId;
		public Texture2D itemIcon;
		public string itemName;
	}

	private struct SkillSlot
	{
		public int skillId;
		public Texture2D skillIcon;
		public string skillname;
	}

	/// <summary>
	/// Six item slots (armor, two weapons, aid, misc, buff) and three skill slots, each holding an
	/// id, icon and name.
	/// </summary>
	private struct Slots
	{
		public ItemSlot 	armorSlot;
		public ItemSlot 	weaponSlot_1;
		public ItemSlot 	weaponSlot_2;
		public ItemSlot 	aidSlot;
		public ItemSlot 	miscSlot;
		public ItemSlot 	buffSlot;
		public SkillSlot 	skillSlot_1;
		public SkillSlot 	skillSlot_2;
		public SkillSlot 	skillSlot_3;
	}

	private Slots playerSlots;

	//NOTE Singleton
	private PlayerData() { }

	void Awake()
	{
		// Only the first component to run Awake claims the reference; any later instance leaves it
		// unchanged and stays alive.
		if (instance == null)
			instance = this;
	}
}

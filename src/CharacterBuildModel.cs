/*
 * Serializable save record for one character: appearance, loadout, progress, currency, ratings and
 * networking ids, plus runtime-only fields marked NonSerialized. Colors and vectors are held in
 * float arrays and exposed through properties that build a fresh Color or Vector3 on each read.
 * Battle rating moves in steps of 5 and stays within 25 of a per-level base. levelUP raises level,
 * mission cap and MaxHP once the loaded mission reaches maxLvlToPlay. UpdateField copies another
 * model into this one and makes this object the static instance that levelUP reads iridium from.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class CharacterBuildModel
{
	public string characterName = "Player";
	public string tag = "Player";
	public string name = string.Empty;
    /// <summary>
    /// MaxHP starts at 70 and grows in levelUP; HP is a separate float that levelUP does not
    /// change.
    /// </summary>
    public int MaxHP = 70;
    public float HP = 70f;
    public int chapterToLoad = 1;
    public int missionToLoad = 1;
	public string dailyToLoad = string.Empty;
	public enum CharType { Character = 0, Bot = 1}
	/// <summary>
	/// Backing store for the iridium property; assigning the property can dispatch achievement
	/// events, but writing this field directly does not.
	/// </summary>
	[SerializeField] private int _irridium;
	
	public GenderState gender = GenderState.Woman; 
	public int faceId = 1; 
	public int hairId = 1; 
	[NonSerialized] public Color32 colorPvp;
	public bool isPVP;
	public int characterid = 0; 
    public CharType charType = CharType.Character; 
	public string weaponName_1 = "pistol_1"; 
	public string weaponName_2 = "sniper_1"; 
	public string armorName = "Armor_1";
	public List<string> activeItems = new List<string>();
	public List<string> activeBoosters = new List<string>();
	public List<SaveObjectStringString> item_in_upgrade = new List<SaveObjectStringString>();
	[NonSerialized]	public List<SaveObjectStringString> item_upgraded = new List<SaveObjectStringString>();
    [SerializeField]
    public List<SaveObjectIntInt> rating = new List<SaveObjectIntInt>();
    [SerializeField]
    public List<SaveObjectIntInt> idealRating = new List<SaveObjectIntInt>();

    /// <summary>
    /// Stored as RGBA floats, default opaque white; headColor further down reads this array, while
    /// the hairColor property next to it reads _hairColor.
    /// </summary>
    private float[] _headColor = new float[] { 1, 1, 1, 1 };
    /// <summary>
    /// Each read builds a new Color, so changing a component of the returned value leaves the array
    /// untouched; assign the whole Color to store it.
    /// </summary>
    public Color hairColor { get { return new Color(_hairColor[0], _hairColor[1], _hairColor[2], _hairColor[3]); } set { _hairColor[0] = value.r; _hairColor[1] = value.g; _hairColor[2] = value.b; _hairColor[3] = value.a; } }

    private float[] _hairColor = new float[] { 1, 1, 1, 1 };
    public Color headColor { get { return new Color(_headColor[0], _headColor[1], _headColor[2], _headColor[3]); } set { _headColor[0] = value.r; _headColor[1] = value.g; _headColor[2] = value.b; _headColor[3] = value.a; } }

    private float[] _characterPosition = new float[] { 0.0f, -2.7f,-7.71f };
    public Vector3 characterPosition { get { return new Vector3(_characterPosition[0], _characterPosition[1],_characterPosition[2]); } set { _characterPosition[0] = value.x; _characterPosition[1] = value.y; _characterPosition[2] = value.z; } }

    private float[] _rotation = new float[] { 0,180,0};
    public Vector3 rotation { get { return new Vector3(_rotation[0], _rotation[1], _rotation[2]); } set { _rotation[0] = value.x; _rotation[1] = value.y; _rotation[2] = value.z; } }
	[NonSerialized]
    public string prefabName = string.Empty;
    /// <summary>
    /// Starts at 15, which is the GetBasicBattleRating value for level 1.
    /// </summary>
    public int battleRating = 15;
    public CorporationState corporation = CorporationState.Corp2;
    public ClasesStateEnum className = ClasesStateEnum.Sniper;
	/// <summary>
	/// The default keys match the default corporation Corp2 and the default class Sniper.
	/// </summary>
	public string classLocalizationKey  = "ui.corp2.Sniper";
	public string corporationLocalizationKey  = "ui.corp2.name";
	public int lvl = 1;
	/// <summary>
	/// IsLevelup compares this with the loaded mission's index, and levelUP raises it by one with
	/// each level gained.
	/// </summary>
	public int maxLvlToPlay = 1;
	public Skills skill1 ;
    public Skills skill2 ;
    public Skills skill3 ;
    public int pvpPoints = 3;
    public string lastPvpChargeTime = string.Empty;

    [NonSerialized]
    public TimeSpan timer = new TimeSpan();

	[NonSerialized]
    public bool mainPlayer ;
	[NonSerialized]
    public bool disabled;
    [NonSerialized]
    public bool neutral;
    [NonSerialized]
    public bool isTutorial;
	
    public int actionPointsMax_minRange ;
    public int actionPointsMax_maxRange ;
    public float criticalAttackChance_minRange ;
    public float criticalAttackChance_maxRange ;
    [NonSerialized]
    public ParamsStruct CharacterAditionalParams ;
	
	/// <summary>
	/// levelUP reads iridium from this static record, and UpdateField sets it to the object
	/// receiving the copy.
	/// </summary>
	[NonSerialized]
    public static CharacterBuildModel instance;
	
	[NonSerialized]
    public GameObject currentGO;
	[NonSerialized]
    public float HPRecoverCoef = 0;
    /// - - - DAILIES - - -
    [SerializeField]
    public SerializableDictionary<string, DateTime> dailies_passes = new SerializableDictionary<string, DateTime>();
    public List<SaveObjectStringString> dailies_in_update = new List<SaveObjectStringString>();
    
    // - - - NETWORKING - - -
    public int currentLeague = 1;
    public int currentLeagueGroup = 4;
    /// <summary>
    /// Stays -1 until set; NetworkingDataCacheModel.user_id reads and writes this value.
    /// </summary>
    public int playerID = -1;

	public CharacterBuildModel()
	{
	}

    public int GetBasicBattleRating()
    {
        // The base rises by 10 per level: level 1 gives 15 and level 4 gives 45.
        int BasicBattleRating = (lvl * 10) + 5;
        return BasicBattleRating;
    }
    public void IncBattleRating()
    {
        int BasicBattleRating = GetBasicBattleRating();
        // Adds 5 only while battleRating is at most base + 20, so it stops at base + 25; at level
        // 1 (base 15), 35 becomes 40 and 40 stays 40.
        if (BasicBattleRating + 25 >= battleRating + 5)
            battleRating += 5;
        Log.Write("current battle rating:" + battleRating + "===========================================================================");
    }

    public void DecBattleRating()
    {
        int BasicBattleRating = GetBasicBattleRating();
        // Subtracts 5 only while battleRating is at least base - 20, so it floors at base - 25 and
        // can go negative; at level 1, -5 becomes -10 and then stays there.
        if (BasicBattleRating - 25 <= battleRating - 5)
            battleRating -= 5;
        Log.Write("current battle rating:" + battleRating + "===========================================================================");
    }

    public bool IsLevelup()
    {
        Log.Write("charModel.chapterToLoad" + chapterToLoad);

        // Flattens chapter and mission into one index at seven missions per chapter. Chapter 2,
        // mission 3 gives 10, so a level-up is due once maxLvlToPlay is 10 or less.
        if ((this.chapterToLoad - 1) * 7 + this.missionToLoad < this.maxLvlToPlay)
            return false;
        else
            return true;
    }

    public void levelUP()
    {
        if (IsLevelup())
        {
            lvl++;
            maxLvlToPlay++;
            // The HP gain comes from the balance table under the class name, for example
            // "Sniper.HPgainPerLvl"; current HP is not raised.
            MaxHP += BalanceManager.Instance.GetI(this.className.ToString() + ".HPgainPerLvl");
            int BasicBattleRating = GetBasicBattleRating();
            // Pulls a rating that fell to base - 25 or lower back up to the new base: at new level
            // 4 (base 45), 20 becomes 45.
            if (battleRating <= BasicBattleRating - 25)
                battleRating = BasicBattleRating;
        }

        // The analytics event is sent on every call, whether or not a level was gained, and it
        // reads iridium from the static instance rather than from this object.
        Dictionary<string, string> ParamsDuringReport = new Dictionary<string, string>();
        ParamsDuringReport.Add("Level", lvl.ToString());
        ParamsDuringReport.Add("Irridiy", instance.iridium.ToString());
        AnalyticManager.ReportEvent("levelling_up", ParamsDuringReport);
    }

	/// <summary>
	/// Setting stores the value, then reports the gain to three achievement counters (an achievement
	/// granted there adds to this value and points instance at the save record). That only happens
	/// outside the scenes "main" and "mainEmpty", and only when the gain is above 1. A gain of
	/// exactly 1, or any drop, just stores the value.
	/// </summary>
	public int iridium
	{
		get { return _irridium; }
		set 
			{
            // The gain is taken before the store: going from 10 to 25 gives 15, which is reported
            // unchanged to each of the three counters.
            int gain = value - _irridium;
            _irridium = value;
            if (Application.loadedLevelName != "main" && Application.loadedLevelName != "mainEmpty")
            {
                if (gain > 1)
                {
                    MainContextView.DispatchStrangeEvent(EventGlobal.E_Achivement, new UpdateAchiveData(UpdateAchivementType.IncrementCounter,Achive.getIrridium,gain));
                    MainContextView.DispatchStrangeEvent(EventGlobal.E_Achivement, new UpdateAchiveData(UpdateAchivementType.IncrementCounter, Achive.getIrridium2, gain));
                    MainContextView.DispatchStrangeEvent(EventGlobal.E_Achivement, new UpdateAchiveData(UpdateAchivementType.IncrementCounter, Achive.getIrridium3, gain));
                }
            }
        }
	}

    /// <summary>
    /// Not every field is copied: isPVP, dailyToLoad, dailies_passes, timer and HPRecoverCoef,
    /// among others, keep this object's own values.
    /// </summary>
    public void UpdateField(CharacterBuildModel m)
	{
		// Set first, so the iridium assignment below, and any achievement handling it triggers,
		// already sees this object as the instance.
		instance = this;
		// Goes through the property, so raising iridium here outside the main scenes can fire the
		// achievement counters with the difference.
		this.iridium = m.iridium;
	    this.MaxHP = m.MaxHP;
		this.HP = m.HP;
		this.currentGO = m.currentGO;
        this.chapterToLoad = m.chapterToLoad;
        this.missionToLoad = m.missionToLoad;
		this.characterid = m.characterid;
		this.characterName = m.characterName;
		this.charType = m.charType;
		this.gender = m.gender;
		this.tag = m.tag;
		this.faceId = m.faceId;
		this.hairColor = m.hairColor;
		this.headColor = m.headColor;
		this.hairId = m.hairId;
		this.name = m.name;
		this.characterPosition = m.characterPosition;
		this.rotation = m.rotation;
		this.weaponName_1 = m.weaponName_1;
		this.weaponName_2 = m.weaponName_2;
		this.armorName = m.armorName;
		// Lists are assigned by reference, so both models share the same list objects afterwards.
		this.activeItems = m.activeItems;
		this.activeBoosters = m.activeBoosters;
		this.corporation = m.corporation;
		this.className = m.className;
		this.classLocalizationKey = m.classLocalizationKey;
		this.corporationLocalizationKey = m.corporationLocalizationKey;
		this.skill1 = m.skill1;
		this.skill2 = m.skill2;
		this.skill3 = m.skill3;
		this.lvl = m.lvl;
	    this.maxLvlToPlay = m.maxLvlToPlay;
		this.mainPlayer = m.mainPlayer;
		this.prefabName = m.prefabName;
		this.disabled = m.disabled;
		this.neutral = m.neutral;
		this.actionPointsMax_minRange = m.actionPointsMax_minRange;
		this.actionPointsMax_maxRange = m.actionPointsMax_maxRange;
		this.criticalAttackChance_minRange = m.criticalAttackChance_minRange;
		this.criticalAttackChance_maxRange = m.criticalAttackChance_maxRange;
        this.dailies_in_update = m.dailies_in_update;
        this.item_in_upgrade = m.item_in_upgrade;

        this.battleRating = m.battleRating;
        this.rating = m.rating;
        this.idealRating = m.idealRating;

        this.pvpPoints = m.pvpPoints;
        this.lastPvpChargeTime = m.lastPvpChargeTime;

        //NETWORKING
        this.currentLeague = m.currentLeague;
        this.currentLeagueGroup = m.currentLeagueGroup;
        this.playerID = m.playerID;
	}	
}

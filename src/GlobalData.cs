/*
 * Keeps the game's shared state in static fields: graphics, sound and language settings, the
 * current character's look, class, money, quests and equipment slots, and tutorial flags. The
 * first instance to wake survives scene loads. On Awake it measures the screen, may cap the
 * resolution and loads settings from PlayerPrefs, and every five seconds UpdateData copies the
 * static values into instance fields so they show on the component. LoadQualityandSoundSetting,
 * SaveQualityandSoundSetting and ApplySetting move settings between PlayerPrefs and
 * QualitySettings. Autoriazation signs the user in through Unity's Social API, then coroutines
 * compare the local save's timestamp with the cloud copy to choose which save to load and which
 * screen to open.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class GlobalData : MonoBehaviour {

	/// <summary>
	/// Set by the first GlobalData to wake. The save coroutines reach the iCloudUseExample
	/// component through it, so that component must sit on the same game object.
	/// </summary>
	public static GlobalData instance = null;

	public static bool PVPLoadError = false;

	/// <summary>
	/// These backing fields hold the raw numbers stored in PlayerPrefs, and the properties below
	/// translate them for QualitySettings and for callers.
	/// </summary>
	private static int _textureQuality;
	private static int _anisotropic;
	private static int _aliasing;
	/// <summary>
	/// Both volumes start at 0 and are written to PlayerPrefs by SaveQualityandSoundSetting.
	/// </summary>
	private static float _soundVolume = 0f;
	private static float _musicVolume = 0f;
	private static int _joy ;

	public static int textureQuality { set { _textureQuality = value; } get { return _textureQuality; } }
	/// <summary>
	/// Stored as 0, 1 or 2 so it fits in PlayerPrefs as an int. Any other stored number reads back
	/// as Disable, and assigning a value outside the three enum members leaves the stored number
	/// unchanged.
	/// </summary>
	public static AnisotropicFiltering anisotropic
	{
		get
		{
			switch (_anisotropic)
			{
				case 0:
					return AnisotropicFiltering.Disable;
				case 1:
					return AnisotropicFiltering.Enable;
				case 2:
					return AnisotropicFiltering.ForceEnable;
				default:
					return AnisotropicFiltering.Disable;
			}
		}

		set
		{
			switch (value)
			{
				case AnisotropicFiltering.Disable:
					_anisotropic = 0;
				break;

				case AnisotropicFiltering.Enable:
					_anisotropic = 1;
				break;

				case AnisotropicFiltering.ForceEnable:
					_anisotropic = 2;
				break;
			}
		}
	}
	public static int aliasing { set { _aliasing = value; } get { return _aliasing; } }
	public static float soundVolume
	{
		set { _soundVolume = value; }
		get{ return _soundVolume; }
	}
	public static float musicVolume
	{
		set { _musicVolume = value; }
		get{ return _musicVolume; }
	}
	/// <summary>
	/// Stored as an int for PlayerPrefs. Any nonzero stored value reads as true, and assigning
	/// stores exactly 1 or 0.
	/// </summary>
	public static bool joy
	{
		get
		{
			if(_joy == 0)
				return false;
			else
				return true;
		}

		set
		{
			if(value)
				_joy = 1;
			else
				_joy = 0;
		}
	}

	public static Color hairColor
	{
		get { return _hairColor; }
		set { _hairColor = value; }
	}
	public static Color headColor
	{
		get { return _headColor; }
		set { _headColor = value; }
	}


	/// <summary>
	/// These are the choices a new character starts with, and ClearCharData restores the same
	/// values.
	/// </summary>
	public static RaseState userRase = RaseState.Human;
	public static GenderState userGender = GenderState.Man;
	public static CorporationState corporation = CorporationState.Corp2;
	public static ClasesStateEnum skillsClass = ClasesStateEnum.Sniper;
	private static Color _hairColor = Color.white;
	private static Color _headColor = Color.white;
	public static int hairID = 0;
	public static int faceID = 0;
	/// <summary>
	/// Fields ending in _Public, plus level_Name and tutorialMode, are instance copies of the
	/// matching static fields. Only UpdateData refreshes them, so they can lag the static value by
	/// up to five seconds. Assigning one never changes the static field.
	/// </summary>
	public string userName_Public;
	public static string userName;
	public RaseState userRace_Public;
	public GenderState userGender_Public;
	public CorporationState corporation_Public;
	public ClasesStateEnum skillsClass_Public;
	public Color hairColor_Public;
	public Color headColor_Public;
	public int hairID_Public;
	public int faceID_Public;

	public UnityEngine.Sprite currentSprite_Public;
	public static UnityEngine.Sprite currentSprite;
	public string language_Public;
	public static string language;
	public int languageIndex_Public;
	public static int languageIndex;

	public static int playerId;
	public int playerId_Public;
	public static string playerName;
	public string playerName_Public;
	public static int money;
	public int money_Public;
	public static int moneyDon;
	public int moneyDon_Public;
	public static int lvl;
	public int lvl_Public;
	public static int questId;
	public int questId_Public;
	public static int currentQuestId;
	public int currentQuestId_Public;
	public static string levelName;
	public string level_Name;
	public static int dailyQuest_1;
	public int dailyQuest_1_Public;
	public static bool dailyQuest_1_passed;
	public bool dailyQuest_1_passed_Public;
	public static int dailyQuest_2;
	public int dailyQuest_2_Public;
	public static bool dailyQuest_2_passed;
	public bool dailyQuest_2_passed_Public;
	public static int dailyQuest_3;
	public int dailyQuest_3_Public;
	public static bool dailyQuest_3_passed;
	public bool dailyQuest_3_passed_Public;

	public static ItemSlot armorSlot;
	public ItemSlot armorSlot_Public;

	public static ItemSlot weaponSlot_1;
	public ItemSlot weaponSlot_1_Public;
	public static ItemSlot weaponSlot_2;
	public ItemSlot weaponSlot_2_Public;

	/// <summary>
	/// ItemSlot is a struct, so every slot starts with zero numbers and null strings, whether it is
	/// initialised here or not.
	/// </summary>
	public static ItemSlot aidSlot = new ItemSlot();
	public ItemSlot aidSlot_Public = new ItemSlot();

	public static SkillSlot skillSlot_1;
	public SkillSlot skillSlot_1_Public;
	public static SkillSlot skillSlot_2;
	public SkillSlot skillSlot_2_Public;
	public static SkillSlot skillSlot_3;
	public SkillSlot skillSlot_3_Public;

	/// <summary>
	/// UpdateData assigns this list by reference, so passives_public shares it. ClearCharData swaps
	/// in a new list, and passives_public keeps pointing at the old one until the next UpdateData.
	/// </summary>
	public static List<string>  passives_names = new List<string>();
	public List<string> passives_public = new List<string>() ;

	private static GameMode _gameMode;

	public static GameMode gameMode
	{
	    get
	    {
	        return _gameMode;
	    }
	    set {
	        _gameMode = value;
	    }
	}


	[HideInInspector]
	public static TutorialMode _tutorialMode = TutorialMode.None;
	public TutorialMode tutorialMode;

	/// <summary>
	/// Holds the local save timestamp, read from PlayerPrefs under the user name followed by
	/// SaveDate. CheckDataSave expects its first twelve characters to be digits.
	/// </summary>
	public static string LacalSaveDate;

	//	Включение/Отключение обучения
	public static bool tutorial_rotate
	{
		// A missing key reads as 0, so each tutorial flag is false until its setter is given true.
		get { 
			if (PlayerPrefs.GetInt ("TRotate", 0) == 0)
					return false;
			
				return true; 
			
		}
		// Assigning false writes nothing, so once a flag is stored as 1 this property cannot turn
		// it off again. The same holds for the three flags below.
		set {
			if (value)
				PlayerPrefs.SetInt ("TRotate", 1);
		}
	}
	public static bool tutorial_move_touch
	{
		get { 
			if (PlayerPrefs.GetInt ("TMoveTouch", 0) == 0)
					return false;
			
				return true; 
			
		}
		set {
			if (value)
				PlayerPrefs.SetInt ("TMoveTouch", 1);
		}
	}
	public static bool tutorial_scale_touch
	{
		get { 
			if (PlayerPrefs.GetInt ("TScaleTouch", 0) == 0)
					return false;
			
				return true; 
			
		}
		set {
			if (value)
				PlayerPrefs.SetInt ("TScaleTouch", 1);
		}
	}
	public static bool tap_and_hold
	{
		get { 
			if (PlayerPrefs.GetInt ("TTap&Hold", 0) == 0)
					return false;
			
				return true; 
			
		}
		set {
			if (value)
				PlayerPrefs.SetInt ("TTap&Hold", 1);
		}
	}



	public static bool firsttime
	{
		get { 
			int fistTime = PlayerPrefs.GetInt("FirstTime",0);
			
			if(fistTime == 0)
					return false;
			
				return true; 
			
		}
		// Unlike the tutorial flags, assigning false here writes 0, so this flag can be cleared
		// again.
		set {

			

			if(value==true)
				PlayerPrefs.SetInt("FirstTime",1);
			else
				PlayerPrefs.SetInt("FirstTime",0);

		}
	}

    /// <summary>
    /// Computed once, in Awake.
    /// </summary>
    public static float CurrentDiagonalDisplay { get; private set; }
    /// <summary>
    /// The first instance registers itself and is kept across scene loads. Init runs last, so the
    /// saved aliasing value replaces the anti-aliasing value assigned just before it.
    /// </summary>
    void Awake ()
	{
		if(instance == null)
		{
			instance = this;
		}
		else
			Destroy(gameObject);

		DontDestroyOnLoad(gameObject);
        Log.Write("Width: " + Screen.width);
        Log.Write("Height: " + Screen.height);
        Log.Write("DPI: " + Screen.dpi);
        // Gives the screen diagonal in inches from its pixel size and dots per inch, rounded to
        // one decimal. For example, 1920 by 1080 at 440 dpi gives sqrt(4852800) ≈ 2202.9 pixels,
        // divided by 440 ≈ 5.007, rounded to 5.0. A reported dpi of 0 gives infinity.
        CurrentDiagonalDisplay = Mathf.Sqrt(Screen.width * Screen.width + Screen.height * Screen.height) / Screen.dpi;
        CurrentDiagonalDisplay = (float) Math.Round(CurrentDiagonalDisplay, 1);
        // Displays wider than 1280 pixels are set to 1280 wide in full screen, keeping the aspect
        // ratio. Multiplying before the integer division keeps precision: 1920 by 1080 becomes
        // 1280 by 1280*1080/1920 = 720, whereas dividing first would give 1080/1920 = 0.
        if(Screen.currentResolution.width > 1280)
        {
            Screen.SetResolution(1280, 1280*Screen.currentResolution.height/Screen.currentResolution.width, true);
        }

        QualitySettings.antiAliasing = 1;
		Init();
	}

	void Start()
	{
		
		// UpdateData runs at once and then every five seconds for as long as this object exists.
		InvokeRepeating("UpdateData", 0, 5);
	}

	/// <summary>
	/// Returns the character to a fresh state: level 1, zero money and quest ids, empty names,
	/// newly constructed slots and a new passive list. It does not touch userName, language,
	/// languageIndex, currentSprite, gameMode, _tutorialMode or the settings.
	/// </summary>
	public void ClearCharData()
	{
		PVPLoadError = false;

		userRase = RaseState.Human;
		userGender = GenderState.Man;
		corporation = CorporationState.Corp2;
		skillsClass = ClasesStateEnum.Sniper;
		_hairColor = Color.white;
		_headColor = Color.white;
		hairID = 0;
		faceID = 0;


		playerId = 0;
		playerName = string.Empty;
		money = 0;
		moneyDon = 0;
		lvl = 1;
		questId = 0;
		currentQuestId = 0;
		levelName = string.Empty;
		dailyQuest_1 = 0;
		dailyQuest_1_passed = false;
		dailyQuest_2 = 0;
		dailyQuest_2_passed = false;
		dailyQuest_3 = 0;
		dailyQuest_3_passed = false;

		armorSlot =new ItemSlot();

		weaponSlot_1 = new ItemSlot();
		weaponSlot_2 = new ItemSlot();

		skillSlot_1 =new SkillSlot();
		skillSlot_2 = new SkillSlot();
		skillSlot_3 = new SkillSlot();

		aidSlot = new ItemSlot();
		passives_names = new List<string>();
	}

	/// <summary>
	/// Copies each static value into its instance twin. Struct slots and colours are copied by
	/// value, while strings, the sprite and the passive list refer to the same objects.
	/// </summary>
	public void UpdateData()
	{


		armorSlot_Public = armorSlot;
		corporation_Public = corporation;
		skillsClass_Public = skillsClass;
		currentSprite_Public = currentSprite;
		dailyQuest_1_passed_Public = dailyQuest_1_passed;
		dailyQuest_1_Public = dailyQuest_1;
		dailyQuest_2_passed_Public = dailyQuest_2_passed;
		dailyQuest_2_Public = dailyQuest_2;
		dailyQuest_3_passed_Public = dailyQuest_3_passed;
		dailyQuest_3_Public = dailyQuest_3;
		faceID_Public = faceID;
		hairColor_Public = _hairColor;
		hairID_Public = hairID;
		headColor_Public = _headColor;
		languageIndex_Public = languageIndex;
		language_Public = language;
		lvl_Public = lvl;
		moneyDon_Public = moneyDon;
		money_Public = money;
		playerId_Public = playerId;
		playerName_Public = playerName;
		questId_Public = questId;
		currentQuestId_Public = currentQuestId;
		level_Name = levelName;
		skillSlot_1_Public = skillSlot_1;
		skillSlot_2_Public = skillSlot_2;
		skillSlot_3_Public = skillSlot_3;
		userGender_Public = userGender;
		userName_Public = userName;
		userRace_Public = userRase;
		weaponSlot_1_Public = weaponSlot_1;
		weaponSlot_2_Public = weaponSlot_2;
		tutorialMode = _tutorialMode;
		passives_public = passives_names;
	}

	private void Init()
	{
		LoadQualityandSoundSetting();
	}

	#region SettingsMethods
	/// <summary>
	/// Reads each setting from PlayerPrefs, falling back to DefaultSettings when a key is absent
	/// and to an empty string for the language. It then applies texture, anisotropic and aliasing
	/// values to QualitySettings without saving. textureQuality feeds masterTextureLimit, where 0
	/// means full-size textures and each step up halves them.
	/// </summary>
	public static void LoadQualityandSoundSetting()
	{
		_textureQuality = PlayerPrefs.GetInt("textureQuality",DefaultSettings.textureQuality);
		_anisotropic = PlayerPrefs.GetInt("anisotropic",DefaultSettings.anisotropic);
		_aliasing = PlayerPrefs.GetInt("aliasing",DefaultSettings.aliazing);
		_joy = PlayerPrefs.GetInt("joy",DefaultSettings.joy);
		language = PlayerPrefs.GetString("Language",String.Empty);
		languageIndex = PlayerPrefs.GetInt("LanguageIndex",DefaultSettings.languageIndex);

		QualitySettings.masterTextureLimit = textureQuality;
		QualitySettings.anisotropicFiltering = anisotropic;
		QualitySettings.antiAliasing = aliasing;
		Log.Write("LoadQualityandSoundSetting   Language = "+ language);
	}

	/// <summary>
	/// Writes every setting, including both volumes. ApplySetting then pushes the graphics values
	/// into QualitySettings and commits the writes with PlayerPrefs.Save.
	/// </summary>
	public static void SaveQualityandSoundSetting()
	{
		PlayerPrefs.SetInt("textureQuality",_textureQuality);
		PlayerPrefs.SetInt("anisotropic",_anisotropic);
		PlayerPrefs.SetInt("aliasing",_aliasing);

		PlayerPrefs.SetFloat("soundVolume",_soundVolume);
		PlayerPrefs.SetFloat("musicVolume",_musicVolume);
		PlayerPrefs.SetInt("joy",_joy);
		PlayerPrefs.SetString("Language",language);
		PlayerPrefs.SetInt("LanguageIndex",languageIndex);
		Log.Write("SaveQualityandSoundSetting   Language = "+ language);
		ApplySetting();
	}

	/// <summary>
	/// Applies the current static graphics values and commits pending PlayerPrefs writes. Outside
	/// StartScene it also logs the joystick flag.
	/// </summary>
	public static void ApplySetting()
	{
		QualitySettings.masterTextureLimit = textureQuality;
		QualitySettings.anisotropicFiltering = anisotropic;
		QualitySettings.antiAliasing = aliasing;

		if(Application.loadedLevelName != "StartScene"){
			Log.Write("joy"+ joy);
		}

		PlayerPrefs.Save();
		Log.Write("SavePlayerPrefs");
	}

	#endregion

	#region AutorisationMethods


	/// <summary>
	/// Signs in the local user through Unity's Social API, and the callback may arrive later. On
	/// success the platform user name becomes userName, which keys both the local save file and the
	/// cloud entries, and the save comparison starts. On failure userName becomes null and nothing
	/// is loaded here.
	/// </summary>
	public void Autoriazation()
	{
		AchievmentandLeaderbordManager.ShowAchievment();
		Social.localUser.Authenticate ((bool success) => {
			if (success) {	
				Log.Write ("Authentication successful");
				string userInfo = "Username: " + Social.localUser.userName + 
					"\nUser ID: " + Social.localUser.id + 
					"\nIsUnderage: " + Social.localUser.underage;
				Log.Write (userInfo);
				userName = Social.localUser.userName;
				StartCoroutine(LocalandGlobalSaveComparison());
				AchievmentandLeaderbordManager.ShowAchievment();
			}
			else{
				userName=null;
				Log.Write ("Authentication failed");
			}
		});
	}

	/// <summary>
	/// Chooses between the local save and the cloud copy. The local save is loaded and the main
	/// menu opened when the file and its PlayerPrefs date both exist and the cloud date is either
	/// empty or not newer. In every other case CheckGlobalSave takes over.
	/// </summary>
	private IEnumerator LocalandGlobalSaveComparison()
	{
		if(System.IO.File.Exists(SaveLoadDelete.GetPatch() + "/User_"+userName +".gd"))
		{
			Log.Write("file is finded");
			LacalSaveDate = PlayerPrefs.GetString(userName + "SaveDate",String.Empty);
			if(LacalSaveDate != String.Empty)
			{
				Log.Write("local save date is not empty");
				// Clearing _iCloudData before the request lets the loop below tell a fresh reply
				// from an old one. The loop checks once per frame until the component assigns
				// _iCloudData.
				GlobalData.instance.gameObject.GetComponent<iCloudUseExample>()._iCloudData = null;
				GlobalData.instance.gameObject.GetComponent<iCloudUseExample>().GetString(userName + "SaveDate");

				while (GlobalData.instance.gameObject.GetComponent<iCloudUseExample>()._iCloudData == null) { 
					Log.Write("CorLocalandGlobalSaveComparison");
					yield return new WaitForEndOfFrame();
				}
				if(GlobalData.instance.gameObject.GetComponent<iCloudUseExample>()._iCloudData != null && (GlobalData.instance.gameObject.GetComponent<iCloudUseExample>()._iCloudData.IsEmpty == false))
				{
					Log.Write("data from cloud is not empty");
					// CheckDataSave returns true when the local date equals or follows the cloud
					// date, so a tie keeps the local save.
					if (CheckDataSave (LacalSaveDate,GlobalData.instance.gameObject.GetComponent<iCloudUseExample>()._iCloudData.stringValue) == true) {
						Log.Write ("load local data if it is actually");
						SaveLoadDelete.Load (userName);
						UIManager.instance.StartScr (UIManager.instance.mainMenu, false);
					}
					else{
						StartCoroutine(CheckGlobalSave());
						Log.Write("CheckGlobalSave if local isnt actually");
					}
				}
				else
				{
					// With no cloud date the local save counts as current, and SetBytes is called
					// with the user name after loading.
					Log.Write("if cant find global data work with local isnt actually");
					SaveLoadDelete.Load(userName);
					UIManager.instance.StartScr(UIManager.instance.mainMenu,false);
					GlobalData.instance.gameObject.GetComponent<iCloudUseExample>().SetBytes(userName);
				}
			}
			else{
				StartCoroutine(CheckGlobalSave());
				Log.Write("if cant find a local date saves check global");
			}
		}
		else{
			StartCoroutine(CheckGlobalSave());
			Log.Write("if cant find a file");
		}
		yield return null;
	}

	/// <summary>
	/// Requests the cloud save bytes for userName, using the same clear-then-poll pattern as the
	/// date request. A non-empty reply is written to the local save through SaveBytes before Load
	/// reads it, so these two calls must stay in this order. An empty reply leads to a connectivity
	/// check that opens LanguageScreen when online and ServiceInformation when offline.
	/// </summary>
	private IEnumerator CheckGlobalSave()
	{
		
		GlobalData.instance.gameObject.GetComponent<iCloudUseExample>()._iCloudData = null;
		GlobalData.instance.gameObject.GetComponent<iCloudUseExample>().GetBytes(userName);

		while (GlobalData.instance.gameObject.GetComponent<iCloudUseExample>()._iCloudData == null) {
			Log.Write("CorCheckGlobalSave");
			yield return new WaitForEndOfFrame();
		}
		if(GlobalData.instance.gameObject.GetComponent<iCloudUseExample>()._iCloudData != null && GlobalData.instance.gameObject.GetComponent<iCloudUseExample>()._iCloudData.IsEmpty == false)
		{
			Log.Write("get global data save and go to main menu");
			SaveLoadDelete.SaveBytes(userName, GlobalData.instance.gameObject.GetComponent<iCloudUseExample>()._iCloudData.bytesValue);
			SaveLoadDelete.Load(userName);
			UIManager.instance.StartScr(UIManager.instance.mainMenu,false);
		}
		else{

            StartCoroutine(checkInternetConnection((isConnected) =>
            {
                if (isConnected)
                {
                    UIManager.instance.StartScr(UIManager.instance.LanguageScreen, false);
                }
                else
                {
                    UIManager.instance.StartScr(UIManager.instance.ServiceInformation, false);
                }
            }));
        }
		yield return null;
	}

	/// <summary>
	/// Reads both strings as year (4 digits), then month, day, hour and minute (2 each), from their
	/// first twelve characters. Later characters are ignored and seconds are fixed at 10 on both,
	/// so only minutes count. A shorter string makes Substring throw, non-numeric text makes
	/// Int32.Parse throw, and an impossible date makes the DateTime constructor throw.
	/// </summary>
	public bool CheckDataSave(string _localData, string _globalData)
	{


		Log.Write (_localData.Substring (0, 4));
		DateTime local_time = new DateTime(Int32.Parse(_localData.Substring (0, 4)),Int32.Parse(_localData.Substring (4, 2)),Int32.Parse(_localData.Substring (6, 2)),Int32.Parse(_localData.Substring (8, 2)),Int32.Parse(_localData.Substring (10, 2)),10);
		DateTime global_time = new DateTime(Int32.Parse(_globalData.Substring (0, 4)),Int32.Parse(_globalData.Substring (4, 2)),Int32.Parse(_globalData.Substring (6, 2)),Int32.Parse(_globalData.Substring (8, 2)),Int32.Parse(_globalData.Substring (10, 2)),10);

		if(local_time >= global_time)
		{
			Log.Write(">=");
			return true;
		}
		else{
			Log.Write(local_time +"!>=" + global_time);
			return false;
		}
	}

	#endregion

	#region GetterMethods

	/// <summary>
	/// Maps each corporation to a picture name, and any value without a case returns an empty
	/// string.
	/// </summary>
	public string GetPictureCorpName(CorporationState corp)
	{
		switch (corp) {
		case CorporationState.Corp1:
			return "Sinta";

		case CorporationState.Corp2:
			return "Sistex";

		case CorporationState.Corp3:
			return "G";
		case CorporationState.Corp4:
			return "S_O";

		default:
			return string.Empty;
		}
	}

	/// <summary>
	/// Maps each class to a picture name, and any value without a case returns an empty string.
	/// </summary>
	public string GetPictureClassName(ClasesStateEnum clas)
	{
		switch (clas) {
		case ClasesStateEnum.Sniper:
			return "sniper";

		case ClasesStateEnum.CyberEngineer:
			return "cyber_engineer";

		case ClasesStateEnum.CombatMedic:
			return "kibertehnik";
		case ClasesStateEnum.Destructor:
			return "destructor";
		
		case ClasesStateEnum.Stormtrooper: 
			return "hedgehopper";

		case ClasesStateEnum.Agent:
			return "agent";
		default:
			return string.Empty;
		}
	}

	/// <summary>
	/// Maps each class to a localisation key, and any value without a case returns an empty string.
	/// </summary>
	public string GetLocalizationKeybyClassName(ClasesStateEnum clas)
	{
		switch (clas) {
		case ClasesStateEnum.Sniper:
			return "ui.sniper";

		case ClasesStateEnum.CyberEngineer:
			return "ui.cyber_technic";

		case ClasesStateEnum.CombatMedic:
			return "ui.war_medic";

		case ClasesStateEnum.Destructor:
			return "ui.destructor";

		case ClasesStateEnum.Stormtrooper: 
			return "ui.storm_trooper";
		case ClasesStateEnum.Agent:
			return "ui.agent";
		default:
			return string.Empty;
		}
	}

	#endregion

    /// <summary>
    /// Treats the network as available when a request to a fixed web address finishes without an
    /// error. The action runs once, after the request completes, inside this coroutine.
    /// </summary>
    IEnumerator checkInternetConnection(Action<bool> action)
    {

        WWW www = new WWW("http://google.com");
        yield return www;
        if (www.error != null)
        {
            action(false);
        }
        else {
            action(true);
        }
    }

    #region Structures

    /// <summary>
    /// A default ItemSlot has null strings, while Clear sets them to empty strings, so code testing
    /// a slot for emptiness may meet either.
    /// </summary>
    [Serializable]
	public struct ItemSlot
	{
		public int itemId;
		public string itemName;
		public string ItemPrefabName;
		public string IconName;
		public int itemCount;

		public void Clear()
		{
			itemId=0;
			itemName=string.Empty;
			ItemPrefabName=string.Empty;
			IconName=string.Empty;
			itemCount=0;
		}

	}

	[Serializable]
	public struct SkillSlot
	{
		public int skillId;
		public string skillname;
	}



	#endregion

}

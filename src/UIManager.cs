/*
 * Persistent singleton that holds every menu screen of the UI and switches between them by
 * toggling their active state. Changes can be covered by a full-screen shadow Image: it fades up,
 * the screens swap while it is opaque, and it fades back out. Screen prefabs come from Resources
 * under Prefabs/UI/, either synchronously or through a coroutine that can report progress to a
 * Scrollbar. The comics screen is built lazily from a cached prefab. In StartScene, Start picks
 * the first screen from GlobalData.gameMode.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class UIManager : MonoBehaviour
{
	public enum ShopState{
		Shop,
		PremiumShop
	}

	public enum ShopParent{
		GameMenu,
		HeadQuarters
	}

	public enum HeadQuartersParent{
		StoryMission,
		GameMenu,
		PvpMission,
		DaylyMission
	}

	public enum SkillsParent{
		GameMenu,
		HeadQuarters
	}

	public enum OptionParent{
		GamePlay,
		GameManu,
		ManeMenu
	}

	/// <summary>
	/// Static, so these enum values outlive scene loads and any script can read or set them without
	/// going through instance.
	/// </summary>
	public static HeadQuartersParent _headQuartersParent;
	public static ShopParent _shopParent;

	public static SkillsParent _skillsParent;
	public static OptionParent _optionParent;

	/// <summary>
	/// Set by the first UIManager to run Awake; any later copy destroys its own GameObject.
	/// </summary>
	public static UIManager instance = null;                

	/// <summary>
	/// StartScr sets this to the screen it opens, and ChangeScr sets it to the screen being left.
	/// </summary>
	[HideInInspector]
	public GameObject currScreen;


	/// <summary>
	/// Overlay that ChangeScr fades when fade is true; it is deactivated again once the fade back
	/// has finished.
	/// </summary>
	public Image shadow;

	public GameObject startscreen;
	public GameObject loginMenu;
	public GameObject mainMenu;
	public GameObject preloader;
	public GameObject social;
	public GameObject options;
	public GameObject credits;
	public GameObject userName;
	public GameObject ChoseGenderAndRace;
	public GameObject Corporation;
	public GameObject Clases;
	public GameObject Appearance;
	public GameObject GameMenu;
	public GameObject ChooseMission;
	public GameObject StoryMissions;
	public GameObject DaylyMissions;
	public GameObject PvPMissions;
	public GameObject HeadQuarters;
	public GameObject Shop;
	public GameObject Skills;
	public GameObject ResumeGame;
	public GameObject LanguageScreen ;
	public GameObject ErrorPopup ;
	public GameObject TutorialScreen ;
	public GameObject BorderScreen ;
	public GameObject BaseScreen ;
	public GameObject Wiki;
	public GameObject PreloadPanel;
	public GameObject ServiceInformation;

	/// <summary>
	/// Built once and cached in comics. When comicsPrefab is not cached yet, it is loaded
	/// synchronously during this call.
	/// </summary>
	public GameObject Comics {
		get{ 
			// An existing comics instance is returned as it is, so a prefab assigned through the
			// setter only matters once comics is null again.
			if (comics == null) {
				if (comicsPrefab == null) {
					// The path depends on the level; for example, a levelName of "Level1" loads
					// Prefabs/UI/Level1Comics.
					comicsPrefab = Resources.Load ("Prefabs/UI/" + GlobalData.levelName + "Comics") as GameObject;

					comics = InstantiateScrOnly (comicsPrefab);
					return comics;
				} else {
					comics = InstantiateScrOnly (comicsPrefab);
					return comics;
				}
			} else {
				return comics;
			}
		}
		set { 
			comicsPrefab = value;
		}
	}



	[HideInInspector]
	public GameObject  	comics;

	[HideInInspector]
	public GameObject  	comicsPrefab;



	/// <summary>
	/// Destroys only the listed screens. ChoseGenderAndRace, ChooseMission, BaseScreen,
	/// BorderScreen, Wiki, PreloadPanel, ServiceInformation, shadow and comics are left alone, and
	/// the destroyed fields then compare equal to null in Unity.
	/// </summary>
	public void DeleteAll() {
		Destroy (loginMenu);
		Destroy (mainMenu);
		Destroy (preloader);
		Destroy (social);
		Destroy (options);
		Destroy (credits);
		Destroy (userName);
		Destroy (startscreen);
		Destroy (Corporation);
		Destroy (Clases);
		Destroy (Appearance);
		Destroy (GameMenu);
		Destroy (StoryMissions);
		Destroy (DaylyMissions);
		Destroy (PvPMissions);
		Destroy (HeadQuarters);
		Destroy (Shop);
		Destroy (Skills);
		Destroy (ResumeGame);
		Destroy (LanguageScreen);
		Destroy (ErrorPopup);
		Destroy (TutorialScreen);	
	}

	/// <summary>
	/// The first instance becomes the shared one and later copies are destroyed. DontDestroyOnLoad
	/// keeps the surviving manager alive across scene loads.
	/// </summary>
	void Awake() {
		if (instance == null) {
			instance = this;
		}else {
			Destroy(gameObject);
		}

		DontDestroyOnLoad(gameObject);			
	}

	/// <summary>
	/// This is public because UIStarter calls it through instance, so it can run more than once
	/// besides Unity's own call. It hides the preload panel and enables raycasting. In StartScene
	/// it opens the screen for the current game mode, and for any other mode it shows the start
	/// screen with its base and border. Other scenes get no screen change.
	/// </summary>
	public void Start() {
		instance.CloseScr (instance.PreloadPanel, false);

		GetComponent<GraphicRaycaster> ().enabled = true;
		if (Application.loadedLevelName == "StartScene") {
			switch (GlobalData.gameMode) {
			case GameMode.PVP:
				GameMenu.SetActive (true);
				StartScr (PvPMissions, false);
				GameObject.Find ("CanvasStartScreen").transform.FindChild ("PvPMissions").FindChild ("Autofind").gameObject.SetActive (true);
				GameObject.Find ("CanvasStartScreen").transform.FindChild ("PvPMissions").FindChild ("Search").gameObject.SetActive (false);
				if (GlobalData.PVPLoadError) {
					GameObject.Find ("CanvasStartScreen").transform.FindChild ("PvPMissions").FindChild ("ErrorMessage").gameObject.SetActive (true);
					// The old listeners are cleared first so that a repeated Start does not stack
					// a second handler. The handler resets the error flag and hides the message.
					GameObject.Find ("CanvasStartScreen").transform.FindChild ("PvPMissions").FindChild ("ErrorMessage").FindChild ("Confirm").GetComponent<Button> ().onClick.RemoveAllListeners ();
					GameObject.Find ("CanvasStartScreen").transform.FindChild ("PvPMissions").FindChild ("ErrorMessage").FindChild ("Confirm").GetComponent<Button> ().onClick.AddListener (delegate {
						GlobalData.PVPLoadError = false;
						GameObject.Find ("CanvasStartScreen").transform.FindChild ("PvPMissions").FindChild ("ErrorMessage").gameObject.SetActive (false);
					});
				}
				break;
			case GameMode.PVE:
				GameMenu.SetActive (true);
				StartScr (DaylyMissions, false);
				break;
			case GameMode.Story:
				GameMenu.SetActive (true);
				StartScr (GameMenu, false);
				break;
			default:
				StartScr (startscreen, false);
				instance.BaseScreen.SetActive (true);
				instance.BorderScreen.SetActive (true);
				break;
			}
		} else {
		}
	}

	/// <summary>
	/// The coroutine runs on this component, so Unity stops it if this object is disabled or
	/// destroyed.
	/// </summary>
	public void LoadPrefabAsync (string ScreenName, Scrollbar scroll = null) {
		StartCoroutine (LoadPrefabAsyncCor (ScreenName, scroll));
	}

	/// <summary>
	/// Loads Prefabs/UI/ScreenName asynchronously and copies the 0–1 progress into the optional
	/// scrollbar's size every frame. Whatever name is passed, the loaded asset goes into
	/// comicsPrefab, and the next Comics read instantiates it if comics is still null.
	/// </summary>
	public IEnumerator LoadPrefabAsyncCor (string ScreenName, Scrollbar _scroll) {

		ResourceRequest _resourcesScreen = Resources.LoadAsync("Prefabs/UI/" + ScreenName);

		while (_resourcesScreen.progress < 1) {
			if (_scroll != null) {
				_scroll.size = _resourcesScreen.progress;
			}
			yield return null;
		}
		yield return _resourcesScreen;
		comicsPrefab = _resourcesScreen.asset as GameObject;
	}

	/// <summary>
	/// Clones a prefab under this manager. Copying the name drops the "(Clone)" suffix Unity adds,
	/// and passing false keeps the prefab's local layout under the new parent.
	/// </summary>
	private GameObject InstantiateScrOnly(GameObject go) {
		GameObject obj = (GameObject)Instantiate (go);
			obj.name = go.name;
			obj.transform.SetParent (transform, false);
		return obj.gameObject;
	}

	/// <summary>
	/// Works like InstantiateScrOnly, except that it loads Prefabs/UI/ScreenName synchronously on
	/// every call and names the clone ScreenName.
	/// </summary>
	private GameObject InstantiateScr(string ScreenName) {
		Log.Write (ScreenName);
		GameObject obj = (GameObject)Instantiate(Resources.Load ("Prefabs/UI/" + ScreenName) as GameObject);
		obj.name = ScreenName;
		obj.transform.SetParent (transform, false);
		return obj.gameObject;
	}

	/// <summary>
	/// Sets up a UIFadeAnimation on the shadow, adding one if it is missing, to run once from 1 to
	/// 0 at speed 10000, then calls action when it ends. shadowFadeOut does the reverse, from 0 to
	/// 1.
	/// </summary>
	void shadowFadeIn(Image shadow,  ScrChangeAction action) {
		shadow.gameObject.SetActive (true);
		if (shadow.gameObject.GetComponent<UIFadeAnimation> () == null) {
			shadow.gameObject.AddComponent<UIFadeAnimation> ();
		}
		shadow.gameObject.GetComponent<UIFadeAnimation> ().from = 1;
		shadow.gameObject.GetComponent<UIFadeAnimation> ().to = 0;
		shadow.gameObject.GetComponent<UIFadeAnimation> ().speed = 10000;
		shadow.gameObject.GetComponent<UIFadeAnimation> ().playStyle = PlayStyle.Once;
		shadow.gameObject.GetComponent<UIFadeAnimation> ().Play(delegate {
			if (action != null) {
				action ();
			}
		});

	}

	void shadowFadeOut(Image shadow, ScrChangeAction action) {
		shadow.gameObject.SetActive (true);
		if (shadow.gameObject.GetComponent<UIFadeAnimation> () == null) {
			shadow.gameObject.AddComponent<UIFadeAnimation> ();
		}
		shadow.gameObject.GetComponent<UIFadeAnimation> ().from = 0;
		shadow.gameObject.GetComponent<UIFadeAnimation> ().to = 1;
		shadow.gameObject.GetComponent<UIFadeAnimation> ().speed = 10000;
		shadow.gameObject.GetComponent<UIFadeAnimation> ().playStyle = PlayStyle.Once;
		shadow.gameObject.GetComponent<UIFadeAnimation> ().Play(delegate {
			if (action != null) {
				action ();
			}
		});

	}





	/// <summary>
	/// With fade, the steps run in this order: the shadow fades up, the screens swap while it
	/// covers them, it fades back, and then it is deactivated. Without fade, the swap happens at
	/// once.
	/// </summary>
	public void ChangeScr (GameObject ScrFrom, GameObject ScrTo, bool fade = false) {
		currScreen = ScrFrom;
		if (fade) {
			shadowFadeOut(shadow, delegate {
				ScrFrom.SetActive(false);
				ScrTo.SetActive(true);
				shadowFadeIn(shadow, delegate {
					shadow.gameObject.SetActive (false);
				});
			});


		} else {
			ScrFrom.SetActive(false);
			ScrTo.SetActive(true);
		}

	}

	/// <summary>
	/// Activates Scr and records it as currScreen.
	/// </summary>
	public void StartScr (GameObject Scr, bool shadowHide = false) {
		currScreen = Scr;
			Scr.SetActive(true);
	}

	public void CloseScr (GameObject Scr, bool shadowHide = false) {
			Scr.SetActive(false); 
	}


	/// <summary>
	/// Callback given to the fade helpers and invoked when their animation finishes.
	/// </summary>
	public delegate void ScrChangeAction();

}

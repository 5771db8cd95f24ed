/*
 * Fills a wiki scroll panel with entry buttons for the section chosen in UIWIKIView's static
 * states, then stacks them vertically and sizes the content to fit. OnEnable creates the entries
 * under the first child, collects every Button below this object, and lays them out. Update
 * repeats the same layout every frame using the buttons collected in OnEnable.
 */
using UnityEngine;
using UnityEngine.UI;

public class VerticalResizeScrollPanel : MonoBehaviour {

	/// <summary>
	/// Collected once in OnEnable, after the entries are added; Update repositions these same
	/// buttons.
	/// </summary>
	Button[] buttons;
	RectTransform content;

	private Vector2 currentYPosition;

	/// <summary>
	/// Each item category adds exactly one entry; None and New add nothing before the layout runs.
	/// </summary>
	void OnEnable () {
		switch (UIWIKIView._wikiInfoPanelState) {
		case UIWIKIView.WikiInfoPanelState.None:
			break;
		case UIWIKIView.WikiInfoPanelState.New:
			break;
		case UIWIKIView.WikiInfoPanelState.Story:
			AddStoryButtons ();
			break;
		case UIWIKIView.WikiInfoPanelState.Enemies:
			AddEnemiesButtons ();
			break;
		case UIWIKIView.WikiInfoPanelState.Items:
			switch (UIWIKIView._wikiInfoItemPanelState) {
			case UIWIKIView.WikiInfoItemPanelState.None:
				break;
			case UIWIKIView.WikiInfoItemPanelState.Heavy_Weapons:
				AddItemsButtons ("heavy_weapons", 1);
				break;
			case UIWIKIView.WikiInfoItemPanelState.Submachine_Guns:
				AddItemsButtons ("submachine_guns", 1);
				break;
			case UIWIKIView.WikiInfoItemPanelState.Sniper_Rifles:
				AddItemsButtons ("sniper_rifles", 1);
				break;
			case UIWIKIView.WikiInfoItemPanelState.Assault_Rifles:
				AddItemsButtons ("assault_rifles", 1);
				break;
			case UIWIKIView.WikiInfoItemPanelState.Pistols:
				AddItemsButtons ("pistols", 1);
				break;
			case UIWIKIView.WikiInfoItemPanelState.Active_Items:
				AddItemsButtons ("active_items", 1);
				break;
			case UIWIKIView.WikiInfoItemPanelState.Modules:
				AddItemsButtons ("modules", 1);
				break;
			}
			break;
		case UIWIKIView.WikiInfoPanelState.Tutorial:
			AddTutorialButtons ();
			break;
		case UIWIKIView.WikiInfoPanelState.World:
			AddWorldButtons ();
			break;
		}

		buttons = GetComponentsInChildren<Button>();
		// The first child is the scroll content: every entry is parented to it, and its height is
		// what gets resized.
		content = transform.GetChild (0).GetComponent<RectTransform> ();


		// Buttons stack downward from the pivot, each placed 20 units below the previous one's
		// bottom. With a pivot y of 1 and two buttons 100 high, they sit at 1 and -119, y ends at
		// -239, and the height becomes -(-239 - 20) = 259.
		currentYPosition  = content.pivot;
		
		for (int i = 0; i < buttons.Length; i++) {
			RectTransform component = buttons[i].GetComponent<RectTransform>();
			
			component.localPosition  = currentYPosition;
			currentYPosition -= new Vector2(0, component.sizeDelta.y +20);
		}
		
		content.sizeDelta = new Vector2(content.sizeDelta.x, -(currentYPosition.y -20));
		
	}

	/// <summary>
	/// Because this runs every frame, an entry that changes height pushes the entries below it and
	/// resizes the content.
	/// </summary>
	void Update () {
		currentYPosition  = content.pivot;
		
		for (int i = 0; i < buttons.Length; i++) {
			RectTransform component = buttons[i].GetComponent<RectTransform>();
			
			component.localPosition  = currentYPosition;
			currentYPosition -= new Vector2(0, component.sizeDelta.y +20);
		}
		
		content.sizeDelta = new Vector2(content.sizeDelta.x, -(currentYPosition.y -20));
	}

	/// <summary>
	/// Builds 21 story entries, seven missions per chapter. For i = 8, chapter is 8 / 7 + 1 = 2 and
	/// mission is 9 % 7 = 2. For i = 6, chapter is 1 and, since 7 % 7 is 0, mission is 7, which
	/// gives the key ui.wiki.chapter1mission7.
	/// </summary>
	void AddStoryButtons() {
		for (int i = 0; i < 21; i++) {
			GameObject storyButton = (GameObject)Instantiate(Resources.Load ("Prefabs/UI/InfoStoryButton") as GameObject);
			storyButton.transform.SetParent (gameObject.transform.GetChild (0), false);
			Text chaptrText = storyButton.transform.GetChild (0).Find ("Chapter").GetComponent<Text>();
			chaptrText.text = chaptrText.text + " " + ((i + 1 - 1) / 7 + 1);
			Text missionText = storyButton.transform.GetChild (0).Find ("Mission").GetComponent<Text>();
			missionText.text = missionText.text + " " + (((i + 1) % 7 == 0) ? 7 : ((i + 1) % 7));
			Text desctiptionText = storyButton.transform.GetChild (0).Find ("Description").GetComponent<Text>();
			desctiptionText.text = LocalizationManager.instance.GetLocalizationText("ui.wiki.chapter" + ((i + 1 - 1) / 7 + 1) + "mission" + ((i + 1) % 7 == 0 ? 7 : ((i + 1) % 7)));
		}
	}

	/// <summary>
	/// The localized id serves as both the title and the sprite suffix; an id "X" loads
	/// Textures/UI/Avatars/enemy_avatars/Enemy_X.
	/// </summary>
	void AddEnemiesButtons() {
		for (int i = 0; i < 2; i++) {
			GameObject storyButton = (GameObject)Instantiate(Resources.Load ("Prefabs/UI/InfoEnemiesButton") as GameObject);
			storyButton.transform.SetParent (gameObject.transform.GetChild (0), false);
			string currId = LocalizationManager.instance.GetLocalizationText("ui.wiki.enemy.id" + (i + 1));
			Text chaptrText = storyButton.transform.GetChild (0).Find ("Text").GetComponent<Text>();
			chaptrText.text = currId;
			Text desctiptionText = storyButton.transform.GetChild (0).Find ("Description").GetComponent<Text>();
			desctiptionText.text = LocalizationManager.instance.GetLocalizationText("ui.wiki.enemy.description" + (i + 1));
			Log.Write(currId);
			Log.Write ("Textures/UI/Avatars/enemy_avatars/Enemi_" + currId);
			Sprite mySprite = Resources.Load<Sprite>("Textures/UI/Avatars/enemy_avatars/Enemy_" + currId);
			storyButton.transform.GetChild (0).Find ("Mask").Find ("Image").GetComponent<Image> ().sprite = mySprite;
		}
	}

	/// <summary>
	/// Adds ten entries that keep the prefab's own texts; AddTutorialButtons does the same with its
	/// own prefab.
	/// </summary>
	void AddWorldButtons() {
		for (int i = 0; i < 10; i++) {
			GameObject storyButton = (GameObject)Instantiate(Resources.Load ("Prefabs/UI/InfoWorldButton") as GameObject);
			storyButton.transform.SetParent (gameObject.transform.GetChild (0), false);
		}
	}
	void AddTutorialButtons() {
		for (int i = 0; i < 10; i++) {
			GameObject storyButton = (GameObject)Instantiate(Resources.Load ("Prefabs/UI/InfoTutorialButton") as GameObject);
			storyButton.transform.SetParent (gameObject.transform.GetChild (0), false);
		}
	}
	/// <summary>
	/// Uses the InfoWorldButton prefab. Type goes into the keys, so "pistols" with i = 0 reads
	/// ui.wiki.pistols.id1 and ui.wiki.pistols.description1.
	/// </summary>
	void AddItemsButtons(string type, int count) {
		for (int i = 0; i < count; i++) {
			GameObject storyButton = (GameObject)Instantiate(Resources.Load ("Prefabs/UI/InfoWorldButton") as GameObject);
			storyButton.transform.SetParent (gameObject.transform.GetChild (0), false);
			Log.Write ("ui.wiki." + type + ".id" + (i + 1));
			Log.Write ("ui.wiki." + type + ".Description" + (i + 1));
			storyButton.transform.GetChild (0).Find ("Title").GetComponent<Text> ().text = LocalizationManager.instance.GetLocalizationText ("ui.wiki." + type + ".id" + (i + 1));
			storyButton.transform.GetChild (0).Find ("Description").GetComponent<Text> ().text = LocalizationManager.instance.GetLocalizationText ("ui.wiki." + type + ".description" + (i + 1));
		}
	}

}

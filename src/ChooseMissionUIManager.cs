/*
 * Runs the mission selection screen. Chapter buttons remember a chapter number, label it and slide
 * in the missions panel; level buttons then combine that chapter with their own level number into
 * GlobalData.levelName and GlobalData.currentQuestId, slide the panel out and switch to the story
 * missions screen. On each enable the listeners are cleared and rebuilt, and the corporation image
 * is taken from CorporationUIManager's sprites for GlobalData.corporation. The arrays must hold at
 * least four chapter buttons and seven level buttons, since they are indexed directly.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// Class controls logic of the mission selection screen
public class ChooseMissionUIManager : MonoBehaviour
{

    public Button back;
    public Image userAvatar;
    public Image Corporation;
    public Button[] chaptersButtons;
    public Button[] levelsButtons;
    public Button CloseMissionsButton;
    public GameObject Missions;
    public Text ChooseChaptername;
    /// <summary>
    /// Last chapter chosen, from 1 to 4; only chapter buttons set it, it is kept across enables,
    /// and level buttons read it when clicked.
    /// </summary>
    int currChapter;



    List<Button> levelButtons = new List<Button>();


    private void OnEnable()
    {
        // OnEnable runs on every activation, so existing listeners are removed before new ones are
        // added.
        back.onClick.RemoveAllListeners();
        foreach (Button button in chaptersButtons)
        {
            button.onClick.RemoveAllListeners();
        }
        foreach (Button button in levelsButtons)
        {
            button.onClick.RemoveAllListeners();
        }
        CloseMissionsButton.onClick.RemoveAllListeners();


        back.onClick.AddListener(() =>
        {
            UIManager.instance.ChangeScr(gameObject, UIManager.instance.GameMenu, false);
        });

        // Chapter buttons 0 to 3 map to chapters 1 to 4 and only set the label and chapter before
        // opening the panel.
        chaptersButtons[0].onClick.AddListener(() =>
        {
            ChooseChaptername.text = "Chapter " + 1;
           currChapter = 1;
            ShowMissionsPanel();
        });

        chaptersButtons[1].onClick.AddListener(() =>
        {
            ChooseChaptername.text = "Chapter " + 2;
            currChapter = 2;
            ShowMissionsPanel();
        });

        chaptersButtons[2].onClick.AddListener(() =>
        {
            ChooseChaptername.text = "Chapter " + 3;
            currChapter = 3;
            ShowMissionsPanel();
        });

        chaptersButtons[3].onClick.AddListener(() =>
        {
            ChooseChaptername.text = "Chapter " + 4;
            currChapter = 4;
            ShowMissionsPanel();
        });

        levelsButtons[0].onClick.AddListener(() =>
        {
            // The level name joins chapter and level with no spaces: chapter 3, level 2 gives
            // Chapter3Level2.
            GlobalData.levelName = "Chapter" + currChapter + "Level" + 1;
            // The quest ID counts the seven levels of each chapter in turn: chapter 2 level 3 gives 10.
            GlobalData.currentQuestId = (currChapter - 1) * 7 + 1;
            HideMissionPanel();
            UIManager.instance.ChangeScr(gameObject, UIManager.instance.StoryMissions, false);

        });

        levelsButtons[1].onClick.AddListener(() =>
        {
            GlobalData.levelName = "Chapter" + currChapter + "Level" + 2;
            GlobalData.currentQuestId = (currChapter - 1) * 7 + 2;
            HideMissionPanel();
            UIManager.instance.ChangeScr(gameObject, UIManager.instance.StoryMissions, false);

        });

        levelsButtons[2].onClick.AddListener(() =>
        {
            GlobalData.levelName = "Chapter" + currChapter + "Level" + 3;
            GlobalData.currentQuestId = (currChapter - 1) * 7 + 3;
            HideMissionPanel();
            UIManager.instance.ChangeScr(gameObject, UIManager.instance.StoryMissions, false);

        });

        levelsButtons[3].onClick.AddListener(() =>
        {
            GlobalData.levelName = "Chapter" + currChapter + "Level" + 4;
            GlobalData.currentQuestId = (currChapter - 1) * 7 + 4;
            HideMissionPanel();
            UIManager.instance.ChangeScr(gameObject, UIManager.instance.StoryMissions, false);

        });

        levelsButtons[4].onClick.AddListener(() =>
        {
            GlobalData.levelName = "Chapter" + currChapter + "Level" + 5;
            GlobalData.currentQuestId = (currChapter - 1) * 7 + 5;
            HideMissionPanel();
            UIManager.instance.ChangeScr(gameObject, UIManager.instance.StoryMissions, false);

        });

        levelsButtons[5].onClick.AddListener(() =>
        {
            GlobalData.levelName = "Chapter" + currChapter + "Level" + 6;
            GlobalData.currentQuestId = (currChapter - 1) * 7 + 6;
            HideMissionPanel();
            UIManager.instance.ChangeScr(gameObject, UIManager.instance.StoryMissions, false);

        });

        levelsButtons[6].onClick.AddListener(() =>
        {
            GlobalData.levelName = "Chapter" + currChapter + "Level" + 7;
            GlobalData.currentQuestId = (currChapter - 1) * 7 + 7;
            HideMissionPanel();
            UIManager.instance.ChangeScr(gameObject, UIManager.instance.StoryMissions, false);

        });




        // Closing only slides the panel out; currChapter keeps its value for the next opening.
        CloseMissionsButton.onClick.AddListener(() =>
        {
            HideMissionPanel();

        });


        // Corp1 to Corp4 select sprites 0 to 3; any other value leaves the current sprite in
        // place.
        switch (GlobalData.corporation)
        {
            case CorporationState.Corp1:
                Corporation.sprite = UIManager.instance.Corporation.GetComponent<CorporationUIManager>().activeCorporation[0];
                break;
            case CorporationState.Corp2:
                Corporation.sprite = UIManager.instance.Corporation.GetComponent<CorporationUIManager>().activeCorporation[1];
                break;
            case CorporationState.Corp3:
                Corporation.sprite = UIManager.instance.Corporation.GetComponent<CorporationUIManager>().activeCorporation[2];
                break;
            case CorporationState.Corp4:
                Corporation.sprite = UIManager.instance.Corporation.GetComponent<CorporationUIManager>().activeCorporation[3];
                break;
        }

    }




    /// <summary>
    /// The panel is activated before the animation starts, because an inactive object would not be
    /// drawn. Its first child slides from x 1857 to x 280 at speed 5000, keeping its current y,
    /// with no completion callback.
    /// </summary>
    void ShowMissionsPanel()
    {
        Missions.SetActive(true);
		Missions.transform.GetChild(0).GetComponent<UIMoveAnimation>().from = new Vector3(1857, Missions.transform.GetChild(0).GetComponent<RectTransform>().localPosition.y, 0);
		Missions.transform.GetChild(0).GetComponent<UIMoveAnimation>().to = new Vector3(280, Missions.transform.GetChild(0).GetComponent<RectTransform>().localPosition.y, 0);
		Missions.transform.GetChild(0).GetComponent<UIMoveAnimation>().speed = 5000;
		Missions.transform.GetChild(0).GetComponent<UIMoveAnimation>().Play(null);
       

    }

    /// <summary>
    /// Reverses the slide from 280 back to 1857; the panel is deactivated only in the completion
    /// callback, so it stays visible until it has left the screen.
    /// </summary>
    void HideMissionPanel()
    {
        Missions.transform.GetChild(0).GetComponent<UIMoveAnimation>().from = new Vector3(280, Missions.transform.GetChild(0).GetComponent<RectTransform>().localPosition.y, 0);
        Missions.transform.GetChild(0).GetComponent<UIMoveAnimation>().to = new Vector3(1857, Missions.transform.GetChild(0).GetComponent<RectTransform>().localPosition.y, 0);
        Missions.transform.GetChild(0).GetComponent<UIMoveAnimation>().speed = 5000;
        Missions.transform.GetChild(0).GetComponent<UIMoveAnimation>().Play(() =>
		{
			Missions.SetActive(false);
			
		});



    }


}

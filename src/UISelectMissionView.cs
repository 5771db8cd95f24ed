using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

#if UNITY_EDITOR
using UnityEditor;
#endif

using UnityEngine.EventSystems;

public class UISelectMissionView : BaseView {

	public Text titleChapterText,iridiumText,moneyText,backText;

	public int ChaptersCount = 3;

	// BUTTONS

	public Button plus;
	public Button prevChapter,nextChapter;
	public Button[] missions;
	public Button back;

	//----

	public RectTransform content;   // переменная для сбора положения ЦЕНТРА курислики.
	public GameObject Scrollpanel;
	public GameObject scrollPanelPoints;

	public GameObject enchantElement;

	public Sprite selectchapterSprite;
	public Sprite unselectchapterSprite;
	public Color selectChapterColor;
	public Color unselectChaptercolor;

	Vector2 currXposition;  // Пересчет положения курислики. Старт: левый ввехрний угол
	List<RectTransform> chaptersContainers = new List<RectTransform> ();    // Управляем курислкиой, добавляя в список сгенерированные уровни
	RectTransform currentChapter;   // Текущая курислика.
	public int currentchapterNumber;
	int prevchapterNumber;
	public float distanceToList = 100f; // Тут можно менять расстояния для автоскролла
	UnityEngine.UI.ScrollRect scrollRect;
	public GameObject mover;    // Идея перелиста состоит в создании временного объекта к которму будет привязан контент со списком курислик, это удето облегчит перелист.
	bool scrolling, startedScrolling, waitingForScrollEnable;   // Булы используемые для контроля скрола
	float scrollStartPosition;
	private int selectedMission = 1;

	[Inject]
	public CharacterBuildModel charModel { set; get; }
	[Inject]
	public ScreenMapModel screenMapModel { private set; get; }

	public void UnlockAllMissions()
	{
	
		ChapterView.FREE_ALL_MISSION = !ChapterView.FREE_ALL_MISSION;

		OnBack ();

	}

	public void LoadView()
	{
		screenMapModel.screenMapStack.Push (EventGlobal.E_UISelectMissionShow);
		dispatcher.Dispatch (EventGlobal.E_HideBaseBGInBorderScreen);
		dispatcher.Dispatch (EventGlobal.E_ShowSelectMissionBGInBorderScreen);

		backText.text = texts.GetLocalizationText ("ui.back");
		iridiumText.text = charModel.iridium.ToString ();
		moneyText.text = SaveLoadDelete._user.money.ToString ();
		plus.onClick.RemoveAllListeners();

		prevChapter.onClick.RemoveAllListeners();
		nextChapter.onClick.RemoveAllListeners();
		back.onClick.RemoveAllListeners ();
		
		if(Scrollpanel!=null)
		{
			scrollRect = Scrollpanel.GetComponent<UnityEngine.UI.ScrollRect>();
		}

		plus.onClick.AddListener(() =>
			{

				SFXManager.PlaySFX ("UIpressNeutral"); 
				
				dispatcher.Dispatch(EventGlobal.E_UIShopScreenShow);
				dispatcher.Dispatch(EventGlobal.E_UISelectMissionHide);
				dispatcher.Dispatch(EventGlobal.E_UIBorderScreenShow);
				CoroutineExecutor.instance.Execute(open_ecoins_in_shop()); 
			});


		back.onClick.AddListener(()=>{

			OnBack();
		});


		int hpPercent = (int)((charModel.HP * 100f) / charModel.MaxHP);
		if (hpPercent < 90 && SaveLoadDelete.iNeedRecover)
		{
			dispatcher.Dispatch(EventGlobal.E_UIShowHealthRecoverPopup);
			SaveLoadDelete.iNeedRecover = false;
		}


		AddEventTrigger (Scrollpanel.gameObject,EventTriggerType.BeginDrag,()=>{
			if (Input.touchCount > 1 || startedScrolling)
				return;

			if (scrolling)
			{
				scrollRect.enabled = false;

				return;
			}

			startedScrolling = true;
			scrollStartPosition = content.anchoredPosition.x;
			StartCoroutine(WaitForStart());
		});
		
		AddEventTrigger (Scrollpanel.gameObject,EventTriggerType.EndDrag,()=>{

			if (scrolling || !startedScrolling)
			{
				scrollRect.enabled = false;

				return;
			}
			scrolling = true;
			StartCoroutine(UpdatePosition());
		});


		// LOAD CHAPTER TILES SCRIPT

		LoadChapters ();
		SetChapter (charModel.chapterToLoad);
    }

	IEnumerator WaitForStart ()
	{
		//wait until node stop scrolling
		yield return new WaitForEndOfFrame ();
		content.anchoredPosition = new Vector2 (scrollStartPosition, content.anchoredPosition.y);
	}

	public void OnBack()
	{

		SFXManager.PlaySFX ("UIpressNeutral");
		dispatcher.Dispatch(EventGlobal.E_UISelectMissionHide);
		dispatcher.Dispatch(EventGlobal.E_UIBorderScreenHide);
		screenMapModel.screenMapStack.Pop();
		dispatcher.Dispatch(screenMapModel.screenMapStack.Pop());



	}

	IEnumerator open_ecoins_in_shop()
	{ 
		yield return new WaitForEndOfFrame ();
		FindObjectOfType<UIShopView>().ecoins.onClick.Invoke();
	}

	public void RemoveView()
	{
	}

	/// <summary>
	/// Генрация уровней
	/// </summary>
	public void LoadChapters()
	{
		currXposition = content.pivot;  // Пересчет положения курислики. Старт сейчас в нач. верхн. левом углу

		var chapter1 = Resources.Load<GameObject>("Prefabs/UI/ChapterComponent");

		for(int i=0;i<ChaptersCount;i++)
		{
			GameObject go = (GameObject)Instantiate(chapter1);

			go.transform.SetParent(content.transform,false);
			go.transform.localPosition = currXposition+
				new Vector2(go.GetComponent<RectTransform>().sizeDelta.x/2,
					0);   // center position on display



			currXposition+=new Vector2(go.GetComponent<RectTransform>().sizeDelta.x,0);     // Как только Chapter добавляется в List, пересчитываем положения для следующего уровня

			chaptersContainers.Add(go.GetComponent<RectTransform>());   // Добавляем в разлкрываемый список уровень

			if (go.GetComponent<ChapterView> () != null) {

				go.GetComponent<ChapterView> ().Chapter = i + 1;
			}
			GameObject go1 = (GameObject)Instantiate(enchantElement);
			go1.transform.SetParent(scrollPanelPoints.transform,false);

			if (go1.GetComponent<Image> () != null) {
			
				go1.GetComponent<Image> ().preserveAspect = true;
				go1.GetComponent<Image> ().color = unselectChaptercolor;
				go1.GetComponent<Image> ().sprite = unselectchapterSprite;
			}
		}

		content.sizeDelta = new Vector2(currXposition.x,content.sizeDelta.y);    // устанавливаем необходиму длину списка.
		
	}

	/// <summary>
	/// Уровни должны загружаться с крайнего, поэтому отсчет от нуля отнимается 1.
	/// </summary>
	/// <param name="number">Number.</param>
	public void SetChapter(int number)
	{
		prevchapterNumber = number - 1;
		currentchapterNumber = number-1;
		currentChapter = chaptersContainers[number-1];

		mover.transform.position = currentChapter.transform.position;
		content.transform.parent = mover.transform;
		mover.transform.position = Scrollpanel.transform.position;

		content.transform.SetParent(Scrollpanel.transform,false);
		scrollRect.enabled = true;
	}

	// Update is called once per frame
	public void Update () {
		if (Input.touchCount > 1 && scrollRect.enabled)
		{
			if (startedScrolling)
			{
				scrollRect.enabled = false;
				scrolling = true;
				StartCoroutine(UpdatePosition());
			}
			else
			{
				scrollRect.enabled = false;
				
			}
		}

		if (waitingForScrollEnable && Input.touchCount == 0 && ! Input.GetKey(KeyCode.Mouse0))
		{
			waitingForScrollEnable = false;
			scrollRect.enabled = true;
		}

		currentChapter = null;
		UpdateChapterIndicator ();

		charModel.chapterToLoad = currentchapterNumber + 1;
		CharacterBuildModel.instance.chapterToLoad = charModel.chapterToLoad;
		titleChapterText.text = texts.GetLocalizationText ("ui.chapter")+" "+(currentchapterNumber + 1);

	}

	private void AddEventTrigger(GameObject go, EventTriggerType triggerType, UnityEngine.Events.UnityAction action)
	{
		go.AddComponent<EventTrigger> ();
		EventTrigger eTrigger = go.GetComponent<EventTrigger> ();
		EventTrigger.Entry entry = new EventTrigger.Entry();
		entry.eventID = triggerType;
		entry.callback.AddListener((data) => { action.Invoke(); });
		
		eTrigger.triggers.Add(entry);
	}
	



	/// <summary>
	/// Анимация перетаскивания курислики
	/// </summary>
	/// <returns>The position.</returns>
	IEnumerator UpdatePosition()
	{
		scrollRect.enabled = false;
		if (Mathf.Abs(content.anchoredPosition.x - scrollStartPosition) > distanceToList)
		{
			//new chapter
			if (content.anchoredPosition.x < scrollStartPosition)
			{
				if (currentchapterNumber == ChaptersCount - 1)
				{
					currentChapter = chaptersContainers[ChaptersCount - 1];
				}
				else
				{
					currentchapterNumber++;
					currentChapter = chaptersContainers[currentchapterNumber];
				}
			}
			else
			{
				//previous chapter
				if (currentchapterNumber == 0)
				{
					currentChapter = chaptersContainers[0];
				}
				else
				{
					currentchapterNumber--;
					currentChapter = chaptersContainers[currentchapterNumber];
				}
			}
		}
		else
		{
			currentChapter = chaptersContainers[currentchapterNumber];
		}

		float moveSpeed = 45f;
		scrolling = true;
		
		mover.transform.position = currentChapter.transform.position;
		content.transform.parent = mover.transform;
		scrollRect.movementType = UnityEngine.UI.ScrollRect.MovementType.Clamped;

		float distance = Vector2.Distance(Scrollpanel.transform.position, mover.transform.position);
		
		Vector2 currVelocity = Vector2.zero;
		float t = distance / moveSpeed;

		while (Vector2.Distance(Scrollpanel.transform.position, mover.transform.position) > 0.05f)
		{
			mover.transform.position = Vector2.SmoothDamp(mover.transform.position, Scrollpanel.transform.position, ref currVelocity, t);
			
			yield return new WaitForEndOfFrame();
		}

		content.transform.SetParent(Scrollpanel.transform,false);

		scrollRect.movementType = UnityEngine.UI.ScrollRect.MovementType.Elastic;
		scrolling = false;
		startedScrolling = false;

		if (Input.GetKey(KeyCode.Mouse0) || Input.touchCount > 0)
		{
			waitingForScrollEnable = true;
		}
		else
		{
			scrollRect.enabled = true;
		}
	}

	private void UpdateChapterIndicator() {
		for (int i = 0; i < chaptersContainers.Count; i++) {

			if (currentchapterNumber == i) {

				if (scrollPanelPoints.transform.GetChild (i) != null) {
					GameObject go1 = scrollPanelPoints.transform.GetChild (i).gameObject;

					Image selImg = go1.GetComponent<Image> ();

					if (selImg != null) {
					
						selImg.preserveAspect = true;
						selImg.color = selectChapterColor;
						selImg.sprite = selectchapterSprite;
					}
				}

			} else {
				if (scrollPanelPoints.transform.GetChild (i) != null) {	
					GameObject go1 = scrollPanelPoints.transform.GetChild (i).gameObject;

					Image selImg = go1.GetComponent<Image> ();

					if (selImg != null) {

						selImg.preserveAspect = true;
						selImg.color = unselectChaptercolor;
						selImg.sprite = unselectchapterSprite;
					}
				}
			}
		}
	}
}

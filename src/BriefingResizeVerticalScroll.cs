/*
 * Builds a mission briefing as a vertical list of dialog bubbles from XML and reveals them one at
 * a time. The briefing document comes from LoadView, which calls GetBriff with the chapter and
 * mission in the injected CharacterBuildModel, or it is assigned from outside. Start needs it
 * already set: it makes one bubble per briefing entry under the first child and starts the reveal
 * coroutine. Start and every Update stack all child buttons top-down with a 20-unit gap and size
 * the content to fit. isLoaded becomes true only when the reveal finishes.
 */
using UnityEngine;
using strange.extensions.injector;
using System.Collections.Generic;
using System.Collections;
using UnityEngine.UI;
using System.Xml;


    public class BriefingResizeVerticalScroll : BaseView
    {
        /// <summary>
        /// Collected once in Start, so buttons added later are not laid out.
        /// </summary>
        private Button[] buttons;
        private RectTransform content;

        /// <summary>
        /// Running layout cursor, reset to the content pivot at the start of each pass.
        /// </summary>
        private Vector2 currentYPosition;
        private bool isLoaded;
        /// <summary>
        /// Instantiated bubbles in XML order; AnimateElements reveals them in this order.
        /// </summary>
        private List<GameObject> dialogElements = new List<GameObject>();
		[HideInInspector]
		public XmlDocument xmlBriefing;

		[Inject]
		public CharacterBuildModel characterBuildModel {get; private set;}
        #region BaseView
        public void LoadView()
        {
			if (isLoaded)
                return;
            // Collapses the content height to zero; the next layout pass in Update sets it again.
            transform.GetChild(0).GetComponent<RectTransform>().sizeDelta = new Vector2(transform.GetChild(0).GetComponent<RectTransform>().sizeDelta.x, 0);
			if(xmlBriefing == null)
			xmlBriefing = GetBriff();
            if (dialogElements.Count > 0)
                StartCoroutine(AnimateElements());
        }

        public void RemoveView()
        {
        }

        #endregion

        protected override void Start()
        {



            base.Start();
			AddBrirfingElements();
            // Runs after AddBrirfingElements, so the bubbles just parented are picked up if they
            // carry Button components.
            buttons = GetComponentsInChildren<Button>();
            content = transform.GetChild(0).GetComponent<RectTransform>();

            currentYPosition = content.pivot;

            // Example with pivot y 1 and three buttons 100 high: they sit at y 1, -119 and -239,
            // the cursor ends at -359, and the content height becomes -(-359 - 20) = 379.
            for (int i = 0; i < buttons.Length; i++)
            {
                RectTransform rt = buttons[i].GetComponent<RectTransform>();
                rt.localPosition = currentYPosition;
                currentYPosition -= new Vector2(0, rt.sizeDelta.y + 20);
            }
            content.sizeDelta = new Vector2(content.sizeDelta.x, -(currentYPosition.y -20));
        }

        private void Update()
        {
            

            // Repeats the Start layout every frame, so any change in a button's height reflows the
            // buttons below it.
            currentYPosition = content.pivot;

            for (int i = 0; i < buttons.Length; i++)
            {
                RectTransform rt = buttons[i].GetComponent<RectTransform>();
                rt.localPosition = currentYPosition;
                currentYPosition -= new Vector2(0 , rt.sizeDelta.y + 20);
            }
            content.sizeDelta = new Vector2(content.sizeDelta.x, -(currentYPosition.y - 20));
        }

		private void AddBrirfingElements()
		{





			// Each child of the missionBref node is one line of dialog: its Name attribute picks
			// the prefab and avatar, and its inner text is a localization key.
			for(int i =0; i < xmlBriefing.SelectSingleNode("//missionBref").ChildNodes.Count; i++)
			{
				GameObject dialog;
				switch (xmlBriefing.SelectSingleNode("//missionBref").ChildNodes[i].SelectSingleNode("@Name").Value)
				{
				// The player's own line uses its own prefab and the avatar that CharacterAvatar
				// derives from the build model.
				case "me":
					dialog = Instantiate(Resources.Load("Prefabs/UI/MeBriefingButton") as GameObject);
					dialog.transform.Find("BackImage").Find("Mask").Find("Image").GetComponent<Image>().sprite = Resources.Load<Sprite>("Textures/UI/Avatars/characters_avatars/" + CharacterAvatar.Get(characterBuildModel));
					break;
				case "boss":
					dialog = Instantiate(Resources.Load("Prefabs/UI/BossBriefingButton") as GameObject);
					dialog.transform.Find("BackImage").Find("Mask").Find("Image").GetComponent<Image>().sprite = Resources.Load<Sprite>("Textures/UI/Avatars/briefing/ingame_icons_briefing_"+ xmlBriefing.SelectSingleNode("//missionBref").ChildNodes[i].SelectSingleNode("@Name").Value);


					break;
				// helper uses the boss-style prefab with a fixed avatar; boss, intercom and any
				// other name use the briefing icon named after the attribute value.
				case "helper":
						dialog = Instantiate(Resources.Load("Prefabs/UI/BossBriefingButton") as GameObject);
						dialog.transform.Find("BackImage").Find("Mask").Find("Image").GetComponent<Image>().sprite = Resources.Load<Sprite>("Textures/UI/Avatars/characters_avatars/avatar_agent_woman");


						break;
				case "intercom":
					dialog = Instantiate(Resources.Load("Prefabs/UI/BossBriefingButton") as GameObject);
					dialog.transform.Find("BackImage").Find("Mask").Find("Image").GetComponent<Image>().sprite = Resources.Load<Sprite>("Textures/UI/Avatars/briefing/ingame_icons_briefing_"+ xmlBriefing.SelectSingleNode("//missionBref").ChildNodes[i].SelectSingleNode("@Name").Value);

					break;
				default:
					dialog = Instantiate(Resources.Load("Prefabs/UI/BossBriefingButton") as GameObject);
					dialog.transform.Find("BackImage").Find("Mask").Find("Image").GetComponent<Image>().sprite = Resources.Load<Sprite>("Textures/UI/Avatars/briefing/ingame_icons_briefing_"+ xmlBriefing.SelectSingleNode("//missionBref").ChildNodes[i].SelectSingleNode("@Name").Value);
					break;
				}

            	// false keeps the prefab's local layout values instead of preserving its world
            	// position.
            	dialog.transform.SetParent(this.gameObject.transform.GetChild(0), false);
            	dialog.transform.FindChild("Text").GetComponent<Text>().text = LocalizationManager.instance.GetLocalizationText(xmlBriefing.SelectSingleNode("//missionBref").ChildNodes[i].InnerText);
	            dialogElements.Add(dialog);

			}
			this.StartCoroutine(AnimateElements());
		}

	    IEnumerator AnimateElements()
	    {
			// Hides every part of every bubble first, so none shows before its turn.
			foreach (var elem in dialogElements)
			{
				
				elem.GetComponent<Image>().enabled = false;
				elem.transform.Find("BackImage").Find("Mask").GetComponent<Image>().enabled = false;
				elem.transform.Find("BackImage").Find("Mask").Find("Image").GetComponent<Image>().enabled = false;
				elem.transform.Find("BackImage").GetComponent<Image>().enabled = false;
				elem.transform.Find("Text").GetComponent<Text>().enabled = false;
			}
	        foreach (var elem in dialogElements)
	        {
		        // Each bubble waits 1 s before its frame and avatar appear and another 0.5 s
		        // before its text, so five bubbles take 7.5 s in all. Both waits use scaled time.
		        yield return new WaitForSeconds(1f);
		        elem.GetComponent<Image>().enabled = true;
		        elem.transform.Find("BackImage").Find("Mask").GetComponent<Image>().enabled = true;
		        elem.transform.Find("BackImage").Find("Mask").Find("Image").GetComponent<Image>().enabled = true;
		        elem.transform.Find("BackImage").GetComponent<Image>().enabled = true;

		        yield return new WaitForSeconds(0.5f);
		        elem.transform.Find("Text").GetComponent<Text>().enabled = true;
	        	StartCoroutine(elem.GetComponent<ResizeBriffingElement>().UpdateSize());

		        // When the revealed bubble lies below the viewport (the content's parent), the
		        // content shifts up by the bubble's height to bring it into view.
		        if (elem.GetComponent<RectTransform>().position.y < content.parent.GetComponent<RectTransform>().position.y)
		            content.localPosition += new Vector3(0, elem.GetComponent<RectTransform>().sizeDelta.y, 0);
	        }

		    isLoaded = true;
	    }

		public XmlDocument GetBriff()
		{
			try
			{
				XmlDocument xmlBriefing = new XmlDocument ();
				// A null resolver keeps LoadXml from fetching external resources such as DTDs.
				xmlBriefing.XmlResolver = null;
				// Example: chapter 2, mission 3 loads XML/Briefings/Chapter2Level3/English.
				TextAsset textAsset = (TextAsset)Resources.Load ("XML/Briefings/Chapter"+ characterBuildModel.chapterToLoad +"Level"+ characterBuildModel.missionToLoad +"/English", typeof(TextAsset));
				xmlBriefing.LoadXml (textAsset.text);

				return xmlBriefing;
			}
			catch (System.Exception ex)
			{
				// Any failure, including a missing asset (textAsset null) or malformed XML, is
				// logged and yields null.
				Log.Error (ex.ToString ());
				return null;
			}
		}
    }

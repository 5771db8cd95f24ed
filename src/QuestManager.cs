/*
 * Loads the level's quest tree from an XML resource and keeps the quest panel and quest marks in
 * step with it. StartCor waits for localization, parses quests and subquests with their names and
 * target object names, and links each to its predecessor before starting RefreshQuests.
 * PassSubQuest and PassQuest record progress and trigger a rebuild. A rebuild destroys the panel's
 * rows, waits a frame, then recreates rows for quests whose predecessors are done and refills the
 * QuestMark targets. AniamateQuestPanel slides the panel out and back, and shares panelisStarted
 * between overlapping runs.
 */
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using strange.extensions.injector.impl;

public class QuestManager : MonoBehaviour {


    [Inject]
    public LocalizationManager texts { get; private set; }


    /// <summary>
    /// True while the panel is slid out; a second AniamateQuestPanel call during that time slides
    /// it back early.
    /// </summary>
    bool panelisStarted = false;

    public static QuestManager instance = null;
    public List<Quest> quests = new List<Quest>();
    /// <summary>
    /// Holds display names, not numbers, of rows already created in the current rebuild, so entries
    /// with the same name produce one row.
    /// </summary>
    List<string> AddedQuestID = new List<string>();
    XmlDocument xmlDoc = new XmlDocument();

    void Awake()
    {
        // Only the first instance is kept; any later one removes this component.
        if (instance == null) instance = this;
        else Destroy(this);
    }

    void Start () {
        StartCoroutine(StartCor());

    }

    IEnumerator StartCor()
    {
        // Names are localized during parsing, so parsing waits, checking once per frame, until the
        // LocalizationManager singleton exists.
        while (LocalizationManager.instance == null)
        {
            Log.Write("texts= =" + texts);
            yield return null;
        }

        quests = new List<Quest>();

        TextAsset xmlAsset = Resources.Load(LevelParams.instance.level_init_XML_path, typeof(TextAsset)) as TextAsset;
        // A null resolver stops the parser from fetching external DTDs or entities.
        xmlDoc.XmlResolver = null;
        xmlDoc.LoadXml(xmlAsset.text);
        XmlNodeList QuestList = xmlDoc.SelectNodes("/root/quests/quest");
        foreach (XmlNode quest in QuestList)
        {
            Quest tempQuest = new Quest();
            // Every quest needs an integer num attribute; if it is missing or not an integer, this
            // line throws and parsing stops.
            tempQuest.num = int.Parse(quest.Attributes.GetNamedItem("num").Value);
            if (quest.Attributes.GetNamedItem("after-quest")!=null)
            {
                tempQuest.previousQuestNum = int.Parse(quest.Attributes.GetNamedItem("after-quest").Value);
            }
            foreach (XmlNode questData in quest.ChildNodes)
            {
                if (questData.Name == "name")
                {
                    // The name element holds a localization key, which is turned into display text
                    // here.
                    tempQuest.name = LocalizationManager.instance.GetLocalizationText(questData.InnerText);
                }
                if (questData.Name == "subquest")
                {
                    SubQuest tempSubquest = new SubQuest();
                    tempSubquest.num = int.Parse(questData.Attributes.GetNamedItem("num").Value);
                    if (questData.Attributes.GetNamedItem("after-quest") != null)
                    {
                        tempSubquest.previousSubquestNum = int.Parse(questData.Attributes.GetNamedItem("after-quest").Value);
                    }
                    foreach (XmlNode subquestData in questData.ChildNodes)
                    {
                        if (subquestData.Name == "name")
                        {
                            tempSubquest.name = LocalizationManager.instance.GetLocalizationText(subquestData.InnerText);
                        }
                        if (subquestData.Name == "targets")
                        {
                            List<string> tempTargets = new List<string>();
                            foreach (XmlNode target in subquestData.ChildNodes)
                            {
                                // Each child of targets is the scene name of an object that
                                // UpdateQuestandSubquest looks up with GameObject.Find.
                                tempTargets.Add(target.InnerText);
                            }
                            tempSubquest.targets = tempTargets;
                        }
                    }
                    tempQuest.subquests.Add(tempSubquest);
                }
            }
            quests.Add(tempQuest);
        }
        // Links are resolved in a second pass, so a predecessor may appear later in the file. A
        // number of 0 means no predecessor, and an unknown number leaves the link null.
        foreach (Quest quest in quests)
        {
            if (quest.previousQuestNum!=0)
            {
                quest.previousQuest = GetQuest(quest.previousQuestNum);
            }
            foreach (SubQuest subQuest in quest.subquests)
            {
                if (subQuest.previousSubquestNum!=0)
                {
                    // Subquest predecessors are looked up only inside the same quest.
                    subQuest.previousSubquest = GetSubQuest(quest.num, subQuest.previousSubquestNum);
                }
            }
        }
        
        StartCoroutine(RefreshQuests());
        yield return null;
    }

    /// <summary>
    /// Linear search that returns the first quest with this number, or null; with duplicate
    /// numbers, the later ones are never found.
    /// </summary>
    Quest GetQuest(int num)
    {
        foreach (Quest q in quests)
        {
            if (q.num == num)
            {
                return q;
            }
        }
        return null;
    }

    SubQuest GetSubQuest(int questNum, int subQuestNum)
    {
        foreach (Quest q in quests)
        {
            if (q.num == questNum)
            {
                foreach (SubQuest s in q.subquests)
                {
                    if (s.num == subQuestNum)
                    {
                        return s;
                    }
                }
            }
        }
        return null;
    }

    void PassQuest(int id)
    {
        // An unknown number makes GetQuest return null, so this line throws.
        GetQuest(id).passed = true;
        StartCoroutine(RefreshQuests());
        // The flag ends true when any quest is still unpassed. The win call below runs only when
        // every quest is passed and LevelLogic carries a WinCondition_Quest.
        bool isAllQuestsPassed = false;
        foreach (Quest currentQuest in quests)
        {
            if (!currentQuest.passed)
            {
                isAllQuestsPassed = true;
            }
        }
        if (!isAllQuestsPassed && GameObject.Find("LevelLogic").GetComponent<WinCondition_Quest>() != null)
        {
            GameObject.Find("LevelLogic").GetComponent<WinCondition_Quest>().AllQuestPassed();
        }
    }

    public void PassSubQuest(int questId, int subQuestid)
    {
        // When this was the quest's last open subquest, PassQuest starts one refresh and another
        // starts below, so the panel is rebuilt twice.
        GetSubQuest(questId, subQuestid).passed = true;
        bool itsLastSubquest = true;
        foreach (SubQuest s in GetQuest(questId).subquests)
        {
            if (!s.passed)
            {
                itsLastSubquest = false;
            }
        }
        if (itsLastSubquest)
        {
            PassQuest(questId);
        }
        StartCoroutine(RefreshQuests());
    }

    public IEnumerator RefreshQuests()
    {
        // Destroy takes effect only after the current Update loop, so the wait lets the old rows
        // go before the rebuild uses childCount to place new ones.
        DeleteAllQuestandSubquest();
        yield return new WaitForEndOfFrame();
        UpdateQuestandSubquest();
    }

    void DeleteAllQuestandSubquest()
    {
        GameObject QuestsPanel = MenuView.instance.QuestPanel;
        // The count is read once; because Destroy is deferred, every index stays valid during the
        // loop.
        int QuestscCild = QuestsPanel.transform.GetChild(0).childCount;
        for (int i = 0; i < QuestscCild; i++)
        {
            Destroy(QuestsPanel.transform.GetChild(0).GetChild(i).gameObject);
        }
        AddedQuestID.Clear();
    }

    void UpdateQuestandSubquest()
    {
        GameObject tempObject = GameObject.Find("LevelLogic");
        QuestMark qm = null;
        if(tempObject != null)
            qm = tempObject.GetComponent<QuestMark>();

        GameObject QuestsPanel = MenuView.instance.QuestPanel;
        // The panel button is re-bound on every rebuild, so a click replays the slide animation.
        QuestsPanel.GetComponent<Button>().onClick.RemoveAllListeners();
        QuestsPanel.GetComponent<Button>().onClick.AddListener(() =>
        {
            StartCoroutine(AniamateQuestPanel());
        });

        // Marks and targets are cleared and then rebuilt from the subquests still open.
        qm.ClearQuestMarks();
        qm.targets.Clear();

        GameObject prefabQuestObject = Resources.Load("Prefabs/UI/QuestToggle") as GameObject;
        int questObjectsCount = 0; //Location for making quest objects list lower
        // Quests are fetched by number from 1 through quests.Count, so numbers are expected to run
        // from 1 with no gaps.
        for (int i = 1; i < quests.Count + 1; i++)
        {

            Quest q = GetQuest(i);
            // A quest with a predecessor is listed only after that predecessor passes, and only
            // while it is itself unpassed. A quest with no predecessor is always listed. For
            // example, if quest 2 follows quest 1, quest 2 appears once quest 1 passes.
            if (q.previousQuest != null && (!q.previousQuest.passed || q.passed))
            {
                continue;
            }
            #region Add quest object
            if (!AddedQuestID.Contains(q.name))
            {
                //add name
                AddedQuestID.Add(q.name);
                GameObject newQuestObject = Instantiate(Resources.Load("Prefabs/UI/QuestTask")) as GameObject;

                newQuestObject.transform.GetChild(0).gameObject.GetComponent<Text>().text = q.name;

                // Rows stack downward from the container's pivot, each placed one row height below
                // the previous count of children. localPosition survives SetParent because
                // worldPositionStays is false.
                Vector3 vert = new Vector2(QuestsPanel.transform.GetChild(0).GetComponent<RectTransform>().pivot.x, QuestsPanel.transform.GetChild(0).GetComponent<RectTransform>().pivot.y - (QuestsPanel.transform.GetChild(0).childCount * newQuestObject.GetComponent<RectTransform>().sizeDelta.y));
                newQuestObject.transform.localPosition = vert;
                newQuestObject.transform.SetParent(MenuView.instance.QuestPanel.transform.GetChild(0), false);
                
            }
            #endregion

            questObjectsCount++;
            GameObject newitem = UnityEngine.GameObject.Instantiate(prefabQuestObject);
            newitem.GetComponent<RectTransform>().localScale = Vector3.one;
            newitem.transform.FindChild("Label").GetComponent<Text>().text = q.name;
            if (q.subquests != null)
            {
                for (int j = 1; j < q.subquests.Count + 1; j++)
                {
                    // Subquests are likewise read by number from 1 to Count. A subquest is skipped
                    // while its predecessor is unpassed, or once it has passed itself.
                    if (GetSubQuest(q.num, j).previousSubquest != null && !GetSubQuest(q.num, j).previousSubquest.passed)
                    {
                        continue;
                    }
                    if (GetSubQuest(q.num, j) != null && GetSubQuest(q.num, j).passed)
                    {
                        continue;
                    }
                    if (!AddedQuestID.Contains(GetSubQuest(q.num, j).name)) //name
                    {
                        AddedQuestID.Add(GetSubQuest(q.num, j).name);
                        //add name
                        GameObject subNewQuestObject = Instantiate(Resources.Load("Prefabs/UI/QuestTask")) as GameObject;
                        subNewQuestObject.transform.GetChild(0).gameObject.GetComponent<Text>().text = GetSubQuest(q.num, j).name;

                        Vector3 vert = new Vector2(QuestsPanel.transform.GetChild(0).GetComponent<RectTransform>().pivot.x, QuestsPanel.transform.GetChild(0).GetComponent<RectTransform>().pivot.y - (QuestsPanel.transform.GetChild(0).childCount * subNewQuestObject.GetComponent<RectTransform>().sizeDelta.y));
                        subNewQuestObject.transform.localPosition = vert;
                        subNewQuestObject.transform.SetParent(QuestsPanel.transform.GetChild(0), false);
                    }
                    #region 
                    questObjectsCount++;
                    GameObject newitem2 = UnityEngine.GameObject.Instantiate(prefabQuestObject);
                    newitem2.GetComponent<RectTransform>().localScale = Vector3.one;
                    // questObjectsCount counts every quest and subquest visited so far, so y = -75
                    // - 150 × (count - 1). For example, the first subquest of the first quest has
                    // count 2, which gives y -225, shifted 100 to the right.
                    newitem2.GetComponent<RectTransform>().anchoredPosition = new Vector2(newitem2.GetComponent<RectTransform>().anchoredPosition.x + 100, -75 - 150 * (questObjectsCount - 1));
                    newitem2.transform.FindChild("Label").GetComponent<Text>().text = GetSubQuest(q.num, j).name;
                    #endregion
                    #region add targets
                    List<GameObject> tempTargets = new List<GameObject>();
                    if (!GetSubQuest(q.num, j).passed)
                    {
                        // If any target name is missing from the scene, SearchTargets starts and
                        // the whole rebuild stops here. NewQuestMarks and the panel animation then
                        // wait for the later refresh.
                        foreach (string target in GetSubQuest(q.num, j).targets)
                        {
                            GameObject obj = GameObject.Find(target);
                            if (obj != null)
                            {
                                tempTargets.Add(obj);

                            }
                            else
                            {
                                StartCoroutine(SearchTargets(GetSubQuest(q.num, j).targets));
                                return;
                            }
                        }
                        qm.targets.AddRange(tempTargets);
                    }
                    #endregion
                }
            }
        }
        qm.NewQuestMarks();
        StartCoroutine(AniamateQuestPanel());
    }

    /// <summary>
    /// Polls every 0.1 seconds until every name resolves with GameObject.Find, then runs a full
    /// refresh; if a name never appears, polling never ends.
    /// </summary>
    IEnumerator SearchTargets(List<string> targets)
    {
        bool no_nulls = false;
        while (!no_nulls)
        {
            no_nulls = true;
            foreach (string targetName in targets)
            {
                if (GameObject.Find(targetName) == null)
                {
                    no_nulls = false; break;
                }
            }
            yield return new WaitForSeconds(0.1f);
        }
        StartCoroutine(RefreshQuests());
    }

    public IEnumerator AniamateQuestPanel()
    {
        // Nothing moves once every quest is passed.
        bool passedAll = true;
        for (int i = 0; i < quests.Count; i++)
        {
            if (!quests[i].passed)
            {
                passedAll = false;
            }
        }
        if (passedAll)
        {
            yield return null;
        }
        else
        {
            if (!panelisStarted)
            {
                panelisStarted = true;

                UIMoveAnimationAnchored animpanel = MenuView.instance.QuestPanel.GetComponent<UIMoveAnimationAnchored>();

                if (animpanel == null)
                {
                    animpanel = MenuView.instance.QuestPanel.AddComponent<UIMoveAnimationAnchored>();
                }

                // Slides the panel from x 237 to -247 at y 372 and holds it for five seconds. It
                // then slides back unless another call has already cleared panelisStarted.
                animpanel.from = new Vector3(237, 372);
                animpanel.to = new Vector3(-247, 372);
                animpanel.speed = 1000;
                animpanel.Play();
                yield return new WaitForSeconds(5);

                if (panelisStarted)
                {
                    animpanel.from = new Vector3(-247, 372);
                    animpanel.to = new Vector3(237, 372);
                    animpanel.speed = 1000;
                    animpanel.Play();
                    panelisStarted = false;
                }
            }
            else
            {
                UIMoveAnimationAnchored animpanel = MenuView.instance.QuestPanel.GetComponent<UIMoveAnimationAnchored>();

                if (animpanel == null)
                {
                    animpanel = MenuView.instance.QuestPanel.AddComponent<UIMoveAnimationAnchored>();
                }
                // A call during the hold returns the panel from wherever it is and clears the
                // flag, so the first run skips its own return.
                animpanel.MoveFromCurrentPosition = true;
                animpanel.to = new Vector3(237, 372);
                animpanel.speed = 1000;
                animpanel.Play();
                panelisStarted = false;
            }
        }
    }
}

/*
 * A terminal the player can read. Awake places it on the map and starts cycling hologram icons.
 * OpenDialog checks that the player stands on the terminal's tile, fills the shared terminal panel
 * with localized texts from an XML briefing, and offers to disable or take over the listed
 * turrets. Closing the panel calls PlayerReadThisDialog, which raises an achievement and notifies
 * observers on the first read only, so listeners react once per terminal.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System;

public class Dialog : BaseView, IEventObservable
{
    #region terminal name

    [SerializeField]
    private string terminalName;
    public string TerminalName
    {
        get { return terminalName; }
    }

    [SerializeField]
    private string locationName;
    /// <summary>
    /// Awake replaces locationName with the active scene name, so this reads as scene / terminal.
    /// </summary>
    public string GlobalTerminalName
    {
        get { return locationName + " / " + terminalName; }
    }

    #endregion

    public bool PlayerReadThis;

    public List<string> Bots;

    [Header("Dialog")]
    public int Chapter_ID;
    public int Stage_ID;
    public int Dialog_ID;

    /// <summary>
    /// Map tile indices for this terminal; if the list is empty, Awake adds the tile under the
    /// object.
    /// </summary>
    public List<Vector2> indexPositionList = new List<Vector2>();

    public Sprite image;
    public GameObject DialogMenu;

    private Mesh info;
    private Mesh turret;
    private Mesh key;

    string DialogText;
    string AnswerText;

    [SerializeField]
    private GameObject prefTilePoint;

    /// <summary>
    /// Set once a turret button has been used; after that, reopening the dialog no longer binds
    /// those buttons.
    /// </summary>
    private bool botsDisabled;

    public Tile GetPrefTile()
    {
        if (prefTilePoint == null)
        {
            return null;
        }
        
        // Starts 4 units above PrefPoint and casts 8 units down, so it finds tiles from 4 units
        // above to 4 units below the point.
        Ray ray = new Ray(new Vector3(prefTilePoint.transform.position.x, prefTilePoint.transform.position.y + 4, prefTilePoint.transform.position.z), new Vector3(0, -8, 0));
        
        RaycastHit[] hits;
        // Only colliders on layer 10 are hit.
        int layerMask = (1 << 10);
        hits = Physics.SphereCastAll(ray, 0.2f, 8, layerMask);

        if (hits.Length > 0)
        {
            // Returns the first hit in the array that carries a Tile, or null when none does.
            foreach (var item in hits)
            {
                if (item.transform.GetComponent<Tile>() != null)
                {
                    return item.transform.GetComponent<Tile>();
                }
            }
        }

        return null;
    }

    public void OpenDialog()
    {
        if (prefTilePoint != null)
        {
            // With a PrefPoint, the current player must stand within 0.5 units of its tile
            // (squared distance 0.25) and have action points left; without one, the dialog opens
            // from anywhere.
            if(Vector3.SqrMagnitude(TurnManager.instance.GetCurrPlayer().transform.position - GetPrefTile().transform.position) > 0.25f || TurnManager.instance.GetCurrPlayer().actionPoints == 0)
            {
                Log.Write("Open dialog false. Vector3.Distance(TurnManager.instance.GetCurrPlayer().transform.position, this.transform.position) > 1.5f: TurnManager.instance.GetCurrPlayer().actionPoints == 0 :  " + (TurnManager.instance.GetCurrPlayer().actionPoints == 0));
                return;
            }
        }        


        // Makes ControlBlocker block input until the Answer button clears the flag.
        ControlBlocker.instance.dialogOpen = true;

        XmlDocument xmlDoc = new XmlDocument(); // xmlDoc is the new xml document.
        // The briefing is read from Resources at XML/Briefings/<scene>/English; if it is missing,
        // the document stays empty and every lookup below falls back.
        TextAsset xmlFile = Resources.Load("XML/Briefings/" + Application.loadedLevelName + "/" + "English", typeof(TextAsset)) as TextAsset;
        if (xmlFile != null)
        {
            xmlDoc.LoadXml(xmlFile.text);
        }


        DialogMenu.SetActive(true);

        DialogTerminalView dialogTerminalView = DialogMenu.GetComponent<DialogTerminalView>();
        dialogTerminalView.DisableTurretsButton.transform.GetChild(0).GetComponent<Text>().text = texts.GetLocalizationText("ui.dialog.disableTheTurrets");
        dialogTerminalView.TakeOverTurretsButton.transform.GetChild(0).GetComponent<Text>().text = texts.GetLocalizationText("ui.dialog.takeControlOverTurrets");

        try
        {
            // For Dialog_ID 3 the query is //dialog[@id=3]/dialogName, and its text is used as a
            // localization key; a missing node gives null, and reading InnerText then throws into
            // the fallback.
            dialogTerminalView.dialogNameText.text = texts.GetLocalizationText(xmlDoc.SelectSingleNode("//dialog[@id=" + Dialog_ID + "]/dialogName").InnerText);
        }
        catch
        {
            dialogTerminalView.dialogNameText.text = "No Dialog Name";
        }
        try
        {
            dialogTerminalView.descriptionText.text = texts.GetLocalizationText(xmlDoc.SelectSingleNode("//dialog[@id=" + Dialog_ID + "]/dialogText").InnerText);
        }
        catch
        {
            dialogTerminalView.descriptionText.text = "No Dialog Text";
        }
        try
        {
            dialogTerminalView.answerText.text = texts.GetLocalizationText(xmlDoc.SelectSingleNode("//dialog[@id=" + Dialog_ID + "]/answerText").InnerText);
        }
        catch
        {
            dialogTerminalView.answerText.text = "No Answer Text";
        }

        AnalyticManager.ReportEvent("open_dialog", GlobalTerminalName);

        // DialogMenu is a panel shared by every terminal, so listeners left by the previous dialog
        // are removed before this one binds its own.
        dialogTerminalView.Answer.onClick.RemoveAllListeners();
        dialogTerminalView.Answer.onClick.AddListener(() => 
        {
            ControlBlocker.instance.dialogOpen = false;
            SFXManager.PlaySFX("UIpressNeutral");
            DialogMenu.SetActive(false);

            // Every way of closing passes through here, so a terminal counts as read even if the
            // turret buttons are never used.
            PlayerReadThisDialog();
        });

        #region Defend bots exists
        bool haveActiveTurret = false;
        // Only bots that exist and carry an AIPlayer_Enemy_turret count; a list that names only
        // cameras or objects no longer in the scene is cleared, which hides the turret options for
        // good.
        foreach (var item in this.Bots)
        {
            if (GameObject.Find(item) != null && GameObject.Find(item).GetComponent <AIPlayer_Enemy_turret>() != null)
            {
                haveActiveTurret = true;
            }
        }

        if (haveActiveTurret == false)
        {
            Bots.Clear();
        }
        #endregion

        if (Bots.Count == 0)
        {
            dialogTerminalView.DisableTurretsButton.gameObject.SetActive(false);
            dialogTerminalView.TakeOverTurretsButton.gameObject.SetActive(false);
            dialogTerminalView.turretText.gameObject.SetActive(false);
            dialogTerminalView.descriptionText.gameObject.SetActive(true);
        }
        else
        {
            // When turrets are present, the buttons take the place of the description text.
            dialogTerminalView.DisableTurretsButton.gameObject.SetActive(true);
            dialogTerminalView.TakeOverTurretsButton.gameObject.SetActive(true);
            dialogTerminalView.descriptionText.gameObject.SetActive(false);
            dialogTerminalView.turretText.gameObject.SetActive(false);

        }

        if (botsDisabled == false)
        {
            dialogTerminalView.DisableTurretsButton.onClick.RemoveAllListeners();
            dialogTerminalView.DisableTurretsButton.onClick.AddListener(() =>
            {
                SFXManager.PlaySFX("UIpressConfirming");

                foreach (var item in Bots)
                {
                    // GameObject.Find returns null for a destroyed bot, and catching the
                    // NullReferenceException skips that name.
                    try
                    {
                        AIPlayer_Enemy_turret turret = GameObject.Find(item).GetComponent<AIPlayer_Enemy_turret>();
                        if (turret != null)
                        {
                            turret.Disable();
                            if (turret.thisPlayer.HP_Canvas != null)
                            {
                                turret.thisPlayer.HP_Canvas.SetActive(false);
                            }
                            continue;
                        }

                        InGameDefendCamera inGameDefendCamera = GameObject.Find(item).GetComponent<InGameDefendCamera>();
                        if (inGameDefendCamera != null)
                        {
                            inGameDefendCamera.Disable();
                            continue;
                        }
                    }
                    catch (NullReferenceException)
                    {}

                }

                // Clearing Bots and setting botsDisabled make this a one-time action; invoking
                // Answer then closes the panel and marks the dialog read.
                botsDisabled = true;
                dialogTerminalView.DisableTurretsButton.gameObject.SetActive(false);
                dialogTerminalView.TakeOverTurretsButton.gameObject.SetActive(false);

                Bots.Clear();
                dialogTerminalView.Answer.onClick.Invoke();
            });


            dialogTerminalView.TakeOverTurretsButton.onClick.RemoveAllListeners();
            dialogTerminalView.TakeOverTurretsButton.onClick.AddListener(() =>
            {
                SFXManager.PlaySFX("UIpressConfirming");

                foreach (var item in Bots)
                {
                    try
                    {
                        AIPlayer_Enemy_turret turret = GameObject.Find(item).GetComponent<AIPlayer_Enemy_turret>();
                        if (turret != null)
                        {
                            // A taken-over turret is flagged as under control, gets a
                            // TurretControlDebuff and is switched back on with its current target
                            // and target list cleared.
                            turret.thisPlayer.isUnderControl = true;
                            turret.thisPlayer.debuffs.Add(new TurretControlDebuff());
                            turret.Enable();
                            turret.target = null;
                            turret.targets.Clear();
                            continue;
                        }

                        InGameDefendCamera inGameDefendCamera = GameObject.Find(item).GetComponent<InGameDefendCamera>();
                        // Cameras can't be taken over and are only disabled.
                        if (inGameDefendCamera != null)
                        {
                            inGameDefendCamera.Disable();
                            continue;
                        }
                    }
                    catch (NullReferenceException)
                    {
                    }
                }

                botsDisabled = true;
                dialogTerminalView.DisableTurretsButton.gameObject.SetActive(false);
                dialogTerminalView.TakeOverTurretsButton.gameObject.SetActive(false);

                Bots.Clear();
                dialogTerminalView.Answer.onClick.Invoke();
            });
        }
        else
        {
            // After the turrets have been handled, only this button is hidden here; since Bots is
            // empty, the Bots.Count check above has already hidden both.
            dialogTerminalView.DisableTurretsButton.gameObject.SetActive(false);
        }
    }

    public void PlayerReadThisDialog()
    {
        // The achievement counter and the observers fire only on the first read; later reads just
        // keep the flag set.
        if (PlayerReadThis == false)
        {
            dispatcher.Dispatch(EventGlobal.E_Achivement, new UpdateAchiveData(UpdateAchivementType.IncrementCounter, Achive.researcher, 1));
            NotifyObservers();
        }
        PlayerReadThis = true;
    }

    #region IEventObservable implementation


    public void AddObserver(IEventListener listener)
    {
        // Adding the same listener twice has no effect, so it is notified once per event.
        if (!listeners.Contains(listener))
        {
            listeners.Add(listener);
        }
    }

    public void RemoveObserver(IEventListener listener)
    {
        if (listeners.Contains(listener))
        {
            listeners.Remove(listener);
        }
    }

    public void NotifyObservers()
    {
        Log.Write("Dialog notify observers!!!");
        foreach (var item in listeners)
        {
            item.OnEvent();
        }
    }

    /// <summary>
    /// Receive OnEvent in the order they were added whenever NotifyObservers runs.
    /// </summary>
    List<IEventListener> listeners = new List<IEventListener>();
    #endregion

    // Use this for initialization
    void Awake()
    {

        locationName = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;

        // PrefPoint is optional; without it, OpenDialog skips the distance check.
        var point = transform.FindChild("PrefPoint");
        if (point != null)
        {
            prefTilePoint = transform.FindChild("PrefPoint").gameObject;
        }
        else
        {
            prefTilePoint = null;
        }

        // Dialogs on a Player keep their own layer and tag; other objects move to layer 11 with
        // the tag Dialog.
        if(GetComponent<Player>() == null)
        {
            gameObject.layer = 11;
            tag = "Dialog";
        }

        if (indexPositionList.Count == 0)
        {
            indexPositionList.Add(MapManager.instance.Vector3ToTile(transform.position).indexList);
        }

        if (DialogMenu == null)
        {
            DialogMenu = GameObject.Find("MainCanvas").transform.FindChild("TerminalDialog").gameObject;
        }

        ParticleSystem infoPS;
        // FindChild returns null when hologram_mesh is absent, and the chained call then throws;
        // the catch treats this as no icon effect.
        try
        {
            infoPS = transform.FindChild("hologram_mesh").FindChild("InfoPS").GetComponent<ParticleSystem>();
        }
        catch (NullReferenceException)
        {
            infoPS = null;
        }

        if (infoPS != null)
        {
            info = (Resources.Load("Prefabs/i_icon") as GameObject).GetComponent<MeshFilter>().sharedMesh;
            turret = (Resources.Load("Prefabs/turret_icon") as GameObject).GetComponent<MeshFilter>().sharedMesh;
            key = (Resources.Load("Prefabs/key_icon") as GameObject).GetComponent<MeshFilter>().sharedMesh;

            bool isInfo = false;
            bool isTurret = false;
            bool isKey = false;

            // Since this component is itself a Dialog, the lookup always finds one and isInfo is
            // always true; isTurret and isKey reflect Bots and any DialogOpenDoor as they are at
            // Awake.
            if (GetComponent<Dialog>() != null)
            {
                isInfo = true;
            }

            if (GetComponent<Dialog>() != null && GetComponent<Dialog>().Bots.Count > 0)
            {
                isTurret = true;
            }

            if (GetComponent<Dialog>() != null && GetComponent<Dialog>().GetComponent<DialogOpenDoor>() != null)
            {
                isKey = true;
            }

            StartCoroutine(infoPsAnim(isInfo, isTurret, isKey));
        }
    }

    private IEnumerator infoPsAnim(bool isInfo, bool isTurret, bool isKey)
    {
        // Without this exit, the loop below would never yield when all flags are false and would
        // hang the frame.
        if (isInfo == false && isTurret == false && isKey == false)
        {
            yield break;
        }

        
        transform.FindChild("hologram_mesh").FindChild("InfoPS").gameObject.SetActive(true);
        transform.FindChild("hologram_mesh").FindChild("Particle System1").gameObject.SetActive(true);
        transform.FindChild("hologram_mesh").FindChild("Particle System2").gameObject.SetActive(true);

        ParticleSystem infoPS = transform.FindChild("hologram_mesh").FindChild("InfoPS").GetComponent<ParticleSystem>();

        // Emits one icon every 4 seconds in the order info, turret, key; with info and key set,
        // the cycle is info, wait 4 s, key, wait 4 s, repeating until the coroutine stops.
        while (true)
        {
            if (isInfo == true)
            {
                infoPS.GetComponent<ParticleSystemRenderer>().mesh = info;
                infoPS.Emit(1);
                yield return new WaitForSeconds(4);
            }

            if (isTurret == true)
            {
                infoPS.GetComponent<ParticleSystemRenderer>().mesh = turret;
                infoPS.Emit(1);
                yield return new WaitForSeconds(4);
            }

            if (isKey == true)
            {
                infoPS.GetComponent<ParticleSystemRenderer>().mesh = key;
                infoPS.Emit(1);
                yield return new WaitForSeconds(4);
            }
        }
    }
}

/*
 * Builds the end-of-battle victory window and applies its rewards. LoadView, called by the
 * mediator on registration, wires the Ok button and then takes one of three paths: a networked PvP
 * win, the Daily_1 or Daily_2 scenes, or a regular or tutorial mission. Each path works out rating
 * points and an iridium reward, either through CalculateIrridiumAmount or with its own formula. It
 * updates the shared CharacterBuildModel.instance and starts the animWindow coroutine, which
 * reveals the counters and the progress bar over about seven seconds. The _itsPvp flag set in
 * LoadView is read later by animWindow and by the Ok handler, so LoadView must run before either.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using strange.extensions.context.api;
using strange.extensions.mediation.api;
using strange.extensions.mediation.impl;
using UnityEngine.UI;
using Object = UnityEngine.Object;


public class UIVictoryView : BaseView
{
    public Image victory, levelUp;
    public Text iridium;
    public GameObject irridiumIcon;
    public Text scoreText, scoreCount;
    public Button Ok;
    public GameObject progress;
    public Sprite emptyProggresStik, fullProggresStik;

    /// <summary>
    /// Set only in the PvP path of LoadView. animWindow reads it in its first synchronous step, so
    /// it must be true before StartCoroutine(animWindow) is called. The Ok handler also reads it to
    /// pick the next screen.
    /// </summary>
    private bool _itsPvp;

    /// <summary>
    /// These four PlayerPrefs keys are written only by the tutorial path, which stores its result
    /// there instead of adding it to the character model.
    /// </summary>
    private string _ratingKey = "level1Ratings";
    private string _idealRatingKey = "level1IdealPoints";
    private string _needInstallKey = "needInstallLevel1";
    private string _irridiumKey = "level1Iridium";

    [Inject]
    public CharacterBuildModel charModel { get; set; }
    [Inject]
    public I_ItemManager item_manager { get; set; }

    [Inject]
    public ScreenMapModel screenMapModel { get; private set; }
    [Inject]
    public RatingModel ratingModel { get; private set; }

    public void LoadView()
    {
        // WaitForSeconds in animWindow runs on scaled time, so the reveal sequence would stall if
        // the battle left timeScale at zero.
        Time.timeScale = 1f;

        // Clearing first keeps repeated LoadView calls from stacking several handlers on the same
        // button.
        Ok.onClick.RemoveAllListeners();
        Ok.onClick.AddListener(() =>
                               {
                                   SFXManager.PlaySFX("UIpressConfirming");

                                   SaveLoadDelete.iNeedRecover = true;

                                   // A tutorial win leaves through a full game restart and returns
                                   // early, so E_UIVictoryHide at the end of this handler is not
                                   // dispatched on that path.
                                   if (CharacterBuildModel.instance.isTutorial )
                                   {
                                       CharacterBuildModel.instance.isTutorial = false;
                                       StopAllCoroutines();
                                       intro.RestartGame();
                                       return;
                                   }
                                   else
                                   {
                            // !!ANALYTIC!!
                                       if (CharacterBuildModel.instance != null && TurnManager.instance.GetMainPlayer() != null)
                                       {
                                           // Mission time is measured in unscaled seconds since
                                           // the player's StartMissionTime. The room progression
                                           // event is reported only when the player is tied to a
                                           // room.
                                           Player pl = TurnManager.instance.GetMainPlayer().GetComponent<Player>();

                                           if (pl != null)
                                           {
                                               Dictionary<string, string> eventInfo = new Dictionary<string, string>();
                                               eventInfo.Add("Location ", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
                                               eventInfo.Add("TimeSpent", (Time.unscaledTime - pl.StartMissionTime).ToString());
                                               AnalyticManager.ReportEvent("victory_mission", eventInfo);
                                              
                                               if (pl.room != null)
                                               {
                                                   Dictionary<string, string> eventFinish = new Dictionary<string, string>();
                                                   eventFinish.Add("LocationName", pl.room.GetGlobalRoomName);
                                                   eventFinish.Add("SuccessfulCompletion", "True");
                                                   eventFinish.Add("TimeSpent", (Time.unscaledTime - pl.room.timeStartProgressionEvent).ToString());
                                                   AnalyticManager.ReportEvent("EndProgressionEvent", eventFinish);
                                               }
                                           }
                                       }
                                       // PvP always returns to the city screen: the stack is
                                       // emptied, and the city event is pushed and popped straight
                                       // back out as the dispatch argument. Other wins discard the
                                       // top entry and load the screen beneath it.
                                       if (_itsPvp)
                                       {
                                           screenMapModel.screenMapStack.Clear();
                                           screenMapModel.screenMapStack.Push(EventGlobal.E_UICityScreenShow);
                                           dispatcher.Dispatch(EventGlobal.E_LoadUISceneFromGame, screenMapModel.screenMapStack.Pop());
                                       }
                                       else
                                       {
                                           screenMapModel.screenMapStack.Pop();
                                           dispatcher.Dispatch(EventGlobal.E_LoadUISceneFromGame, screenMapModel.screenMapStack.Pop());
                                       }
                                   }
                                   dispatcher.Dispatch(EventGlobal.E_UIVictoryHide);
                               });



        // UpdateField runs on the shared instance with the injected model before any reward below
        // changes the instance. Each saving path ends with charModel.UpdateField(instance), which
        // goes the other way.
        CharacterBuildModel.instance.UpdateField(charModel);


        // A live network session marks the win as PvP. This path does not use
        // CalculateIrridiumAmount and hides the score counter and progress bar.
        if (networkCache != null && networkCache.isNetworking)
        {
            #region PVPsettings
            _itsPvp = true;

            dispatcher.Dispatch(EventGlobal.E_WWWPlayerVictory);
            dispatcher.Dispatch(EventGlobal.E_LoadWWWGameEnd);

            scoreCount.gameObject.SetActive(false);
            progress.gameObject.SetActive(false);

            int gainedIridium = 0;
            float koef = 1;
            float ratingByLevel = 1000;

            // The base rating grows by 9.5% for every character level above 1: level 1 stays at
            // 1000, and level 3 gives 1000 × 1.095² ≈ 1199.
            for (int lvl = CharacterBuildModel.instance.lvl, i = 1; i < lvl; ++i)
            {
                ratingByLevel *= 1.095f;
            }
            
            // The reward is 30% of that rating: level 1 gives (int)(1000 × 0.75 × 2 / 5) = 300,
            // and level 3 gives (int)359.7 = 359. koef is still 1 here, so gainedIridium equals
            // this value.
            int maxIrridiumOnLevel = (int)(ratingByLevel * 0.75f * 2f / 5f); //второй коэф это кол-во наград за уровень
            gainedIridium = (int)(maxIrridiumOnLevel * koef);


            // The animation is started with gainedIridium as computed before the booster check
            // below.
            StartCoroutine(animWindow(0, 0, gainedIridium));
          
            // A one-shot booster flag: it is reset and saved at once, and it raises koef by the
            // booster percent, with 20 passed to GetI as the default. With 20, koef becomes 1.2
            // and a 300 reward grants 360.
            if (PlayerPrefs.GetInt("boosterIrridium", 0) == 1)
            {
                Log.Write("BUSTER IRRIDIUM SETED!", "color=red", "size=20");

                PlayerPrefs.SetInt("boosterIrridium", 0);
                PlayerPrefs.Save();
                koef += 1 * ((float)BalanceManager.Instance.GetI("Booster.buster_rating.rating_bonus_percent", 20) / 100f);
            }


            CharacterBuildModel.instance.iridium += (int)(gainedIridium * koef);
            //analitic
            Dictionary<string, string> idMoney = new Dictionary<string, string>();
            // Amount carries the whole iridium balance after the addition, not only the amount
            // gained.
            idMoney.Add("Amount", CharacterBuildModel.instance.iridium.ToString());
            idMoney.Add("purchaseCurrency", "Irridiy");
            idMoney.Add("AccrualType", "Earned");
            AnalyticManager.ReportEvent("currencyAccrual", idMoney);

            //сохрняем НР
            CharacterBuildModel.instance.HP = SaveLoadDelete._user.characters[SaveLoadDelete._user.lastPlayedCharacterId].HP;

            ClearActiveBoosters();

            CharacterBuildModel.instance.IncBattleRating();

            LoadLastHP();

            // The saved character record is refreshed before E_SaveProgress is dispatched and
            // again after LastSavedDate is set.
            SaveLoadDelete._user.characters[SaveLoadDelete._user.lastPlayedCharacterId].UpdateField(CharacterBuildModel.instance);
            Log.Write("SAVING PROGRESS!");
            dispatcher.Dispatch(EventGlobal.E_SaveProgress);
            SaveLoadDelete.LastSavedDate = DateTime.UtcNow;
            SaveLoadDelete._user.characters[SaveLoadDelete._user.lastPlayedCharacterId].UpdateField(CharacterBuildModel.instance);
            charModel.UpdateField(CharacterBuildModel.instance);
            #endregion PVPsettings
        }
        else
        {
            int ratingPoints = 0;
            int idealRatingPoints = 0;
            int irridium_val = 0;
            bool saveProgress = true;
            // Daily_1 takes its rating from the EnemyGenerator. If none is in the scene, rating,
            // ideal and iridium all stay 0, and animRatingAvardCounter then skips the bar because
            // both values are zero.
            if (Application.loadedLevelName == "Daily_1")
            {
                EnemyGenerator enemyGenerator = FindObjectOfType<EnemyGenerator>();
                if (enemyGenerator != null)
                {
                    ratingPoints = enemyGenerator.GetTotalRaiting();

                    idealRatingPoints = 5000; //так как с генератора высчитывается  выживание, здесь отображаем только полученный рейтинг

                    // The 5000 passed here does not change the Daily_1 reward;
                    // CalculateIrridiumAmount uses only the passed wave count for this scene.
                    irridium_val = CalculateIrridiumAmount(idealRatingPoints, ratingPoints);

                    CharacterBuildModel.instance.iridium += irridium_val;
                    //analitic
                    Dictionary<string, string> idMoney = new Dictionary<string, string>();
                    idMoney.Add("Amount", CharacterBuildModel.instance.iridium.ToString());
                    idMoney.Add("purchaseCurrency", "Irridiy");
                    idMoney.Add("AccrualType", "Earned");
                    AnalyticManager.ReportEvent("currencyAccrual", idMoney);
                }
                LoadLastHP();
            }
            else if (Application.loadedLevelName == "Daily_2")
            {
                LoadLastHP();

                // The mission id packs chapter and mission with seven missions per chapter:
                // chapter 2, mission 3 gives (2 − 1) × 7 + 3 = 10.
                int idMission = (CharacterBuildModel.instance.chapterToLoad - 1) * 7 + CharacterBuildModel.instance.missionToLoad;
                ratingPoints = ratingModel.CalculateLeaderPointOnLevel(idMission);
                idealRatingPoints = ratingModel.CalculateIdealLeaderPointOnLevel(idMission);

                // Rating and ideal rating are recorded per mission id, and then the sum of all
                // ratings is posted to the leaderboard.
                ratingModel.AddRating(idMission, ratingPoints);
                ratingModel.AddIdealRating(idMission, idealRatingPoints);

                AchievmentandLeaderbordManager.SetLeaderbordScore(ratingModel.SummRatings(), AchievmentandLeaderbordManager.leaderboardId1);

                irridium_val = CalculateIrridiumAmount(idealRatingPoints, ratingPoints);
                CharacterBuildModel.instance.iridium += irridium_val;
                //analitic
                Dictionary<string, string> idMoney = new Dictionary<string, string>();
                idMoney.Add("Amount", CharacterBuildModel.instance.iridium.ToString());
                idMoney.Add("purchaseCurrency", "Irridiy");
                idMoney.Add("AccrualType", "Earned");
                AnalyticManager.ReportEvent("currencyAccrual", idMoney);
            }
            else
            {
                #region level_Win
                // A tutorial win writes its rating, ideal rating and iridium to PlayerPrefs with
                // the need-install flag set and adds nothing to the model. It also turns
                // saveProgress off, so E_SaveProgress is not dispatched.
                if (CharacterBuildModel.instance.isTutorial)
                {
                    int idMission_ = (CharacterBuildModel.instance.chapterToLoad - 1) * 7 + CharacterBuildModel.instance.missionToLoad;
                    ratingPoints = ratingModel.CalculateLeaderPointOnLevel(idMission_);
                    idealRatingPoints = ratingModel.CalculateIdealLeaderPointOnLevel(idMission_);

                    Debug.Log("To show:" + idealRatingPoints + " and rating: " + ratingPoints);

                    PlayerPrefs.SetInt(_ratingKey, ratingPoints);
                    PlayerPrefs.SetInt(_idealRatingKey, idealRatingPoints);
                    PlayerPrefs.SetInt(_needInstallKey, 1);

                    irridium_val = CalculateIrridiumAmount(idealRatingPoints, ratingPoints);
                    PlayerPrefs.SetInt(_irridiumKey, irridium_val);

                    PlayerPrefs.SetInt("TutorialPlayGame", 1);
                    //analitic
                    AnalyticManager.ReportEvent("tutorial_finish");


                    PlayerPrefs.Save();
                    saveProgress = false;

                }
                else //обычный лвл
                {
                    int idMission = (CharacterBuildModel.instance.chapterToLoad - 1) * 7 + CharacterBuildModel.instance.missionToLoad;
                    ratingPoints = ratingModel.CalculateLeaderPointOnLevel(idMission);
                    idealRatingPoints = ratingModel.CalculateIdealLeaderPointOnLevel(idMission);

                    ratingModel.AddRating(idMission, ratingPoints);
                    ratingModel.AddIdealRating(idMission, idealRatingPoints);

                    AchievmentandLeaderbordManager.SetLeaderbordScore(ratingModel.SummRatings(), AchievmentandLeaderbordManager.leaderboardId1);

                    irridium_val = CalculateIrridiumAmount(idealRatingPoints, ratingPoints);
                    CharacterBuildModel.instance.iridium += irridium_val;
                    //analitic
                    Dictionary<string, string> idMoney = new Dictionary<string, string>();
                    idMoney.Add("Amount", CharacterBuildModel.instance.iridium.ToString());
                    idMoney.Add("purchaseCurrency", "Irridiy");
                    idMoney.Add("AccrualType", "Earned");
                    AnalyticManager.ReportEvent("currencyAccrual", idMoney);
                }
                // Regular and tutorial missions keep the HP the player ended the battle with,
                // while the Daily scenes restore the stored hpBeforePVP value.
                SaveHP();
                #endregion level_Win
            }

            //Show Hide Window
            StartCoroutine(animWindow(ratingPoints, idealRatingPoints, irridium_val));

            // Boosters are consumed after every non-tutorial win; in the tutorial they stay
            // active.
            if (!CharacterBuildModel.instance.isTutorial)
            {
                ClearActiveBoosters();
            }

            if (saveProgress)
            {

                Log.Write("SAVING PROGRESS!");
                dispatcher.Dispatch(EventGlobal.E_SaveProgress);
                SaveLoadDelete.LastSavedDate = DateTime.UtcNow;
                SaveLoadDelete._user.characters[SaveLoadDelete._user.lastPlayedCharacterId].UpdateField(CharacterBuildModel.instance);
                charModel.UpdateField(CharacterBuildModel.instance);
            }

            // Achievements are evaluated only for non-PvP wins.
            Achivements();
        }
        
        SFXManager.Instance.StopBGM();
        SFXManager.PlaySFX("UIVictory");

        AdjustCamera();
    }

    /// <summary>
    /// Restores HP from the hpBeforePVP preference, using 100 if it was never stored, caps it at
    /// MaxHP and zeroes SaveLoadDelete.AddedHP. Used by the PvP path and both Daily paths.
    /// </summary>
    private void LoadLastHP()
    {
        Log.Write("Loading last hp");
        CharacterBuildModel.instance.HP = PlayerPrefs.GetFloat("hpBeforePVP", 100f);

        if (CharacterBuildModel.instance.HP > CharacterBuildModel.instance.MaxHP)
        {
            CharacterBuildModel.instance.HP = CharacterBuildModel.instance.MaxHP;
        }
        SaveLoadDelete.AddedHP = 0;
    }

    /// <summary>
    /// Copies the HP from the main player's battle result into the shared model. If the player
    /// object or its Player component is missing, the model keeps its previous HP and an error is
    /// logged.
    /// </summary>
    private void SaveHP()
    {
        Log.Write("Saving current hp");
        GameObject go = TurnManager.instance.GetMainPlayer();
        if (go != null)
        {
            Player player = go.GetComponent<Player>();

            if (player != null)
            {
                CharacterBuildModel.instance.HP = player.resultParams.HP;
            }
            else
            {
                Log.Error("Cant find player component for saving his hp. Check it out!");
            }
        }
        else
        {
            Log.Error("Cant find player for saving his hp. Check it out!");
        }
    }

    /// <summary>
    /// Dispatches achievement updates: first_mission_pass on every call, survival when the result
    /// HP does not exceed MaxHP, makeByMySelf when exactly one UserPlayer is in the scene, and
    /// dontkill when the main player's didnotKilledAnyOne flag is set.
    /// </summary>
    private void Achivements()
    {
        dispatcher.Dispatch(EventGlobal.E_Achivement, new UpdateAchiveData(UpdateAchivementType.SetAchivement, Achive.first_mission_pass, 0));

        if (TurnManager.instance.GetMainPlayer().GetComponent<Player>().resultParams.HP <=
            TurnManager.instance.GetMainPlayer().GetComponent<Player>().resultParams.MaxHP)
        {
            dispatcher.Dispatch(EventGlobal.E_Achivement, new UpdateAchiveData(UpdateAchivementType.SetAchivement, Achive.survival, 0));
        }

        if (FindObjectsOfType<UserPlayer>().Length == 1)
        {
            dispatcher.Dispatch(EventGlobal.E_Achivement, new UpdateAchiveData(UpdateAchivementType.SetAchivement, Achive.makeByMySelf, 0));
        }

        if (TurnManager.instance.GetMainPlayer().GetComponent<UserPlayer>().didnotKilledAnyOne)
        {
            dispatcher.Dispatch(EventGlobal.E_Achivement, new UpdateAchiveData(UpdateAchivementType.SetAchivement, Achive.dontkill, 0));
        }
    }

    /// <summary>
    /// Iterates over a copy from ToArray so entries can be removed from activeBoosters during the
    /// loop. Blank names, and names the last played character's inventory does not return, are only
    /// dropped from the list. For every other name, the item GetItem returns is removed from that
    /// inventory. The list is then replaced with an empty one in every case.
    /// </summary>
    private void ClearActiveBoosters()
    {
        foreach (string s in CharacterBuildModel.instance.activeBoosters.ToArray())
        {
            if (s == string.Empty || s == " ")
            {
                if (CharacterBuildModel.instance.activeBoosters.Contains(s))
                {
                    CharacterBuildModel.instance.activeBoosters.Remove(s);
                }
            }
            else if (SaveLoadDelete._user.inventory[SaveLoadDelete._user.lastPlayedCharacterId].GetItem(s) == null)
            {
                if (CharacterBuildModel.instance.activeBoosters.Contains(s))
                {
                    CharacterBuildModel.instance.activeBoosters.Remove(s);
                }
            }
            else
            {
                SaveLoadDelete._user.inventory[SaveLoadDelete._user.lastPlayedCharacterId].RemoveItem(SaveLoadDelete._user.inventory[SaveLoadDelete._user.lastPlayedCharacterId].GetItem(s));
            }

        }
        CharacterBuildModel.instance.activeBoosters = new List<string>();
    }

    /// <summary>
    /// Points the window's Canvas at the camera object named UIMain Camera. If the Canvas or the
    /// camera is missing, only a warning is logged and the canvas camera is left unchanged.
    /// </summary>
    private void AdjustCamera()
    {
        Canvas canvas = gameObject.GetComponent<Canvas>();
        if (canvas != null)
        {
            GameObject cameraUI = GameObject.Find("UIMain Camera");
            if (cameraUI != null)
            {
                canvas.worldCamera = cameraUI.GetComponent<Camera>();
            }
            else
            {
                Log.Warning("Cant find UIcamera!");
            }
        }
        else
        {
            Log.Warning("Cant receive cavnas from current object!");
        }
    }

    #region AnimationCode

	/// <summary>
	/// Timeline: every reward widget is hidden, the iridium icon appears after 1 s, the iridium
	/// counter starts 0.5 s later, the rating counter starts 3 s after that, and the level-up badge
	/// shows 3 s later still. The level-up check and the levelUP call come before the first yield,
	/// so they run inside the StartCoroutine call.
	/// </summary>
	public IEnumerator animWindow(int ratingPoints, int maxRatingPoints, int irridium_val)
    {
        bool _levelUpped = false;
		// Only regular missions level up on merit, with IsLevelup read before levelUP changes the
		// level. A tutorial always shows the badge, and the Daily scenes and PvP never call
		// levelUP here.
		if ( !CharacterBuildModel.instance.isTutorial && Application.loadedLevelName != "Daily_1" && Application.loadedLevelName != "Daily_2" && !_itsPvp)
        {
             _levelUpped = CharacterBuildModel.instance.IsLevelup();

            CharacterBuildModel.instance.levelUP();
        }
		if (CharacterBuildModel.instance.isTutorial)
		{
			_levelUpped = true;
			CharacterBuildModel.instance.levelUP();
		}
        charModel.UpdateField(CharacterBuildModel.instance);
        victory.gameObject.SetActive(false);
        irridiumIcon.gameObject.SetActive(false);
        iridium.gameObject.SetActive(false);
        scoreCount.gameObject.SetActive(false);
        scoreText.gameObject.SetActive(false);
        progress.SetActive(false);
		levelUp.gameObject.SetActive(false);
		
        yield return new WaitForSeconds(1);
        irridiumIcon.gameObject.SetActive(true);
        yield return new WaitForSeconds(.5f);
        StartCoroutine(animIridiumAvardCounter(irridium_val));
        yield return new WaitForSeconds(3);
        StartCoroutine(animRatingAvardCounter(ratingPoints, maxRatingPoints));
		yield return new WaitForSeconds(3);

		if(_levelUpped)
		{ 
			levelUp.gameObject.SetActive(true);
	    }
        
		yield return null;
    }

    /// <summary>
    /// Counts up linearly in unscaled time over 3 s, so it keeps moving whatever timeScale is: 300
    /// iridium advances about 100 per second. The text stops updating if the accumulated value
    /// overshoots, and the exact amount is written once the loop ends.
    /// </summary>
    private IEnumerator animIridiumAvardCounter(int iridium_val)
    {

        int timeToWait = 3;
        iridium.text = "+0000";
        iridium.gameObject.SetActive(true);
        float avardIridium = 0;

        float t = 0;

        while (t < timeToWait)
        {
            t += Time.unscaledDeltaTime;
            avardIridium += (float)iridium_val / timeToWait * Time.unscaledDeltaTime;

            if (avardIridium <= iridium_val)
            {
                iridium.text = "+" + ((int)avardIridium).ToString();
            }
            yield return new WaitForEndOfFrame();
        }
        iridium.text = "+" + iridium_val.ToString();

    }

    /// <summary>
    /// Returns at once in a network session, or when both values are 0, leaving the score widgets
    /// hidden. Otherwise it counts up like the iridium counter and refills the bar each frame. The
    /// final text is written without the plus sign.
    /// </summary>
    private IEnumerator animRatingAvardCounter(int rating, int maxRatingOnLevel)
    {
        int timeToWait = 3;
        if ((networkCache != null && networkCache.isNetworking) 
            || (rating == 0 && maxRatingOnLevel == 0))
        {
            yield return null;
            yield break;
        }

        scoreText.gameObject.SetActive(true);
        scoreCount.gameObject.SetActive(true);
        progress.SetActive(true);

        float avardRating = 0;
        float t = 0;

        while (t < timeToWait)
        {
            t += Time.unscaledDeltaTime;
            avardRating += (float)rating / timeToWait * Time.unscaledDeltaTime;

            if (avardRating <= rating)
            {
                scoreCount.text = "+" + ((int)avardRating).ToString();
                UpdateBar(progress, (int)avardRating, maxRatingOnLevel);
            }
            yield return new WaitForEndOfFrame();
        }

        scoreCount.text = rating.ToString();
    }

    /// <summary>
    /// Заполнение полосы прогресса полетов и бонусов
    /// </summary>
    /// <param name="bar"></param>
    /// <param name="current"></param>
    /// <param name="max"></param>
    public void UpdateBar(GameObject bar, int current, int max)
    {
        // Fills the sticks under the PanelBack child in proportion to current/max. With 10 sticks,
        // current 45 and max 100, temp is (int)4.5 = 4, so indices 0 to 4 turn full. Because the
        // test is i <= temp, the first stick is full even at 0. Filled sticks also activate their
        // first child, and empty sticks leave that child as it was.
        int temp = (int)(1f * current / max * bar.transform.FindChild("PanelBack").childCount);

        for (int i = 0; i < bar.transform.FindChild("PanelBack").childCount; ++i)
        {
            if (i <= temp)
            {
                Transform prT = bar.transform.FindChild("PanelBack").GetChild(i);

                prT.GetComponent<Image>().sprite = fullProggresStik;

                if (prT.childCount > 0)
                {
                    prT.GetChild(0).gameObject.SetActive(true);
                }
            }
            else
            {
                bar.transform.FindChild("PanelBack").GetChild(i).GetComponent<Image>().sprite = emptyProggresStik;
            }
        }
    }

    #endregion AnimationCode

    /// <summary>
    /// Called by UIVictoryMediator.OnRemove; its body is empty.
    /// </summary>
    public void RemoveView()
    { }
    #region RatingLogic
    /// <summary>
    /// Расчет иридия для уровня
    /// </summary>
    /// <param name="idealRatingPoints"></param>
    /// <param name="ratingPoints"></param>
    /// <returns></returns>
    private int CalculateIrridiumAmount(float idealRatingPoints, float ratingPoints)
    {
        // Daily_1 ignores both arguments. The base rating grows 9.5% per step over (chapter − 1) ×
        // 7 + character level, and a quarter of 75% of it is paid per passed wave. Level 1 in
        // chapter 1 gives (int)187.5 = 187 per wave, so 3 waves pay 561; with no EnemyGenerator
        // the reward is 0.
        if (Application.loadedLevelName == "Daily_1") //если это арена 1х3
        {
            EnemyGenerator enemyGenerator = FindObjectOfType<EnemyGenerator>();

            if (enemyGenerator != null)
            {
                float ratingByLevel = 1000; //временный рейтинг

                for (int lvl = ((CharacterBuildModel.instance.chapterToLoad - 1) * 7) + CharacterBuildModel.instance.lvl, i = 1; i < lvl; ++i)
                {
                    ratingByLevel *= 1.095f;
                }
                int coefF = enemyGenerator.GetPassedWavesCount();

                int maxIrridiumOnLevel = 0;

                maxIrridiumOnLevel = (int)(ratingByLevel * 0.75f * 0.25f);

                int irridiumOnLevel = maxIrridiumOnLevel * coefF;

                return irridiumOnLevel;
            }
            return 0;
        }
        else if (Application.loadedLevelName == "Daily_2")
        {
            // Daily_2 pays 75% of the level-scaled rating regardless of score: character level 1
            // gives 750.
            float ratingByLevel = 1000; //временный рейтинг

            for (int lvl = CharacterBuildModel.instance.lvl, i = 1; i < lvl; ++i)
            {
                ratingByLevel *= 1.095f;
            }

            int maxIrridiumOnLevel = (int)(ratingByLevel * 0.75f);

            return maxIrridiumOnLevel;
        }
        else //если это обычный 50х3
        {
            // Regular missions scale the rating by mission id and pay it times the share of the
            // ideal score achieved. Mission id 1 with 400 of 800 points gives 1000 × 0.5 = 500,
            // and a perfect score pays the full rating.
            float ratingByLevel = 1000; //временный рейтинг

            for (int lvl = ((CharacterBuildModel.instance.chapterToLoad - 1) * 7) + CharacterBuildModel.instance.missionToLoad, i = 1; i < lvl; ++i)
            {
                ratingByLevel *= 1.095f;
            }

            Log.Write("idelaRatingCount " + idealRatingPoints);
            Log.Write("RatingCount " + ratingPoints);
            float coefF = ratingPoints / idealRatingPoints; Log.Write("coef " + coefF);
            Log.Write("GetIrridium =" + ratingByLevel);
            return (int)(ratingByLevel * coefF);
        }
    }
    #endregion RatingLogic
}

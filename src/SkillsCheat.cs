/*
 * Provides debug cheat buttons for a turn-based session. Most actions go through
 * TurnManager.instance and change the main player or every player without an AI component: class,
 * skill cooldowns, HP, invincibility and action points. Time scale, step limits, invincibility and
 * the parallel-world mode are toggles whose state lives in private fields, with button labels
 * updated to match. Update copies the static textLog into a text field each frame and, while steps
 * are disabled, keeps refilling the current player's action points.
 */
using UnityEngine;
using UnityEngine.UI;

public class SkillsCheat : MonoBehaviour {
    public Text textInfo;
    public Text textLogObj;
    enum invincStateEnum { invincible, notInvincible};
    invincStateEnum invinceStete = invincStateEnum.notInvincible;

    enum timeStateEnum { one, two, three, four, five };
    timeStateEnum timeState;
    bool DisableSteps = false;
    public static string textLog = string.Empty;
    bool isParalelWorld = false;

    public void Start()
    {
        textLog = string.Empty;
    }

    public void AddClass()
    {
        // Reads the text of the selected option of DropdownClass under the first child of
        // SkillsCheatMenu. The match below depends on those exact option labels.
        string selectedValue = GameObject.Find("SkillsCheatMenu").transform.GetChild(0).FindChild("DropdownClass").GetComponent<Dropdown>().options[GameObject.Find("SkillsCheatMenu").transform.GetChild(0).FindChild("DropdownClass").GetComponent<Dropdown>().value].text;
        ClasesStateEnum selectedClass = ClasesStateEnum.Sniper;
        Log.Write("selectedValue: " + selectedValue);
        switch (selectedValue)
        {
            case "Снайпер":
                selectedClass = ClasesStateEnum.Sniper;
                break;
            case "Киберинженер":
                selectedClass = ClasesStateEnum.CyberEngineer;
                break;
            case "Кибертехник":
                selectedClass = ClasesStateEnum.CombatMedic;
                break;
            case "Деструктор":
                selectedClass = ClasesStateEnum.Destructor;
                break;
            case "Штурмовик":
                selectedClass = ClasesStateEnum.Stormtrooper;
                break;
            case "Агент":
                selectedClass = ClasesStateEnum.Agent;
                break;

            // An unrecognised label logs an error and falls back to Sniper, the same value as the
            // initial default.
            default:
                {
                    Log.Error("No such class in switch!");
                    selectedClass = ClasesStateEnum.Sniper;
                }
                break;
        }
        Log.Write("selectedClass: "+selectedClass.ToString());
        TurnManager.instance.GetMainPlayer().GetComponent<Player>().playerClassName = selectedClass;
        
    }
    public void AddSkill()
    {
        
    }
    public void RefreshSkills()
    {
        foreach (Player p in TurnManager.instance.GetPlayersList())
        {
            // Players without an AI get the cooldowns of their first three skills zeroed, so each
            // such player needs at least three skills; stats are then recalculated.
            if (p.thisAI == null)
            {
                p.playerSkills[0].cooldown = 0;
                p.playerSkills[1].cooldown = 0;
                p.playerSkills[2].cooldown = 0;
                p.recalcStatsAndParams(true);
            }
        }
        // Redraws the panel for the active tile's holder so the reset cooldowns are shown.
        StartCoroutine(ActivePanelController.instance.ShowFlowerPanel(ActivePanelController.instance.activeTile._tileHold));

    }

    public void HealMe()
    {
        foreach (Player p in TurnManager.instance.GetPlayersList())
        {
            if (p.thisAI == null)
            {
                // Every non-AI player gets the main player's MaxHP, not their own.
                p.resultParams.HP = TurnManager.instance.GetMainPlayer().GetComponent<Player>().resultParams.MaxHP;
            }
        }
    }
    /// <summary>
    /// Cycles the speed 1x, 2x, 3x, 4x, 10x and back to 1x. timeState starts at its default, one,
    /// so the first press gives 2x.
    /// </summary>
    public void UpdateTimeScale()
    {
        switch (timeState)
        {
            case timeStateEnum.one:
                {
                    timeState = timeStateEnum.two;
                    Time.timeScale = 2;
                    transform.FindChild("ChangeSpeed").GetChild(0).GetComponent<Text>().text = "cheats\n2x";

                }
                break;
            case timeStateEnum.two:
                {
                    timeState = timeStateEnum.three;
                    Time.timeScale = 3;
                    transform.FindChild("ChangeSpeed").GetChild(0).GetComponent<Text>().text = "cheats\n3x";
                }
                break;
            case timeStateEnum.three:
                {
                    timeState = timeStateEnum.four;
                    Time.timeScale = 4;
                    transform.FindChild("ChangeSpeed").GetChild(0).GetComponent<Text>().text = "cheats\n4x";
                }
                break;
            case timeStateEnum.four:
                {
                    timeState = timeStateEnum.five;
                    Time.timeScale = 10;
                    transform.FindChild("ChangeSpeed").GetChild(0).GetComponent<Text>().text = "cheats\n10x";
                }
                break;
            case timeStateEnum.five:
                {
                    timeState = timeStateEnum.one;
                    Time.timeScale = 1;
                    transform.FindChild("ChangeSpeed").GetChild(0).GetComponent<Text>().text = "cheats\n1x";
                }
                break;
        }
    }

    public void Addedpoint()
    {
        DisableSteps = !DisableSteps;
        // The label shows the other state's name: "DisableSteps" while limits are active, and the
        // enable text once they are disabled.
        transform.FindChild("StepsSystem").GetChild(0).GetComponent<Text>().text = !DisableSteps? "cheats\nDisableSteps" : "cheats\nEnadleSteps";
    }
    void Update()
    {
        if (textLogObj != null) textLogObj.text = textLog;
        // Runs every frame while enabled, so after each spend the non-AI current player's action
        // points are set back to 17 and stats recalculated.
        if(DisableSteps && TurnManager.instance.GetCurrPlayer().thisAI == null)
        {
            TurnManager.instance.GetCurrPlayer().GetComponent<Player>().actionPoints = 17;
            TurnManager.instance.GetCurrPlayer().GetComponent<Player>().recalcStatsAndParams(true);
        }
        // Shows the current player's enemyTag and plus/minus action points, but only when a
        // current player with a Player component exists.
        if (textInfo != null && TurnManager.instance.GetCurrPlayer() != null && TurnManager.instance.GetCurrPlayer().GetComponent<Player>() != null) textInfo.text = TurnManager.instance.GetCurrPlayer().GetComponent<Player>().enemyTag 
            + " P:" + TurnManager.instance.GetCurrPlayer().GetComponent<Player>().actionPointsPlus.ToString()
            + " M:" + TurnManager.instance.GetCurrPlayer().GetComponent<Player>().actionPointsMinus.ToString();
    }

    /// <summary>
    /// The private state decides the next value, so a change to the player's invincible flag made
    /// elsewhere is not reflected here.
    /// </summary>
    public void InvincebleSwitch()
    {
        switch (invinceStete)
        {
            case invincStateEnum.notInvincible:
                {
                    invinceStete = invincStateEnum.invincible;
                    TurnManager.instance.GetMainPlayer().GetComponent<Player>().invincible = true;
                    transform.FindChild("Invincibility").GetChild(0).GetComponent<Text>().text = "cheats\nInvincible";
                }
                break;
            case invincStateEnum.invincible:
                {
                    invinceStete = invincStateEnum.notInvincible;
                    TurnManager.instance.GetMainPlayer().GetComponent<Player>().invincible = false;
                    transform.FindChild("Invincibility").GetChild(0).GetComponent<Text>().text = "cheats\nNot Invincible";
                }
                break;
        }
    }

    /// <summary>
    /// Dispatches enable or disable based on the local flag, then flips it. The flag starts false,
    /// so the first call enables.
    /// </summary>
    public void ParalelWorld()
    {
        if (isParalelWorld)
        {
            MainContextView.DispatchStrangeEvent(EventGlobal.E_ParalelWorldDisable);
        }
        else
        {
            MainContextView.DispatchStrangeEvent(EventGlobal.E_ParalelWorldEnable);
        }
        isParalelWorld = !isParalelWorld;
    }
    public void ParalelWorldAddPoints()
    {
        MainContextView.DispatchStrangeEvent(EventGlobal.E_ParalelWorldAddPoints, 1);
    }
}

/*
 * Names the PlayerPrefs keys for each tutorial step and for FacebookLogin, FacebookInvite and
 * ActiveItemFadeInventory, and writes tutorial flags in bulk. The three bulk methods store 0 or 1
 * and then call PlayerPrefs.Save, so the values go to storage at once. None of them touches the
 * FacebookLogin, FacebookInvite or ActiveItemFadeInventory keys.
 */
using UnityEngine;

public class SavesConst {

	public const string TutorialPlayGame = "TutorialPlayGame";
	public const string TutorialCreateCharacter = "TutorialCreateCharacter";
	public const string TutorialInventory ="TutorialInventory";
	public const string TutorialCamera = "TutorialCamera";
	public const string TutorialMove = "TutorialMove";
	public const string TutorialCity = "TutorialCity";
	public const string TutorialQuest = "TutorialQuest";
	public const string TutorialEnemy = "TutorialEnemy";
	public const string TutorialAim = "TutorialAim";
	public const string TutorialHealing = "TutorialHealing";
	public const string TutorialTerminal = "TutorialTerminal";
	public const string TutorialTimeEvent = "TutorialTimeEvent";
	public const string TutorialCooldown = "TutorialCooldown";
	public const string TutorialParallelWorld = "TutorialParallelWorld";
	public const string TutorialNextTurn = "TutorialNextTurn";
	public const string FacebookLogin = "FacebookLogin";
	public const string FacebookInvite = "FacebookInvite";
	public const string ActiveItemFadeInventory = "ActiveItemFadeInventory";


	/// <summary>
	/// Writes 0 to all fifteen tutorial keys.
	/// </summary>
	public static void ResetTutorialAll()
	{
		PlayerPrefs.SetInt(TutorialPlayGame,0);
		PlayerPrefs.SetInt(TutorialCreateCharacter,0);
		PlayerPrefs.SetInt(TutorialInventory,0);
		PlayerPrefs.SetInt(TutorialCamera,0);
		PlayerPrefs.SetInt(TutorialNextTurn,0);
		PlayerPrefs.SetInt(TutorialMove,0);
		PlayerPrefs.SetInt(TutorialCity,0);
		PlayerPrefs.SetInt(TutorialQuest,0);
		PlayerPrefs.SetInt(TutorialEnemy,0);
		PlayerPrefs.SetInt(TutorialAim,0);
		PlayerPrefs.SetInt(TutorialHealing,0);
		PlayerPrefs.SetInt(TutorialTerminal,0);
		PlayerPrefs.SetInt(TutorialTimeEvent,0);
		PlayerPrefs.SetInt(TutorialCooldown,0);
		PlayerPrefs.SetInt(TutorialParallelWorld,0);
		PlayerPrefs.Save();
	}
	/// <summary>
	/// Writes 0 to eleven keys only, leaving TutorialPlayGame, TutorialCreateCharacter,
	/// TutorialInventory and TutorialCity as they are.
	/// </summary>
	public static void ResetGamePlayTutorial()
	{
		PlayerPrefs.SetInt(TutorialCamera,0);
		PlayerPrefs.SetInt(TutorialNextTurn,0);
		PlayerPrefs.SetInt(TutorialMove,0);
		PlayerPrefs.SetInt(TutorialQuest,0);
		PlayerPrefs.SetInt(TutorialEnemy,0);
		PlayerPrefs.SetInt(TutorialAim,0);
		PlayerPrefs.SetInt(TutorialHealing,0);
		PlayerPrefs.SetInt(TutorialTerminal,0);
		PlayerPrefs.SetInt(TutorialTimeEvent,0);
		PlayerPrefs.SetInt(TutorialCooldown,0);
		PlayerPrefs.SetInt(TutorialParallelWorld,0);
		PlayerPrefs.Save();
	}
	/// <summary>
	/// Writes 1 to the same fifteen keys that ResetTutorialAll sets to 0.
	/// </summary>
	public static void SetTutorialAll()
	{
		PlayerPrefs.SetInt(TutorialPlayGame,1);
		PlayerPrefs.SetInt(TutorialCreateCharacter,1);
		PlayerPrefs.SetInt(TutorialInventory,1);
		PlayerPrefs.SetInt(TutorialCamera,1);
		PlayerPrefs.SetInt(TutorialNextTurn,1);
		PlayerPrefs.SetInt(TutorialMove,1);
		PlayerPrefs.SetInt(TutorialCity,1);
		PlayerPrefs.SetInt(TutorialQuest,1);
		PlayerPrefs.SetInt(TutorialEnemy,1);
		PlayerPrefs.SetInt(TutorialAim,1);
		PlayerPrefs.SetInt(TutorialHealing,1);
		PlayerPrefs.SetInt(TutorialTerminal,1);
		PlayerPrefs.SetInt(TutorialTimeEvent,1);
		PlayerPrefs.SetInt(TutorialCooldown,1);
		PlayerPrefs.SetInt(TutorialParallelWorld,1);
		PlayerPrefs.Save();
	}
}

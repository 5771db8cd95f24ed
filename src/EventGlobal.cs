/*
 * Names every global event in one enum whose members carry no explicit values, so each member's
 * integer is its position: E_None is 0, E_AppUpdate 1, E_AppFixedUpdate 2, and so on up to E_end.
 * Members are grouped under the // headers. Most UI and camera events are declared as matched
 * Show/Hide, Start/End or Enable/Disable pairs.
 */
using UnityEngine;

/// <summary>
/// event type
/// Типы возможных событий
/// </summary>
public enum EventGlobal
{
	/// <summary>
	/// E_None is value 0, so it is what an unassigned EventGlobal field or default(EventGlobal)
	/// holds.
	/// </summary>
	E_None,
	//self events
	E_AppUpdate,
	/// <summary>
	/// Inserting or reordering a member anywhere shifts the integer of every member after it. For
	/// example, inserting one before E_AppFixedUpdate turns it from 2 into 3. If these integers are
	/// stored anywhere, append new members just before E_end.
	/// </summary>
	E_AppFixedUpdate,
	E_AppLateUpdate,
	E_AppBackButton,
	E_UpdateLocalizationData,
	//SAVE GAME
	E_Autorization,
	/// <summary>
	/// Loading with authorization ends in one of two separate members, Success or Reject, declared
	/// side by side.
	/// </summary>
	E_LoadProgressWithAutorizationSuccess,
	E_LoadProgressWithAutorizationReject,
	E_LoadProgressFromLocalStorage,
	E_LoadProgressFromGlobalStorage,
	E_OpenGoogleSaveGameCommand,
	E_SaveProgress,
	E_LoadProgress,
	E_LoadAllSaves,
	E_LoadGame,
	//WWW
	E_Www,
	E_LoginToServer,
	E_SearchPlayers,
	E_LoadWWWGameStart,
	E_LoadWWWGameEnd,
	E_SearchPlayersResult,
	E_MakePVPPlayerBot,
	E_WWWUpdateGame,
	E_WWWUpdateGameResult,
	E_WWWSetCharBuildModelToServer,
	E_WWWGetAllCharBuildModelFromServer,
	E_CountDownPvpTimer, 
	E_WWWPlayerVictory,
	E_WWPlayerDefeat,
	E_WWWGetLeage,
	// scenes

	E_UpdateUserModel,
	E_LoadLevel,
	E_LoadUISceneFromGame,
	E_LoadUISceneAfteTutorial,
	E_UpdateHPProgressByTime,
	//CombatManager
	E_GetHPCoef,
	// UI
	E_UIShowHud,
	/// <summary>
	/// The two members of a pair sit next to each other but in either order: E_UIPopUpHide comes
	/// before E_UIPopUpShow. Neither member can be found from the other by adding one.
	/// </summary>
	E_UISelectMissionShow,
	E_UISelectMissionHide,
	E_UICreateCharacterShow,
	E_UICreateCharacterHide,

	E_UIBorderScreenShow,
	E_UIBorderScreenHide,

	E_HidePersInBorderScreen,
	E_ShowPersInBorderScreen,

	E_HideBaseBGInBorderScreen,
	E_ShowBaseBGInBorderScreen,

	E_ShowSelectMissionBGInBorderScreen,
	E_HideSelectMissionBGInBorderScreen,

	E_UICityScreenShow,
	E_UICityScreenHide,

	E_UIOptionScreenShow,
	E_UIOptionScreenHide,

	E_UIShopScreenShow,
	E_UIShopScreenShowSubscription,
	E_UIShopScreenHide,

	E_UISelectCharacterShow,
	E_UISelectCharacterHide,

	E_UIInvokeSelectedCharacter,

	E_UIInventoryShow,
	E_UIInventoryHide,

	E_UIPopUpHide,
	E_UIPopUpShow,

	E_ShowWarning,
	E_UIShowDailyMission,
	E_UIHideDailyMission,

	E_UIVictoryShow,
	E_UIVictoryHide,
	E_UIDefeatShow,
	E_UIDefeatHide,

	E_UIWIKIShow,
	E_UIWIKIHide,

	E_Achivement,

	E_UIShowHealthRecoverPopup,
	E_UIHideHealthRecoverPopup,

	E_UIShowItemUpgradePopup,
	E_UIHideItemUpgradePopup,

	E_ParalelWorldEnable,
	E_ParalelWorldDisable,

	E_QuickTimeShow,
	E_QuickTimeHide,
	E_UIShowClampingLep,
	E_SetSkillForButtonParallelWorld,

	E_UISearchPlayers,
	E_UISearchPlayersHide,

	E_UIShowBoosters,
	E_UIHideBoosters,

	E_UIStartScrenHideCommand,
	E_UIStartScrenHideEtOnceCommand,
	E_UIHideClampingLep,

	E_UIShowUpdateoptionScreen,
	E_UIBackButtonClickOptions,

	E_AddEnemyToList_EnemyPanel,
	E_RemoveEnemyToList_EnemyPanel,
	E_UpdatePlayerUI_EnemyPanel,
	E_Ally_Enable_EnemyPanel,
	E_Ally_Disable_EnemyPanel,
	E_UpdateUiAllPlayer_EnemyPanel,
	E_TurnUpdate_EnemyPanel,

	//LoadingScreen
	E_UIShowLoadingScreen,

	//HELATH SCREEN EFFECTS
	E_HpScreenEffectSetData,
	E_HideHpScreenEffect,

	E_ShowWeaponRayForCurrentPlayer,
	E_ClearAllWeaponRay,

	E_UICreditsShowCommand,
	
	E_ParalelWorldAddPoints,
	
	E_EnableBlinkParallelWorldButton,
	E_DisableBlinkParallelWorldButton,

	E_CheckParallelWorldActivation,
	
	E_ParalelWorldQuickTimeAddPoints,
	
	E_ParalelWorldSkillStart,
	
	E_InitLevel,
	
	E_PlayerIkAimStart,
	E_PlayerIkAimEnd,
	
	//CHARACTER
	E_CreateCharacterInUI,
	E_UpdateCharacterInUI,
	E_DeleteCharacterFromUI,

	E_CreateCharacterInScene,
	E_CreateHelperInScene,


	//Camera
	E_CameraMove,
	E_CameraScale,
	E_CameraScaleMin,
	E_CameraScaleMax,
	E_CameraAngle,

	E_CameraInit,

	E_CameraStabilizationRotate,

	E_CameraFlyToPosition,
	E_CameraFlyToPositionIfNoOnScreen,
	E_CameraShowPosition,
	
	E_CameraFollowStart,
	E_CameraFollowEnd,

	E_CameraThirdPersonStart,
	E_CameraThirdPersonEnd,

	E_CameraAttack,

	E_CameraEnableCameraParallelWorld,
	E_CameraDisableCameraParallelWorld,

	E_CameraShake,
	
	E_CameraSetDefaultStopLerp,
	E_CameraSetPersonalStopLerp,

	E_CameraUpdateSettings,

	E_CameraCallback,

	//FB
	E_FBInvateFriends,
	E_FBInvateCancelled,
	E_FBInvateSuccess,
	E_FBLogin,
	E_FBLogout,
	E_FBSharing,
	E_FBSharingSuccess,
	E_FBSharingCancelled,

	//push
	E_PushNotificationLocalRegister,
	E_PushNotificationLocalSend,
	
	//TURNMANAGER
	E_NextTurn,

	//TUTORIAL
	E_TutorialCreateCharacter,
	E_TutorialInventory,
	E_TutorialCity,
	
	E_TutorialMove,
	E_TutorialCamera,
	E_TutorialNextTurn,
	
	E_TutorialQuest,
	E_TutorialEnemy,
	E_TutorialAim,
	
	E_TutorialHealing,
	E_TutorialTerminal,
	E_TutorialParallelWorld,

	E_TutorialTimeEvent,
	E_TutorialCooldown,

	E_ReinitLocalization,

	E_ResetTutorial,

	/// <summary>
	/// E_end's integer equals the number of members before it, so a loop from E_None up to but
	/// excluding E_end visits each event once.
	/// </summary>
	E_end
}

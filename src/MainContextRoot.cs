/*
 * Builds the game's StrangeIoC context, which ties together shared state, views and event-driven
 * commands. It registers models and services as singletons, pairs each view type with the mediator
 * created for it, and maps global events to the command chains they trigger. The base context
 * calls addCoreComponents while constructing and mapBindings once the context is started. When the
 * context launches it dispatches ContextEvent.START, which runs the startup chain a single time.
 * After that, the flow is driven by dispatching EventGlobal events; commands and mediators built
 * through these binders can be injected with the singletons bound here.
 */
using UnityEngine;
using strange.extensions.context.impl;

/// <summary>
/// Subclasses MVCSContext so it inherits the injection, command and mediation binders and the
/// dispatcher, and only adds this game's own bindings on top.
/// </summary>
public class MainContextRoot : MVCSContext
{
	/// <summary>
	/// Passes the root MonoBehaviour as the context view. The base constructor runs
	/// addCoreComponents before this empty body. MANUAL_MAPPING stops the base constructor from
	/// starting the context itself, so whoever creates this object must start it before mapBindings
	/// runs and before START is dispatched.
	/// </summary>
	public MainContextRoot(MonoBehaviour contextView) : base(contextView, strange.extensions.context.api.ContextStartupFlags.MANUAL_MAPPING)
	{
	}

	/// <summary>
	/// Runs from the base constructor. Each ToSingleton binding yields one instance shared by every
	/// injection point for the life of the context. State held in a model such as UserModel is
	/// therefore visible to every command and mediator that injects it.
	/// </summary>
	override protected void addCoreComponents()
	{
		// Lets the base class register the framework's own components first; the game bindings
		// below are added on top of them.
		base.addCoreComponents();
		
		// Concrete types bound to themselves: injecting UserModel, NetworkingDataCacheModel or
		// CameraSettings always resolves to the same object.
		injectionBinder.Bind<UserModel>().ToSingleton();
		injectionBinder.Bind<NetworkingDataCacheModel>().ToSingleton();
		injectionBinder.Bind<CameraSettings>().ToSingleton();
		
		// Interface bindings. Code that asks for IExecutor receives the single CoroutineExecutor,
		// so the implementation can be swapped on this line without changing any injection site.
		injectionBinder.Bind<IExecutor>().To<CoroutineExecutor>().ToSingleton();
		
		injectionBinder.Bind<ITurnManager>().To<TurnManager>().ToSingleton();
		// I_ItemManager resolves to WeaponsManager, so all code injecting the interface shares
		// that one manager instance.
		injectionBinder.Bind<I_ItemManager>().To<WeaponsManager>().ToSingleton();
		// Managers bound to their own class as singletons, with no interface in between.
		injectionBinder.Bind<AchiveManager>().ToSingleton();
		injectionBinder.Bind<LocalizationManager>().ToSingleton();
		injectionBinder.Bind<MapManager>().ToSingleton();
		
		// Models bound without interfaces. Like the other singletons, they keep their state across
		// screens until the context is destroyed.
		injectionBinder.Bind<CharacterBuildModel>().ToSingleton();
		injectionBinder.Bind<Autorization_LoadModel>().ToSingleton();
		
		// Further screen-related models, again one shared instance each.
		injectionBinder.Bind<UIShopModel>().ToSingleton();
		injectionBinder.Bind<CharacterSelectModel>().ToSingleton();
		injectionBinder.Bind<RatingModel>().ToSingleton();
		injectionBinder.Bind<ScreenMapModel>().ToSingleton();
    }
	
	/// <summary>
	/// Runs when the context is started, after addCoreComponents. It fills two tables: the
	/// mediation binder maps view types to mediator types, and the command binder maps event keys
	/// to ordered lists of commands.
	/// </summary>
	override protected void mapBindings()
	{
		// Keeps whatever mappings the base class defines before the game's mappings are added.
		base.mapBindings();
		
		// When a view of the left-hand type registers with the context, a mediator of the
		// right-hand type is created and attached to it. A view type that has no line here gets no
		// mediator.
		mediationBinder.BindView<UISelectMissionView>().ToMediator<UISelectMissionMediator>();
		mediationBinder.BindView<UICreateCharacterView>().ToMediator<UICreateCharacterMediator>();
		mediationBinder.BindView<CameraView>().ToMediator<CameraMediator>();
		mediationBinder.BindView<UIBorderScreenView>().ToMediator<UIBorderScreenMediator>();
		mediationBinder.BindView<UICityScreenView>().ToMediator<UICityScreenMediator>();
		mediationBinder.BindView<UIOptionView>().ToMediator<UIOptionMediator>();
		mediationBinder.BindView<UICreditsView>().ToMediator<UICreditsMediator>();
		mediationBinder.BindView<UIShopView>().ToMediator<UIShopMediator>();
		// Mediation works per view instance, so every ShopItemView in a list gets its own
		// ShopItemMediator. CharItemView below works the same way.
		mediationBinder.BindView<ShopItemView>().ToMediator<ShopItemMediator>();
		mediationBinder.BindView<UISelectCharacterView>().ToMediator<UISelectCharacterMediator>();
		mediationBinder.BindView<CharItemView>().ToMediator<CharItemMediator>();
		mediationBinder.BindView<UIInventoryView>().ToMediator<UIInventoryMediator>();
		mediationBinder.BindView<UIPopUpView>().ToMediator<UIPopUpMediator>();
		mediationBinder.BindView<UIWarningPopUpView>().ToMediator<UIWarningPopUpMediator>();
		mediationBinder.BindView<UIDailyMissionView>().ToMediator<UIDaylyMissionMediator>();
		mediationBinder.BindView<UIVictoryView>().ToMediator<UIVictoryMediator>();
		mediationBinder.BindView<UIDefeatView>().ToMediator<UIDefeatMediator>();
		mediationBinder.BindView<UIWIKIView>().ToMediator<UIWIKIMediator>();
		// Mediator names need not mirror view names. For example, BriefingResizeVerticalScroll
		// uses UIBriefingResizeScrollMediator and CustomTimerView uses TimerMediator.
		mediationBinder.BindView<BriefingResizeVerticalScroll>().ToMediator<UIBriefingResizeScrollMediator>();
		mediationBinder.BindView<UIHealthRecoverPopupView>().ToMediator<UIHealthRecoverPopupMediator>();
		mediationBinder.BindView<CustomTimerView>().ToMediator<TimerMediator>();
		mediationBinder.BindView<UIItenUpgradePopUpView>().ToMediator<UIItenUpgradePopUpMediator>();
		mediationBinder.BindView<MenuView>().ToMediator<MenuMediator>();
		mediationBinder.BindView<UIQuickTimeView>().ToMediator<UIQuickTimeMediator>();
		mediationBinder.BindView<UISearchPlayersView>().ToMediator<UISearchPlayersMediator>();
		mediationBinder.BindView<UIBoostersPopUpView>().ToMediator<UIBoostersPopUpMediator>();
		mediationBinder.BindView<ChapterView>().ToMediator<ChapterMediator>();
		mediationBinder.BindView<SlotView>().ToMediator<SlotMediator>();
		mediationBinder.BindView<EnemyListView>().ToMediator<EnemyListMediator>();
		mediationBinder.BindView<PVPLevelView>().ToMediator<PVPLevelMediator>();
		mediationBinder.BindView<HpScreenEffectView>().ToMediator<HpScreenEffectMediator>();

		// Startup chain fired by the context launch. InSequence makes each command wait until the
		// previous one finishes, including one that retains for async work. So authorization
		// completes before the local and global save checks, and AppStartCheckingCommand runs
		// last. A command that fails stops the rest of the sequence. Once removes this binding
		// after its first dispatch, so a later START triggers nothing.
		commandBinder.Bind(strange.extensions.context.api.ContextEvent.START).To<UIStartScrenShowCommand>()
																			  .To<ReinitLocalizationCommand>()
                                                                              .To<StartInit>()
																			  .To<ChangeResolutionCommand>()
																			  .To<InitPurchaseCommand>()
                                                                              .To<AutorizationSimpleCommand>()
                                                                              .To<CheckLocalSavesCommand>()
		                                                                      .To<CheckGlobalSavesCommand>()
		                                                                      .To<AppStartCheckingCommand>()
		                                                                      .Pooled().InSequence().Once();   						

		// Pooled reuses command instances from a pool instead of constructing one per dispatch.
		// Any field a pooled command sets on itself may still hold a value from an earlier run.
		commandBinder.Bind(EventGlobal.E_MakePVPPlayerBot).To<MakePVPPlayerBotCommand>().Pooled();
		// Not pooled, so each dispatch creates a fresh WWWCommand.
		commandBinder.Bind(EventGlobal.E_Www).To<WWWCommand>().InSequence();

		// WWWSearchPlayers runs only after WWWLoginToServer has finished, because the chain is in
		// sequence.
		commandBinder.Bind(EventGlobal.E_SearchPlayers).To<WWWLoginToServer>().To<WWWSearchPlayers>().InSequence();

		// Network game start. The start screen is shown before connecting and hidden only after
		// LoadLevelCommand completes, so the screen stays up for the whole connect-and-load span.
		commandBinder.Bind(EventGlobal.E_LoadWWWGameStart).To<UIStartScrenShowCommand>().To<WWWConnectGame>().To<LoadLevelCommand>().To<UIStartScrenHideCommand>().InSequence().Pooled();
		commandBinder.Bind(EventGlobal.E_LoadWWWGameEnd).To<WWWEndGame>().InSequence().Pooled();
		commandBinder.Bind(EventGlobal.E_WWWUpdateGame).To<WWWUpdateGame>().Pooled();
		commandBinder.Bind(EventGlobal.E_WWWUpdateGameResult).To<WWWUpdateGameResult>().Pooled();
		commandBinder.Bind(EventGlobal.E_UISearchPlayers).To<UISearchPlayersShowCommand>().Pooled();
		commandBinder.Bind(EventGlobal.E_UISearchPlayersHide).To<UISearchPlayersHideCommand>().Pooled();
		commandBinder.Bind(EventGlobal.E_WWWSetCharBuildModelToServer).To<WWWSetCharBuildModelToServer>().Pooled();
		commandBinder.Bind(EventGlobal.E_WWWGetAllCharBuildModelFromServer).To<WWWGetAllCharBuildModelFromServer>().Pooled();
		commandBinder.Bind(EventGlobal.E_CountDownPvpTimer).To<TimerToStartCommand>().Pooled();
		// Keyed on EventJsonWWW rather than EventGlobal. Without InSequence, both commands run in
		// binding order within one dispatch, and TurnManagerPVPLevelSync does not wait if
		// LoadPVPLevel retains.
		commandBinder.Bind(EventJsonWWW.E_InitToScene).To<LoadPVPLevel>().To<TurnManagerPVPLevelSync>().Pooled();
		commandBinder.Bind(EventGlobal.E_WWWPlayerVictory).To<WWWPlayerVictory>().Pooled();
		commandBinder.Bind(EventGlobal.E_WWPlayerDefeat).To<WWWPlayerDefeat>().Pooled();

		// A single command, so InSequence changes nothing about ordering here.
		commandBinder.Bind(EventGlobal.E_WWWGetLeage).To<WWWGetLeage>().InSequence();
		
		// The update happens before the save, and the test runs on the fetched table, loaded after
		// the save.
		commandBinder.Bind(EventGlobal.E_UpdateLocalizationData).To<UpdateLocalizatiobData>()
																.To<SaveLocalizationCommand>()
																.To<ReinitLocalizationCommand>()
																.To<TestLocalizationCommand>().InSequence();

		commandBinder.Bind(EventGlobal.E_Autorization).To<AutorizationCommand>().InSequence();
		// One save event runs both local and global saves in binding order. They are not in
		// sequence, so the global save does not wait for a local save that retains.
		commandBinder.Bind(EventGlobal.E_SaveProgress).To<SaveLocalProgressCommand>()
                                                      .To<SaveGlobalProgressCommand>().Pooled();
		
		// Success branch of authorization; the failure branch is bound on the next binding.
		commandBinder.Bind(EventGlobal.E_LoadProgressWithAutorizationSuccess).To<CompareDateCommand>().InSequence().Pooled();
		
		// The reject path runs its own command instead of CompareDateCommand.
		commandBinder.Bind(EventGlobal.E_LoadProgressWithAutorizationReject).To<LoadProgressWithoutAutorizationCommand>().InSequence().Pooled();
		                                               
		// Local-storage path: load local progress, then write it out through
		// SaveGlobalProgressCommand. After that come the city screen, daily rewards and timer,
		// each step waiting for the one before.
		commandBinder.Bind(EventGlobal.E_LoadProgressFromLocalStorage).To<LoadLocalProgressCommand>()
																	  .To<SaveGlobalProgressCommand>()	                                               
		                                                              .To<UICityScreenShowCommand>()
		                                                              .To<UpdateDailyRewards>()
                                                                      .To<TimerCommand>().InSequence().Pooled();
		
		// Global-storage path. This mirrors the local path, but loads global progress first and
		// then local progress, and ends with the same city, rewards and timer tail.
		commandBinder.Bind(EventGlobal.E_LoadProgressFromGlobalStorage).To<LoadGlobalProgressCommand>()
																	   .To<LoadLocalProgressCommand>()	                                               
                                                                       .To<UICityScreenShowCommand>()
		                                                               .To<UpdateDailyRewards>()
																       .To<TimerCommand>().InSequence().Pooled();
		
		commandBinder.Bind(EventGlobal.E_OpenGoogleSaveGameCommand).To<OpenGoogleSaveGameCommand>().Pooled();

		// Each screen has its own show and hide events bound to separate commands, so showing one
		// screen does not hide another unless a command does so itself.
		commandBinder.Bind(EventGlobal.E_UISelectMissionShow).To<UISelectMissionShowCommand>().Pooled();
		commandBinder.Bind(EventGlobal.E_UISelectMissionHide).To<UISelectMissionHideCommand>().Pooled();
		commandBinder.Bind(EventGlobal.E_UICreateCharacterShow).To<UICreateCharacterShowCommand>().Pooled();
		commandBinder.Bind(EventGlobal.E_UICreateCharacterHide).To<UICreateCharacterHideCommand>().Pooled();
		
		// Builds a character for the UI. CharacterCreationCommand runs first so the equip and
		// appearance steps that follow act on a character that already exists.
		commandBinder.Bind(EventGlobal.E_CreateCharacterInUI).To<CharacterCreationCommand>()
															 .To<EquipWeaponOnUICommand>()
                                                             .To<EquipArmorCommand>()
                                                             .To<ChangeOnUIAppearenceCommand>().Pooled().InSequence();
		
		// Same tail as the create chain without CharacterCreationCommand. It re-applies weapon,
		// armor and appearance to the existing character.
		commandBinder.Bind(EventGlobal.E_UpdateCharacterInUI).To<EquipWeaponOnUICommand>()
															 .To<EquipArmorCommand>()
															 .To<ChangeOnUIAppearenceCommand>().Pooled().InSequence();

		commandBinder.Bind(EventGlobal.E_DeleteCharacterFromUI).To<DeleteCharFromScreen>().Pooled();
		
		// Showing the city screen also runs TimerCommand, only after the screen command finishes.
		// The load-progress chains end with the same pair.
		commandBinder.Bind(EventGlobal.E_UICityScreenShow).To<UICityScreenShowCommand>().To<TimerCommand>().InSequence().Pooled();
		
		commandBinder.Bind(EventGlobal.E_UICityScreenHide).To<UICityScreenHideCommand>().Pooled();
		
		commandBinder.Bind(EventGlobal.E_UIBorderScreenShow).To<UIBorderScreenShowCommand>().Pooled();
		commandBinder.Bind(EventGlobal.E_UIBorderScreenHide).To<UIBorderScreenHideCommand>().Pooled();
		
		commandBinder.Bind(EventGlobal.E_UIOptionScreenShow).To<UIOptionShowCommand>().Pooled();
		commandBinder.Bind(EventGlobal.E_UIOptionScreenHide).To<UIOptionHideCommand>().Pooled();
		
		// The shop has two show events with distinct commands but a single hide event.
		commandBinder.Bind(EventGlobal.E_UIShopScreenShow).To<UIShopShowCommand>().Pooled();
		
		commandBinder.Bind(EventGlobal.E_UIShopScreenShowSubscription).To<UIShopShowCommandSubscription>().Pooled();
		
		commandBinder.Bind(EventGlobal.E_UIShopScreenHide).To<UIShopHideCommand>().Pooled();
		
		commandBinder.Bind(EventGlobal.E_UISelectCharacterShow).To<UISelectCharacterShowCommand>().Pooled();
		commandBinder.Bind(EventGlobal.E_UISelectCharacterHide).To<UISelectCharacterHideCommand>().Pooled();
		
		commandBinder.Bind(EventGlobal.E_UIInventoryShow).To<UIInventoryShowCommand>().Pooled();
		commandBinder.Bind(EventGlobal.E_UIInventoryHide).To<UIInventoryHideCommand>().Pooled();
		
		commandBinder.Bind(EventGlobal.E_UIShowDailyMission).To<UIDailyMissionShowCommand>().Pooled();
		commandBinder.Bind(EventGlobal.E_UIHideDailyMission).To<UIDailyMissionHideCommand>().Pooled();
		
		commandBinder.Bind(EventGlobal.E_UIVictoryShow).To<UIVictoryShowCommand>().Pooled();
		commandBinder.Bind(EventGlobal.E_UIVictoryHide).To<UIVictoryHideCommand>().Pooled();
		
		commandBinder.Bind(EventGlobal.E_UIDefeatShow).To<UIDefeatShowCommand>().Pooled();
		commandBinder.Bind(EventGlobal.E_UIDefeatHide).To<UIDefeatHideCommand>().Pooled();
		
		commandBinder.Bind(EventGlobal.E_UIWIKIShow).To<UIWIKIShowCommand>().Pooled();
		commandBinder.Bind(EventGlobal.E_UIWIKIHide).To<UIWIKIHideCommand>().Pooled();
		
		// Only a show binding exists for credits; no hide event is mapped in this context.
		commandBinder.Bind(EventGlobal.E_UICreditsShowCommand).To<UICreditsShowCommand>().Pooled();
		
		// Two commands without InSequence: TimerCommand runs right after the popup command in the
		// same dispatch and does not wait for it to finish.
		commandBinder.Bind(EventGlobal.E_UIShowHealthRecoverPopup).To<UIHealthRecoverPopupShowCommand>().To<TimerCommand>().Pooled();
		commandBinder.Bind(EventGlobal.E_UIHideHealthRecoverPopup).To<UIHealthRecoverPopupHideCommand>().Pooled();
		
		commandBinder.Bind(EventGlobal.E_UIShowItemUpgradePopup).To<UIShowItemUpgradePopupCommand>().Pooled();
		commandBinder.Bind(EventGlobal.E_UIHideItemUpgradePopup).To<UIHideItemUpgradePopupCommand>().Pooled();

		commandBinder.Bind(EventGlobal.E_QuickTimeShow).To<UIShowQuickTimeCommand>().Pooled();
		commandBinder.Bind(EventGlobal.E_QuickTimeHide).To<UIHideQuickTimeCommand>().Pooled();
		commandBinder.Bind(EventGlobal.E_UIShowClampingLep).To<UIShowClampingLepCommand>().Pooled();
		commandBinder.Bind(EventGlobal.E_UIHideClampingLep).To<UIHideClampingLepCommand>().Pooled();
		
		commandBinder.Bind(EventGlobal.E_UIShowBoosters).To<UIBoostersPopupShowCommand>().Pooled();
		commandBinder.Bind(EventGlobal.E_UIHideBoosters).To<UIBoostersPopupHideCommand>().Pooled();
		
		// Two hide variants of the start screen, each on its own event.
		commandBinder.Bind(EventGlobal.E_UIStartScrenHideCommand).To<UIStartScrenHideCommand>().InSequence().Pooled();
		commandBinder.Bind(EventGlobal.E_UIStartScrenHideEtOnceCommand).To<UIStartScrenHideEtOnceCommand>().InSequence().Pooled();
		
		commandBinder.Bind(EventGlobal.E_UIShowHud).To<UIShowHUDCommand>().Pooled();
		
		// Not pooled. UIStartScrenShowCommand is also the first step of several chains here, such
		// as the START, level-load and return-to-UI chains.
		commandBinder.Bind(EventGlobal.E_UIShowLoadingScreen).To<UIStartScrenShowCommand>();
		
		commandBinder.Bind(EventGlobal.E_UIPopUpShow).To<UIPopUpShowCommand>().Pooled();
		commandBinder.Bind(EventGlobal.E_UIPopUpHide).To<UIPopUpHideCommand>().Pooled();
		
		commandBinder.Bind(EventGlobal.E_ShowWarning).To<UIWarningShowCommand>().Pooled();
		commandBinder.Bind(EventGlobal.E_Achivement).To<UpdateAchiveCommand>().Pooled();

		// Five commands run in binding order on one dispatch, without InSequence. They include
		// HideHpScreenEffectCommand, which is also bound on its own to E_HideHpScreenEffect.
		commandBinder.Bind(EventGlobal.E_ParalelWorldEnable).To<ParallelWorldEnabledVfxCamera>().To<SetSkillParallelWorld>().To<HideUIinParallelWorldCommand>()
                                                            .To<HideHpScreenEffectCommand>().To<DispatchTutorialTimeEvent>().Pooled();

		// Disable undoes enable in roughly reverse order: UI is shown first, then the camera
		// effect is turned off, then SetSkillClassCommand runs.
		commandBinder.Bind(EventGlobal.E_ParalelWorldDisable).To<ShowUIinParallelWorldCommand>().To<ParallelWorldDisableVfxCamera>().To<SetSkillClassCommand>().Pooled();
		commandBinder.Bind(EventGlobal.E_ParalelWorldAddPoints).To<ParalelWorldAddpointsCommand>().Pooled();

		commandBinder.Bind(EventGlobal.E_EnableBlinkParallelWorldButton).To<EnableBlinkParallelWorldButtonCommand>().Pooled();
		commandBinder.Bind(EventGlobal.E_DisableBlinkParallelWorldButton).To<DisableBlinkParallelWorldButtonCommand>().Pooled();
		
		commandBinder.Bind(EventGlobal.E_CheckParallelWorldActivation).To<CheckParallelWorldActivationCommand>().Pooled();
		//informing button that it must have only current active skill class for executing Parallel World
		commandBinder.Bind(EventGlobal.E_SetSkillForButtonParallelWorld).To<SetCurrentSkillForButtonParallelWorldCommand>().To<UIShowQuickTimeCommand>().InSequence(); 
		commandBinder.Bind(EventGlobal.E_ParalelWorldQuickTimeAddPoints).To<ParalelWorldQuickTimeAddPointsCommand>();
		//executing Parallel World skill
		commandBinder.Bind(EventGlobal.E_ParalelWorldSkillStart).To<PerformSkillParallelWorldCommand>();

		// Not pooled, like the parallel-world skill and quick-time point bindings above; each
		// dispatch creates a new command.
		commandBinder.Bind(EventGlobal.E_HpScreenEffectSetData).To<HpScreenEffectSetDataCommand>();
		commandBinder.Bind(EventGlobal.E_HideHpScreenEffect).To<HideHpScreenEffectCommand>();
		
		commandBinder.Bind(EventGlobal.E_ShowWeaponRayForCurrentPlayer).To<ShowWeaponRayForCurrentPlayerCommand>();
		commandBinder.Bind(EventGlobal.E_ClearAllWeaponRay).To<ClearAllWeaponRay>();
		
		// GetHpCoefCommand is also the first step of the in-scene character creation chain.
		commandBinder.Bind(EventGlobal.E_UpdateHPProgressByTime).To<UpdateHPProgressByTime>().Pooled();
		commandBinder.Bind(EventGlobal.E_GetHPCoef).To<GetHpCoefCommand>().Pooled();
		
		commandBinder.Bind(EventGlobal.E_PlayerIkAimStart).To<PlayerIKAimStart>().Pooled();
		commandBinder.Bind(EventGlobal.E_PlayerIkAimEnd).To<PlayerIKAimEnd>().Pooled();
		
		// In-scene creation, one long sequence. HP coefficient and character data are loaded
		// first, then the character is created, equipped and given its parameters. The camera is
		// found, initialised and updated, the start screen is hidden, the HUD is shown, and
		// StartLevelCommand runs only after every earlier step has completed. The HUD is hidden
		// early and shown again near the end.
		commandBinder.Bind(EventGlobal.E_CreateCharacterInScene).To<GetHpCoefCommand>()
																.To<LoadCharDataCommand>()
																.To<CharacterCreationCommand>()
																.To<UIHideHUDCommand>()
																.To<EquipWeaponCommand>()
																.To<EquipArmorCommand>()
																.To<ApplyCharParamsCommand>()
																.To<FindCameraCommand>()
																.To<InitCameraCommand>()
																.To<UpdateCameraSettingsComman>()
																.To<UIStartScrenHideCommand>()
																.To<UIShowHUDCommand>()
																.To<StartLevelCommand>().Pooled().InSequence();//only for current characters

		// The helper version is a subset of the chain above. It has no camera setup, no
		// start-screen or HUD handling and no StartLevelCommand.
		commandBinder.Bind(EventGlobal.E_CreateHelperInScene).To<CharacterCreationCommand>()
															 .To<EquipWeaponCommand>()
                                                             .To<EquipArmorCommand>()
                                                             .To<ApplyCharParamsCommand>().Pooled().InSequence();//only for character helpers

		// The start screen is shown before LoadLevelCommand; this chain has no step that hides it.
		commandBinder.Bind(EventGlobal.E_LoadLevel).To<UIStartScrenShowCommand>()
												   .To<LoadLevelCommand>().InSequence().Pooled();
													
		commandBinder.Bind(EventGlobal.E_InitLevel).To<InitLevelCommand>().Pooled();
		
		// Return to UI: start screen up, level cleared, UI scene loaded, border screen shown, and
		// the start screen hidden last.
		commandBinder.Bind(EventGlobal.E_LoadUISceneFromGame).To<UIStartScrenShowCommand>()														
														          .To<ClearLevelCommand>()
                                                                  .To<LoadUISceneFromGameCommand>()
		                                                          .To<UIBorderScreenShowCommand>()
                                                                  .To<UIStartScrenHideCommand>().InSequence().Pooled();
		
		// Contains only the start-screen command, so something else must hide the screen
		// afterwards.
		commandBinder.Bind(EventGlobal.E_LoadUISceneAfteTutorial).To<UIStartScrenShowCommand>().InSequence().Pooled();

		// Camera pattern: the movement command runs first and UpdateCameraSettingsComman follows
		// only once it finishes. The same pairing is used for angle, scale, fly, show and follow
		// below.
		commandBinder.Bind(EventGlobal.E_CameraMove).To<MoveCameraCommand>()
													.To<UpdateCameraSettingsComman>().InSequence().Pooled();
		
		commandBinder.Bind(EventGlobal.E_CameraAngle).To<RotationCameraCommand>()
													 .To<UpdateCameraSettingsComman>().InSequence().Pooled();
		
		commandBinder.Bind(EventGlobal.E_CameraScale).To<ScaleCameraCommand>()
													 .To<UpdateCameraSettingsComman>().InSequence().Pooled();
		
		commandBinder.Bind(EventGlobal.E_CameraScaleMax).To<ScaleMaxCameraCommand>()													 
														.To<UpdateCameraSettingsComman>().InSequence().Pooled();
		
		commandBinder.Bind(EventGlobal.E_CameraScaleMin).To<ScaleMinCameraCommand>()
														.To<UpdateCameraSettingsComman>().InSequence().Pooled();
		
		// Unlike its neighbours, stabilization has no UpdateCameraSettingsComman step.
		commandBinder.Bind(EventGlobal.E_CameraStabilizationRotate).To<StabilizationCameraRotationCommand>().Pooled();
		
		commandBinder.Bind(EventGlobal.E_CameraFlyToPosition).To<FlyToPositionCameraCommand>()
															 .To<UpdateCameraSettingsComman>().InSequence().Pooled();
		
		commandBinder.Bind(EventGlobal.E_CameraShowPosition).To<ShowPositionCameraCommand>()
															.To<UpdateCameraSettingsComman>().InSequence().Pooled();
		
		commandBinder.Bind(EventGlobal.E_CameraFollowStart).To<FollowObjectStartCameraCommand>()
														   .To<UpdateCameraSettingsComman>().InSequence().Pooled();
		
		commandBinder.Bind(EventGlobal.E_CameraFollowEnd).To<FollowObjectEndCameraCommand>()
														 .To<UpdateCameraSettingsComman>().InSequence().Pooled();
		
		// Entering third person hides the HUD and the current player's HP bar before the camera
		// switches. The end chain reverses this with the show commands.
		commandBinder.Bind(EventGlobal.E_CameraThirdPersonStart).To<UIHideHUDCommand>()
																.To<HideCurrentPlayerHpBarCommand>()
			                                                    .To<ThirdPersonStartCameraCommand>()
																.To<UpdateCameraSettingsComman>().InSequence().Pooled();
		
		commandBinder.Bind(EventGlobal.E_CameraThirdPersonEnd).To<UIShowHUDCommand>()
															  .To<ShowCurrentPlayerHpBarCommand>()
															  .To<ThirdPersonEndCameraCommand>()
															  .To<UpdateCameraSettingsComman>().InSequence().Pooled();
		
		// Attack camera chain of four steps ending in SetDefaultStopLerpCommand. It has no
		// UpdateCameraSettingsComman step.
		commandBinder.Bind(EventGlobal.E_CameraAttack).To<ThirdShotAttackCameraCommand>()
													  .To<AttackPlayerCameraCommand>()
													  .To<AttackTargetCameraCommand>()
													  .To<SetDefaultStopLerpCommand>()													  
													  .InSequence().Pooled();
		
		commandBinder.Bind(EventGlobal.E_CameraFlyToPositionIfNoOnScreen).To<FlyToPositionIfNoOnScreenCommand>()
			                                                             .To<UpdateCameraSettingsComman>().InSequence().Pooled();
		
		// The same find, init and update trio used inside the in-scene creation chain, available
		// here as its own event.
		commandBinder.Bind(EventGlobal.E_CameraInit).To<FindCameraCommand>()
													.To<InitCameraCommand>()
													.To<UpdateCameraSettingsComman>()
		                                            .InSequence().Pooled();
		
		commandBinder.Bind(EventGlobal.E_CameraShake).To<ShakeCameraCommand>();
		
		// UIWeaponsPanelUpdateCommand is also a step of the enemy tutorial chain.
		commandBinder.Bind(EventGlobal.E_NextTurn).To<UIWeaponsPanelUpdateCommand>().Pooled();
		
		//FACEBOOK
		commandBinder.Bind(EventGlobal.E_FBInvateFriends).To<FacebookLogInCommand>().To<FacebookInvateFriends>().InSequence().Pooled();
		
		// Login alone. The invite and sharing events run the same FacebookLogInCommand first and
		// proceed only after it finishes.
		commandBinder.Bind(EventGlobal.E_FBLogin).To<FacebookLogInCommand>().InSequence().Pooled();
		
		commandBinder.Bind(EventGlobal.E_FBLogout).To<FacebookLogOutCommand>().InSequence().Pooled();
		
		// Sharing waits for FacebookLogInCommand to finish before it runs.
		commandBinder.Bind(EventGlobal.E_FBSharing).To<FacebookLogInCommand>().To<FacebookSharingCommand>().InSequence().Pooled();
		
		// Tutorial chains all start with UITutorialPlayCommand. This one hides the pause button,
		// HUD elements, flower and HUD, runs the camera help and tap steps, and then brings the
		// HUD back before showing the current player's tiles.
		commandBinder.Bind(EventGlobal.E_TutorialCamera).To<UITutorialPlayCommand>()
														.To<HidePauseButtonCommand>()
			                                            .To<HideHUDElementsCommand>()
                                                        .To<HideLepFlowerCommand>()
                                                        .To<UIHideHUDCommand>()
			                                            .To<UITutorialCameraHelpShowCommand>()
			                                            .To<UITutorialTapToScreen>()
		                                                .To<UIShowHUDCommand>()
		                                                .To<ShowTilesCurrentPlayerCommand>().Pooled().InSequence();
		
		// Shares the common tutorial tail: load file, load canvas, add arrow, add text, then wait
		// on UITutorialTapToScreen. Because of InSequence, each step starts only after the
		// previous one finishes.
		commandBinder.Bind(EventGlobal.E_TutorialMove).To<UITutorialPlayCommand>()
													  .To<RoolUpActivePanelControllerCommand>()
			                                          .To<UILoadTutorialFileCommand>()
			                                          .To<UILoadTutorialConvasCommand>()
			                                          .To<UITutorialArrowAddCommand>()
			                                          .To<UITutorialTextAddCommand>()
			                                          .To<UITutorialTapToScreen>()
			                                          .Pooled().InSequence();
		
		// Shows the helper bar and the skip/speed-up button before the common tutorial tail.
		commandBinder.Bind(EventGlobal.E_TutorialNextTurn).To<UITutorialPlayCommand>()
														  .To<UIShowHelperBarCommand>()
			                                              .To<UIShowSkipAndSpeedUpButtonCommand>()
						     			                  .To<UILoadTutorialFileCommand>()
						     			                  .To<UILoadTutorialConvasCommand>()
						     			                  .To<UITutorialArrowAddCommand>()
						     			                  .To<UITutorialTextAddCommand>()
						     			                  .To<UITutorialTapToScreen>()
						     			                  .Pooled().InSequence();
		
		// Shows the quest panel through two commands before the common tail.
		commandBinder.Bind(EventGlobal.E_TutorialQuest).To<UITutorialPlayCommand>()
													   .To<UIShowQuestPanelCommand>()
                                                       .To<ShowQuestPanelCommand>()
						     			               .To<UILoadTutorialFileCommand>()
						     			               .To<UILoadTutorialConvasCommand>()
						     			               .To<UITutorialArrowAddCommand>()
						     			               .To<UITutorialTextAddCommand>()
						     			               .To<UITutorialTapToScreen>()
						   			                   .Pooled().InSequence();
		
		// The tutorial steps are bracketed by PauseGameCommand and UnPauseGameCommand.
		// UnPauseGameCommand is last, so it runs only after the tap step and ShowLepFlowerCommand
		// have finished.
		commandBinder.Bind(EventGlobal.E_TutorialEnemy).To<UITutorialPlayCommand>()
													   .To<ShowFlowerEnemyTileCommand>()
			                                           .To<UIShowWeaponPanelCommand>()
			                                           .To<UIWeaponsPanelUpdateCommand>()
			                                           .To<PauseGameCommand>()
						     	                       .To<UILoadTutorialFileCommand>()
						     	                       .To<UILoadTutorialConvasCommand>()
						     	                       .To<UITutorialArrowAddCommand>()
						     	                       .To<UITutorialTextAddCommand>()
						     	                       .To<UITutorialTapToScreen>()
						     	                       .To<ShowLepFlowerCommand>()
						     	                       .To<UnPauseGameCommand>()
						     	                       .Pooled().InSequence();
		
		// Same pause bracket as the enemy tutorial, with ShowEnemyAimCommand placed before the
		// pause.
		commandBinder.Bind(EventGlobal.E_TutorialAim).To<UITutorialPlayCommand>()
													 .To<ShowEnemyAimCommand>()
						     			             .To<PauseGameCommand>()
						     			             .To<UILoadTutorialFileCommand>()
						     			             .To<UILoadTutorialConvasCommand>()
						     			             .To<UITutorialArrowAddCommand>()
						     			             .To<UITutorialTextAddCommand>()
						     			             .To<UITutorialTapToScreen>()
						     			             .To<UnPauseGameCommand>()
						     			             .Pooled().InSequence();
		
		// WaitKillEnemyCommand comes before the pause, so the pause and the tutorial content start
		// only once that step completes. The aid is added just before the tap step.
		commandBinder.Bind(EventGlobal.E_TutorialHealing).To<UITutorialPlayCommand>()
			 											 .To<WaitKillEnemyCommand>()
			                                             .To<PauseGameCommand>()
						     			                 .To<UILoadTutorialFileCommand>()
						     			                 .To<UILoadTutorialConvasCommand>()
						     			                 .To<ShowTutorialArrowForCurrentPlayer>()
						     			                 .To<UITutorialArrowAddCommand>()
						     			                 .To<UITutorialTextAddCommand>()
						     			                 .To<AddAidForCurrentPlayerCommand>()
						     			                 .To<UITutorialTapToScreen>()
						     			                 .To<UnPauseGameCommand>()
						     			                 .Pooled().InSequence();
		// Here the tutorial file is loaded before the camera flies to the terminal, and the canvas
		// is loaded only after the flight command finishes.
		commandBinder.Bind(EventGlobal.E_TutorialTerminal).To<UITutorialPlayCommand>()
														  .To<UILoadTutorialFileCommand>()
														  .To<CameraFlyToTerminalCommand>()
			                                              .To<UILoadTutorialConvasCommand>()
			                                              .To<UITutorialArrowAddCommand>()
			                                              .To<UITutorialTextAddCommand>()
			                                              .To<UITutorialTapToScreen>()
			                                              .Pooled().InSequence();
		
		// Shows the parallel-world button and sets action points before the common tutorial tail.
		commandBinder.Bind(EventGlobal.E_TutorialParallelWorld).To<UITutorialPlayCommand>()
															   .To<UIShowParallelWorldButtonCommand>()
                                                               .To<SetMaxActionPointsParallelWorldCommand>()
						     			                       .To<UILoadTutorialFileCommand>()
						     			                       .To<UILoadTutorialConvasCommand>()
						     			                       .To<UITutorialArrowAddCommand>()
						     			                       .To<UITutorialTextAddCommand>()
						     			                       .To<UITutorialTapToScreen>()
						     			                       .Pooled().InSequence();
		
		// A plain tutorial with only the shared steps. The cooldown, create-character, city and
		// inventory chains below are identical apart from their event key.
		commandBinder.Bind(EventGlobal.E_TutorialTimeEvent).To<UITutorialPlayCommand>()
														   .To<UILoadTutorialFileCommand>()
			                                               .To<UILoadTutorialConvasCommand>()
			                                               .To<UITutorialArrowAddCommand>()
			                                               .To<UITutorialTextAddCommand>()
			                                               .To<UITutorialTapToScreen>()
							     			               .Pooled().InSequence();
		
		commandBinder.Bind(EventGlobal.E_TutorialCooldown).To<UITutorialPlayCommand>()
								  						  .To<UILoadTutorialFileCommand>()
      								                      .To<UILoadTutorialConvasCommand>()
														  .To<UITutorialArrowAddCommand>()
														  .To<UITutorialTextAddCommand>()
														  .To<UITutorialTapToScreen>()
														  .Pooled().InSequence();
	
		commandBinder.Bind(EventGlobal.E_TutorialCreateCharacter).To<UITutorialPlayCommand>()
		                                                         .To<UILoadTutorialFileCommand>()
                                                                 .To<UILoadTutorialConvasCommand>()
																 .To<UITutorialArrowAddCommand>()
																 .To<UITutorialTextAddCommand>()
																 .To<UITutorialTapToScreen>()
																 .Pooled().InSequence();
		
		commandBinder.Bind(EventGlobal.E_TutorialCity).To<UITutorialPlayCommand>()
													  .To<UILoadTutorialFileCommand>()
		                                              .To<UILoadTutorialConvasCommand>()
		                                              .To<UITutorialArrowAddCommand>()
		                                              .To<UITutorialTextAddCommand>()
		                                              .To<UITutorialTapToScreen>()
		                                              .Pooled().InSequence();
		
		commandBinder.Bind(EventGlobal.E_TutorialInventory).To<UITutorialPlayCommand>()
														   .To<UILoadTutorialFileCommand>()
			                                               .To<UILoadTutorialConvasCommand>()
			                                               .To<UITutorialArrowAddCommand>()
			                                               .To<UITutorialTextAddCommand>()
			                                               .To<UITutorialTapToScreen>()
			                                               .Pooled().InSequence();
		
		// The options update screen is shown first, the language is set and localization
		// re-initialised, and the screen is hidden only after the re-initialisation step finishes.
		commandBinder.Bind(EventGlobal.E_ReinitLocalization).To<UIShowUpdateOptionsScreen>()
			                                                .To<SetLanguageCommand>()
			                                                .To<ReinitLocalizationCommand>()       
                                                            .To<UIHideUpdateOptionsScreen>()
                                                            .Pooled().InSequence();
	}
}

/*
 * Builds a spawned character's combat parameters from the CharacterBuildModel carried in the event
 * and then registers that character with the game. Class-built characters read each stat from the
 * balance table under a key made from their class name. Bots read keys made from the scene and
 * model name, with literal defaults, and get a random action-point maximum and AI crit chance.
 * Booster effects then follow one of two complementary paths, networked or local, each refilling
 * action points and shield and raising two UI events. Additional params, skills and items are
 * applied after that, stats are recalculated, and the player joins the turn order and claims its
 * map tile.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using strange.extensions.command.impl;
using System.Collections;
using UnityEngine.Rendering;

/// <summary>
/// Strange command run once per built character; Execute does all of its work in one pass apart
/// from the irridium booster check, which finishes later in a coroutine.
/// </summary>
public class ApplyCharParamsCommand : BaseCommand
{
	// strange >>
	[Inject]
	public ITurnManager turnManager { get; private set; }

	/// <summary>
	/// Used only at the end of Execute to turn the build model's characterPosition into the tile
	/// the player stands on.
	/// </summary>
	[Inject]
	public MapManager mapManager { get; private set; }

	/// <summary>
	/// Resolves active item names, including the Kick that every class character receives, into
	/// item objects for the player's inventory.
	/// </summary>
	[Inject]
	public I_ItemManager itemManager { get; private set; }

	// < strange
	
	CharacterBuildModel charBuildModel;
	
	/// <summary>
	/// Order matters here: base stats are written first, boosters scale those base values,
	/// additional params are merged over them, skills and items are added, and only then does
	/// recalcStatsAndParams run before the player is registered with the turn manager.
	/// </summary>
	public override void Execute()
	{
		// A direct cast, so a payload that is not a CharacterBuildModel throws
		// InvalidCastException before any stat is written.
		charBuildModel = (CharacterBuildModel) eventData.data;
		// Every write below goes to this Player component on the model's current game object; the
		// model's own values are only read.
		Player thisPlayer = charBuildModel.currentGO.GetComponent<Player>();

		// Class characters: each key is the class enum's name plus a field suffix, passed together
		// with a matching Default.Character key, e.g. <ClassName>.armor alongside
		// Default.Character.armor.
		if (charBuildModel.charType == CharacterBuildModel.CharType.Character)
		{
			thisPlayer.playerClassName = charBuildModel.className;

			thisPlayer.baseParams.actionPointsMax = BalanceManager.Instance.GetIntValue(
				thisPlayer.playerClassName.ToString () + ".actionPointsMax", "Default.Character.actionPointsMax");


			thisPlayer.baseParams.armorODmodifier = BalanceManager.Instance.GetFloatValue(
				thisPlayer.playerClassName.ToString () + ".armorODmodifier", "Default.Character.armorODmodifier");

			// The HP source depends on who this is: the main player in a daily run or in a
			// networked match is filled to the model's MaxHP, otherwise the saved HP from the
			// model is kept.
			if (charBuildModel.mainPlayer)
			{
				if (charBuildModel.dailyToLoad != string.Empty)
				{
					Log.Write("Set player's hp to max - it's daily", new string[0]);
					thisPlayer.baseParams.MaxHP = charBuildModel.MaxHP;
					thisPlayer.baseParams.HP = charBuildModel.MaxHP;
				}
				else if (NetworkingDataCacheModel.instance != null && NetworkingDataCacheModel.instance.isNetworking)
				{
					Log.Write("Set player's hp to max - it's networking", new string[0]);
					thisPlayer.baseParams.MaxHP = charBuildModel.MaxHP;
					thisPlayer.baseParams.HP = charBuildModel.MaxHP;
				}
				else
				{
					Log.Write("It's not network & it's not daily - loading usual HP", new string[0]);
					thisPlayer.baseParams.MaxHP = charBuildModel.MaxHP;
					// The int cast truncates a fractional saved HP, e.g. 57.9 becomes 57.
					thisPlayer.baseParams.HP = (int)charBuildModel.HP;
				}
				Log.Write("charBuildModel.MaxHP;" + charBuildModel.MaxHP, new string[0]);
				Log.Write("charBuildModel.HP;" + charBuildModel.HP, new string[0]);
				Log.Write("charBuildModel.CLASS;" + charBuildModel.className, new string[0]);
			}
			else if (NetworkingDataCacheModel.instance != null && NetworkingDataCacheModel.instance.isNetworking)
			{
				// In a networked match a character that is not the main player also starts at the
				// model's MaxHP rather than at balance-table values.
				Log.Write("================================" + charBuildModel.MaxHP + "==================================", new string[0]);
				Log.Write("Set player's hp to max - it's networking PLYER IS ENEMY!!!!!!!!!!", new string[0]);
				thisPlayer.baseParams.MaxHP = charBuildModel.MaxHP;
				thisPlayer.baseParams.HP = charBuildModel.MaxHP;
			}
			else
			{
				// Offline characters other than the main player take MaxHP and HP from the balance
				// table and ignore the model's HP values.
				thisPlayer.baseParams.MaxHP = BalanceManager.Instance.GetIntValue(
					thisPlayer.playerClassName.ToString () + ".MaxHP", "Default.Character.MaxHP");

				thisPlayer.baseParams.HP = BalanceManager.Instance.GetIntValue(
					thisPlayer.playerClassName.ToString () + ".HP", "Default.Character.HP");
			}


			// Shield values are read for every class character; whichever booster block runs below
			// later resets shieldHP to shieldMaxHP anyway.
			thisPlayer.baseParams.shieldMaxHP = BalanceManager.Instance.GetIntValue(
				thisPlayer.playerClassName.ToString () + ".shieldMaxHP", "Default.Character.shieldMaxHP");

			thisPlayer.baseParams.shieldHP = BalanceManager.Instance.GetIntValue(
				thisPlayer.playerClassName.ToString () + ".shieldHP", "Default.Character.shieldHP");


			thisPlayer.baseParams.attackRange = BalanceManager.Instance.GetIntValue(
				thisPlayer.playerClassName.ToString () + ".attackRange", "Default.Character.attackRange");

			thisPlayer.baseParams.attackChanceModifier = BalanceManager.Instance.GetFloatValue(
				thisPlayer.playerClassName.ToString () + ".attackChanceModifier", "Default.Character.attackChanceModifier");


			thisPlayer.baseParams.visionRange = BalanceManager.Instance.GetFloatValue(
				thisPlayer.playerClassName.ToString () + ".visionRange", "Default.Character.visionRange");

			thisPlayer.baseParams.evasionValue = BalanceManager.Instance.GetFloatValue(
				thisPlayer.playerClassName.ToString () + ".evasionValue", "Default.Character.evasionValue");

			thisPlayer.baseParams.evasion = BalanceManager.Instance.GetFloatValue(
				thisPlayer.playerClassName.ToString () + ".evasion", "Default.Character.evasion");

			thisPlayer.baseParams.critChance = BalanceManager.Instance.GetFloatValue(
				thisPlayer.playerClassName.ToString () + ".critChance", "Default.Character.critChance");

			thisPlayer.baseParams.critDamage = BalanceManager.Instance.GetFloatValue(
				thisPlayer.playerClassName.ToString () + ".critDamage", "Default.Character.critDamage");
			
			thisPlayer.baseParams.critReduction = BalanceManager.Instance.GetFloatValue(
				thisPlayer.playerClassName.ToString () + ".critReduction", "Default.Character.critReduction");
			
			thisPlayer.baseParams.armor = BalanceManager.Instance.GetFloatValue(
				thisPlayer.playerClassName.ToString () + ".armor", "Default.Character.armor");
			
			thisPlayer.baseParams.damageReduction = BalanceManager.Instance.GetFloatValue(
				thisPlayer.playerClassName.ToString () + ".damageReduction", "Default.Character.damageReduction");
			
			thisPlayer.baseParams.damageMultiplier = BalanceManager.Instance.GetFloatValue(
				thisPlayer.playerClassName.ToString () + ".damageMultiplier", "Default.Character.damageMultiplier");
			
			thisPlayer.baseParams.damageAdd = BalanceManager.Instance.GetFloatValue(
				thisPlayer.playerClassName.ToString () + ".damageAdd", "Default.Character.damageAdd");
			
			thisPlayer.baseParams.armorPenetration = BalanceManager.Instance.GetFloatValue(
				thisPlayer.playerClassName.ToString () + ".armorPenetration", "Default.Character.armorPenetration");
			
			thisPlayer.baseParams.armorPenetrationFlat = BalanceManager.Instance.GetFloatValue(thisPlayer.playerClassName.ToString() + ".armorPenetrationFlat", 
                "Default.Character.armorPenetrationFlat");
			
			thisPlayer.baseParams.reflection = BalanceManager.Instance.GetFloatValue(
				thisPlayer.playerClassName.ToString () + ".reflection", "Default.Character.reflection");
			
			thisPlayer.baseParams.Absorbation = BalanceManager.Instance.GetFloatValue(
				thisPlayer.playerClassName.ToString () + ".Absorbation", "Default.Character.Absorbation");
			
			thisPlayer.baseParams.Concentration = BalanceManager.Instance.GetFloatValue(
				thisPlayer.playerClassName.ToString () + ".Concentration", "Default.Character.Concentration");
			
			thisPlayer.baseParams.Possesion = BalanceManager.Instance.GetFloatValue(
				thisPlayer.playerClassName.ToString () + ".Possesion", "Default.Character.Possesion");
			
			// This is the base value that the regeneration booster later adds to.
			thisPlayer.baseParams.HP_regen = BalanceManager.Instance.GetFloatValue(
				thisPlayer.playerClassName.ToString () + ".HP_regen", "Default.Character.HP_regen");
			
			thisPlayer.baseParams.Shield_regen = BalanceManager.Instance.GetFloatValue(
				thisPlayer.playerClassName.ToString () + ".Shield_regen", "Default.Character.Shield_regen");
			
			//modifiers
			thisPlayer.baseParams.synt_damage_modifier = BalanceManager.Instance.GetFloatValue(
				thisPlayer.playerClassName.ToString () + ".synt_damage_modifier", "Default.Character.synt_damage_modifier");
			
			thisPlayer.baseParams.organic_damage_modifier = BalanceManager.Instance.GetFloatValue(
				thisPlayer.playerClassName.ToString () + ".organic_damage_modifier", "Default.Character.organic_damage_modifier");
			
			thisPlayer.baseParams.melee_damage_modifier = BalanceManager.Instance.GetFloatValue(
				thisPlayer.playerClassName.ToString () + ".melee_damage_modifier", "Default.Character.melee_damage_modifier");
			
			thisPlayer.baseParams.granade_damage_modifier = BalanceManager.Instance.GetFloatValue(
				thisPlayer.playerClassName.ToString () + ".granade_damage_modifier", "Default.Character.granade_damage_modifier");
			
			thisPlayer.baseParams.physical_damage_modifier = BalanceManager.Instance.GetFloatValue(
				thisPlayer.playerClassName.ToString () + ".physical_damage_modifier", "Default.Character.physical_damage_modifier");			
			
			thisPlayer.baseParams.energy_damage_modifier = BalanceManager.Instance.GetFloatValue(
				thisPlayer.playerClassName.ToString () + ".energy_damage_modifier", "Default.Character.energy_damage_modifier");		
			
			// movement
			thisPlayer.baseParams.MovementRange = 8;
			
			// MovementRange is set to a fixed 8 just above, while speed, rotation and the range
			// modifier come from balance.
			thisPlayer.baseParams.moveSpeed = BalanceManager.Instance.GetFloatValue(
				thisPlayer.playerClassName.ToString () + ".moveSpeed", "Default.Character.moveSpeed");
			
			thisPlayer.baseParams.rotateSpeed = BalanceManager.Instance.GetFloatValue(
				thisPlayer.playerClassName.ToString () + ".rotateSpeed", "Default.Character.rotateSpeed");			
			
			thisPlayer.baseParams.MovementRangeModifier = BalanceManager.Instance.GetFloatValue(
				thisPlayer.playerClassName.ToString () + ".MovementRangeModifier", "Default.Character.MovementRangeModifier");
			
			// Replaces the Possesion value read earlier with a per-level amount times the
			// character's level; e.g. 3 per level at lvl 4 gives 12, and lvl 0 gives 0.
			thisPlayer.baseParams.Possesion = BalanceManager.Instance.GetI(
				thisPlayer.playerClassName.ToString () + ".PossesionPerLvl") * charBuildModel.lvl;
			
			// extraStat has to match a Player.SecondaryStat member name exactly; an empty value
			// only logs an error and leaves secStat unchanged, while a name that is not a member
			// makes Enum.Parse throw and ends Execute here.
			string extraStat = BalanceManager.Instance.GetS(thisPlayer.playerClassName.ToString() + ".extraStat");

			if (extraStat == "")
				Log.Error(thisPlayer.playerClassName.ToString() + ".extraStat -:" + extraStat + " ERROR");
			else
				thisPlayer.secStat = (Player.SecondaryStat)System.Enum.Parse(
					typeof(Player.SecondaryStat), extraStat);
			
			// Only class characters get their level copied from the model; bots keep whatever lvl
			// the Player component already had.
			thisPlayer.lvl = charBuildModel.lvl; //Need!
		}




		// Bots are keyed by active scene name plus model name, e.g. <SceneName>.<name>.MaxHP, with
		// a Default.Character key as the second argument; many calls also pass a literal third
		// argument such as 100 for MaxHP or 6.2 for moveSpeed.
		if (charBuildModel.charType == CharacterBuildModel.CharType.Bot)
		{
			// This value is replaced further down by a random draw between the
			// actionPointsMax_minRange and _maxRange entries; Unity's integer Random.Range
			// excludes the upper bound, so the defaults 8 and 12 yield 8 to 11.
			thisPlayer.baseParams.actionPointsMax = BalanceManager.Instance.GetIntValue(SceneManager.GetActiveScene().name + "."+charBuildModel.name+".actionPointsMax", "Default.Character.actionPointsMax", 10);
			
			thisPlayer.baseParams.armorODmodifier = BalanceManager.Instance.GetFloatValue(SceneManager.GetActiveScene().name + "."+charBuildModel.name+".armorODmodifier", "Default.Character.armorODmodifier");
			
			thisPlayer.baseParams.MaxHP = BalanceManager.Instance.GetIntValue(SceneManager.GetActiveScene().name + "." + charBuildModel.name + ".MaxHP", "Default.Character.MaxHP", 100);
			
			thisPlayer.baseParams.HP = BalanceManager.Instance.GetIntValue(SceneManager.GetActiveScene().name + "."+charBuildModel.name+".HP", "Default.Character.HP", 100);
			
			
			thisPlayer.baseParams.shieldMaxHP = BalanceManager.Instance.GetIntValue(SceneManager.GetActiveScene().name + "."+charBuildModel.name+".shieldMaxHP", "Default.Character.shieldMaxHP");
			
			thisPlayer.baseParams.shieldHP = BalanceManager.Instance.GetIntValue(SceneManager.GetActiveScene().name + "."+charBuildModel.name+".shieldHP", "Default.Character.shieldHP");
			
			
			thisPlayer.baseParams.attackRange = BalanceManager.Instance.GetIntValue(SceneManager.GetActiveScene().name + "."+charBuildModel.name+".attackRange", "Default.Character.attackRange");
			
			thisPlayer.baseParams.attackChanceModifier = BalanceManager.Instance.GetFloatValue(SceneManager.GetActiveScene().name + "."+charBuildModel.name+".attackChanceModifier", "Default.Character.attackChanceModifier", 1);
			
			
			thisPlayer.baseParams.visionRange = BalanceManager.Instance.GetFloatValue(SceneManager.GetActiveScene().name + "."+charBuildModel.name+".visionRange", "Default.Character.visionRange", 15);
			
			thisPlayer.baseParams.evasionValue = BalanceManager.Instance.GetFloatValue(SceneManager.GetActiveScene().name + "."+charBuildModel.name+".evasionValue", "Default.Character.evasionValue");
			
			thisPlayer.baseParams.evasion = BalanceManager.Instance.GetFloatValue(SceneManager.GetActiveScene().name + "."+charBuildModel.name+".evasion", "Default.Character.evasion");
			
			thisPlayer.baseParams.critChance = BalanceManager.Instance.GetFloatValue(SceneManager.GetActiveScene().name + "."+charBuildModel.name+".critChance", "Default.Character.critChance");
			
			thisPlayer.baseParams.critDamage = BalanceManager.Instance.GetFloatValue(SceneManager.GetActiveScene().name + "."+charBuildModel.name+".critDamage", "Default.Character.critDamage", 1.5f);
			
			thisPlayer.baseParams.critReduction = BalanceManager.Instance.GetFloatValue(SceneManager.GetActiveScene().name + "."+charBuildModel.name+".critReduction", "Default.Character.critReduction");
			
			thisPlayer.baseParams.armor = BalanceManager.Instance.GetFloatValue(SceneManager.GetActiveScene().name + "."+charBuildModel.name+".armor", "Default.Character.armor");
			
			thisPlayer.baseParams.damageReduction = BalanceManager.Instance.GetFloatValue(SceneManager.GetActiveScene().name + "."+charBuildModel.name+".damageReduction", "Default.Character.damageReduction");
			
			thisPlayer.baseParams.damageMultiplier = BalanceManager.Instance.GetFloatValue(SceneManager.GetActiveScene().name + "."+charBuildModel.name+".damageMultiplier", "Default.Character.damageMultiplier", 1);
			
			thisPlayer.baseParams.damageAdd = BalanceManager.Instance.GetFloatValue(SceneManager.GetActiveScene().name + "."+charBuildModel.name+".damageAdd", "Default.Character.damageAdd");
			
			thisPlayer.baseParams.armorPenetration = BalanceManager.Instance.GetFloatValue(SceneManager.GetActiveScene().name + "."+charBuildModel.name+".armorPenetration", "Default.Character.armorPenetration");
			
			thisPlayer.baseParams.armorPenetrationFlat = BalanceManager.Instance.GetFloatValue(SceneManager.GetActiveScene().name + "."+charBuildModel.name+".armorPenetrationFlat", "Default.Character.armorPenetrationFlat");
			
			thisPlayer.baseParams.reflection = BalanceManager.Instance.GetFloatValue(SceneManager.GetActiveScene().name + "."+charBuildModel.name+".reflection", "Default.Character.reflection");
			
			thisPlayer.baseParams.Absorbation = BalanceManager.Instance.GetFloatValue(SceneManager.GetActiveScene().name + "."+charBuildModel.name+".Absorbation", "Default.Character.Absorbation");
			
			thisPlayer.baseParams.Concentration = BalanceManager.Instance.GetFloatValue(SceneManager.GetActiveScene().name + "."+charBuildModel.name+".Concentration", "Default.Character.Concentration");
			
			thisPlayer.baseParams.Possesion = BalanceManager.Instance.GetFloatValue(SceneManager.GetActiveScene().name + "."+charBuildModel.name+".Possesion", "Default.Character.Possesion");
			
			thisPlayer.baseParams.HP_regen = BalanceManager.Instance.GetFloatValue(SceneManager.GetActiveScene().name + "."+charBuildModel.name+".HP_regen", "Default.Character.HP_regen", 1);
			
			thisPlayer.baseParams.Shield_regen = BalanceManager.Instance.GetFloatValue(SceneManager.GetActiveScene().name + "."+charBuildModel.name+".Shield_regen", "Default.Character.Shield_regen", 1);
			
			//modifiers
			thisPlayer.baseParams.synt_damage_modifier = BalanceManager.Instance.GetFloatValue(SceneManager.GetActiveScene().name + "."+charBuildModel.name+".synt_damage_modifier", "Default.Character.synt_damage_modifier", 1);
			
			thisPlayer.baseParams.organic_damage_modifier = BalanceManager.Instance.GetFloatValue(SceneManager.GetActiveScene().name + "."+charBuildModel.name+".organic_damage_modifier", "Default.Character.organic_damage_modifier", 1);
			
			thisPlayer.baseParams.melee_damage_modifier = BalanceManager.Instance.GetFloatValue(SceneManager.GetActiveScene().name + "."+charBuildModel.name+".melee_damage_modifier", "Default.Character.melee_damage_modifier", 1);
			
			thisPlayer.baseParams.granade_damage_modifier = BalanceManager.Instance.GetFloatValue(SceneManager.GetActiveScene().name + "."+charBuildModel.name+".granade_damage_modifier", "Default.Character.granade_damage_modifier", 1);
			
			thisPlayer.baseParams.physical_damage_modifier = BalanceManager.Instance.GetFloatValue(SceneManager.GetActiveScene().name + "."+charBuildModel.name+".physical_damage_modifier", "Default.Character.physical_damage_modifier", 1);			
			
			thisPlayer.baseParams.energy_damage_modifier = BalanceManager.Instance.GetFloatValue(SceneManager.GetActiveScene().name + "."+charBuildModel.name+".energy_damage_modifier", "Default.Character.energy_damage_modifier", 1);		
			
			// movement
			thisPlayer.baseParams.MovementRange = 8;
			
			thisPlayer.baseParams.moveSpeed = BalanceManager.Instance.GetFloatValue(SceneManager.GetActiveScene().name + "."+charBuildModel.name+".moveSpeed", "Default.Character.moveSpeed", 6.2f);
			
			thisPlayer.baseParams.rotateSpeed = BalanceManager.Instance.GetFloatValue(SceneManager.GetActiveScene().name + "."+charBuildModel.name+".rotateSpeed", "Default.Character.rotateSpeed", 9.5f);			
			
			thisPlayer.baseParams.MovementRangeModifier = BalanceManager.Instance.GetFloatValue(SceneManager.GetActiveScene().name + "."+charBuildModel.name+".MovementRangeModifier", "Default.Character.MovementRangeModifier", 1);
			
			// random
			thisPlayer.baseParams.actionPointsMax = UnityEngine.Random.Range(BalanceManager.Instance.GetIntValue(SceneManager.GetActiveScene().name + "."+charBuildModel.name+".actionPointsMax_minRange", "Default.Character.actionPointsMax_minRange", 8), 
			                                                                 BalanceManager.Instance.GetIntValue(SceneManager.GetActiveScene().name + "."+charBuildModel.name+".actionPointsMax_maxRange", "Default.Character.actionPointsMax_maxRange", 12));
			
			// Bot objects need an AIPlayer component for this assignment to succeed. The float
			// Random.Range includes both ends, so the defaults give a chance from 0.25 to 0.5.
			thisPlayer.GetComponent<AIPlayer>().criticalAttackChance = UnityEngine.Random.Range(BalanceManager.Instance.GetFloatValue(SceneManager.GetActiveScene().name +"."+charBuildModel.name+".criticalAttackChance_minRange", "Default.Character.criticalAttackChance_minRange", 0.25f),
			                                                              BalanceManager.Instance.GetFloatValue(SceneManager.GetActiveScene().name +"."+charBuildModel.name+".criticalAttackChance_maxRange", "Default.Character.criticalAttackChance_maxRange", 0.5f));
		}



		// boosters for network
		if (networkCache != null && networkCache.isNetworking) {
				// Networked path: boosters apply to whichever character this is, and accuracy,
				// regeneration and damage are copied into resultParams at once. Percent boosters
				// multiply by 1 + percent/100, so buster_hp at the default 20 turns MaxHP 150 into
				// 180, with the int cast dropping any fraction.
				if (charBuildModel.activeBoosters.Contains ("buster_hp")) {
						thisPlayer.baseParams.MaxHP = (int)((float)thisPlayer.baseParams.MaxHP * (((float)BalanceManager.Instance.GetI ("Booster.buster_hp.hp_bonus_percent", 20) / 100.0f) + 1f));				
				}
				if (charBuildModel.activeBoosters.Contains ("buster_accuracy")) {
						thisPlayer.baseParams.attackChanceModifier = thisPlayer.baseParams.attackChanceModifier * (((float)BalanceManager.Instance.GetI ("Booster.buster_accuracy.acc_bonus_percent", 10) / 100.0f) + 1f);
						thisPlayer.resultParams.attackChanceModifier = thisPlayer.baseParams.attackChanceModifier;
				}
				if (charBuildModel.activeBoosters.Contains ("buster_regeneration")) {
						// Regeneration is a flat addition, not a percentage: the default 5 raises
						// HP_regen from 2 to 7.
						thisPlayer.baseParams.HP_regen += ((float)BalanceManager.Instance.GetI ("Booster.buster_regeneration.hp_regen_boost", 5));
						thisPlayer.resultParams.HP_regen = thisPlayer.baseParams.HP_regen;
				}
				if (charBuildModel.activeBoosters.Contains ("buster_damage")) {
						thisPlayer.baseParams.damageMultiplier = thisPlayer.baseParams.damageMultiplier * (((float)BalanceManager.Instance.GetI ("Booster.buster_damage.damage_bonus_percent", 10) / 100.0f) + 1f);
						thisPlayer.resultParams.damageMultiplier = thisPlayer.baseParams.damageMultiplier;
				}
        if (charBuildModel.activeBoosters.Contains("buster_crit_chance"))
        {
             
            // On this path crit boosters only set a flag and a value on the Player, e.g. the
            // default 20 gives critChanceValue 0.2; baseParams.critChance and critDamage are left
            // as read.
            thisPlayer.hasCritChanceIncrease = true;

            thisPlayer.critChanceValue = 1.0f * ((float)BalanceManager.Instance.GetI("Booster.buster_crit_chance.crit_chance_bonus_percent", 20) / 100.0f);
				}
        if (charBuildModel.activeBoosters.Contains("buster_crit_power"))
        {
            thisPlayer.hasCritPowerIncerase = true;

            thisPlayer.critPowerValue = 1.0f * ((float)BalanceManager.Instance.GetI("Booster.buster_crit_chance.Booster.buster_crit_power.crit_power_bonus_percent", 50) / 100.0f);
				}
        if (charBuildModel.activeBoosters.Contains("buster_irridium"))
        {

            // Started on CoroutineExecutor.instance, so it completes about five seconds after
            // Execute has returned.
            CoroutineExecutor.instance.Execute(CheckForBooster(thisPlayer));
				}
				for (int i = 0; i < charBuildModel.activeBoosters.Count; i++) {
						Log.Write (charBuildModel.activeBoosters [i] + " is name of booster", new string[]{ "color=black", "size=20" });
				}
	
				// Resets the kill flag on the UserPlayer component, which has to be present on
				// this object for the line to succeed.
				charBuildModel.currentGO.GetComponent<UserPlayer> ().didnotKilledAnyOne = true;

				// Networked matches start full: action points at max, result MaxHP and HP both
				// equal to the possibly boosted base MaxHP, and the shield at shieldMaxHP.
				thisPlayer.actionPoints = thisPlayer.baseParams.actionPointsMax;
				thisPlayer.resultParams.MaxHP = thisPlayer.baseParams.MaxHP;
				thisPlayer.resultParams.HP = thisPlayer.resultParams.MaxHP;
				thisPlayer.baseParams.shieldHP = thisPlayer.baseParams.shieldMaxHP;

				// Both UI events are raised after these values are written, so listeners read the
				// refilled HP and action points.
				MainContextView.DispatchStrangeEvent(EventGlobal.E_HpScreenEffectSetData, thisPlayer);
				MainContextView.DispatchStrangeEvent(EventGlobal.E_UpdatePlayerUI_EnemyPanel, thisPlayer);
		}

// add boosters
		if (networkCache == null || networkCache.isNetworking == false)
		{
			// Local path, the exact complement of the networked check, so one of the two blocks
			// runs on every call. Here boosters apply only to the main player and change
			// baseParams alone.
			if (charBuildModel.mainPlayer)
			{
				if (charBuildModel.activeBoosters.Contains("buster_hp"))
				{
					thisPlayer.baseParams.MaxHP = (int)((float)thisPlayer.baseParams.MaxHP * (((float)BalanceManager.Instance.GetI("Booster.buster_hp.hp_bonus_percent", 20) / 100.0f) + 1f));
				}
				if (charBuildModel.activeBoosters.Contains("buster_accuracy"))
				{
					thisPlayer.baseParams.attackChanceModifier = thisPlayer.baseParams.attackChanceModifier * (((float)BalanceManager.Instance.GetI("Booster.buster_accuracy.acc_bonus_percent", 10) / 100.0f) + 1f);
				}
				if (charBuildModel.activeBoosters.Contains("buster_regeneration"))
				{
					thisPlayer.baseParams.HP_regen += ((float)BalanceManager.Instance.GetI("Booster.buster_regeneration.hp_regen_boost", 5));
				}
				if (charBuildModel.activeBoosters.Contains("buster_damage"))
				{
					thisPlayer.baseParams.damageMultiplier = thisPlayer.baseParams.damageMultiplier * (((float)BalanceManager.Instance.GetI("Booster.buster_damage.damage_bonus_percent", 10) / 100.0f) + 1f);
				}
        if (charBuildModel.activeBoosters.Contains("buster_crit_chance"))
        {
					// Offline, crit boosters scale the base stats directly: critChance 0.1 with
					// the default 20 percent becomes 0.12.
					thisPlayer.baseParams.critChance = thisPlayer.baseParams.critChance * (((float)BalanceManager.Instance.GetI("Booster.buster_crit_chance.crit_chance_bonus_percent", 20) / 100.0f) + 1f);
				}
        if (charBuildModel.activeBoosters.Contains("buster_crit_power"))
        {
					thisPlayer.baseParams.critDamage = thisPlayer.baseParams.critDamage * (((float)BalanceManager.Instance.GetI("Booster.buster_crit_chance.Booster.buster_crit_power.crit_power_bonus_percent", 50) / 100.0f) + 1f);
				}
				
				// Only the local path has an action-point booster: it adds a flat amount, default
				// 2, so 10 becomes 12 before actionPoints is filled from it.
				if (charBuildModel.activeBoosters.Contains("buster_action_points"))
				{
					thisPlayer.baseParams.actionPointsMax = thisPlayer.baseParams.actionPointsMax + BalanceManager.Instance.GetI("Booster.buster_action_points.od_bonus", 2);
				}
				charBuildModel.currentGO.GetComponent<UserPlayer>().didnotKilledAnyOne = true;
			}

			// Unlike the networked path, result HP copies base HP rather than MaxHP, so a partial
			// saved HP survives while buster_hp raises only MaxHP; e.g. HP 80 with MaxHP 100 and
			// the default bonus gives 80 of 120.
			thisPlayer.actionPoints = thisPlayer.baseParams.actionPointsMax;
			thisPlayer.resultParams.MaxHP = thisPlayer.baseParams.MaxHP;
			thisPlayer.resultParams.HP = thisPlayer.baseParams.HP;	
			thisPlayer.baseParams.shieldHP = thisPlayer.baseParams.shieldMaxHP;

			MainContextView.DispatchStrangeEvent(EventGlobal.E_HpScreenEffectSetData, thisPlayer);
			MainContextView.DispatchStrangeEvent(EventGlobal.E_UpdatePlayerUI_EnemyPanel, thisPlayer);
		}


		// Skipped when the model carries no additional params; otherwise they are merged into
		// baseParams after the boosters, and the merged struct is what the later recalculation
		// starts from.
		if (charBuildModel.CharacterAditionalParams != null)
		{
			thisPlayer.baseParams = thisPlayer.baseParams.ParamsStructCopyIfNotZero(thisPlayer.baseParams, charBuildModel.CharacterAditionalParams);
		}

		// Skills fill slots 0 to 2 by position; Skills.NONE leaves a slot as it was.
		if (charBuildModel.skill1 != Skills.NONE)
			thisPlayer.playerSkills[0] = new PlayerSkill(EnemyData.GetSkillByName(charBuildModel.skill1, 
			                                                                      thisPlayer), 0);
		if (charBuildModel.skill2 != Skills.NONE)
			thisPlayer.playerSkills[1] = new PlayerSkill(EnemyData.GetSkillByName(charBuildModel.skill2, 
			                                                                      thisPlayer), 0);
		if (charBuildModel.skill3 != Skills.NONE)
			thisPlayer.playerSkills[2] = new PlayerSkill(EnemyData.GetSkillByName(charBuildModel.skill3, 
			                                                                      thisPlayer), 0);
			
		// Each item is resolved on its own; a lookup that throws is logged and skipped, so one bad
		// name does not stop the rest of the list.
		foreach (string itemName in charBuildModel.activeItems) {
				try {
						thisPlayer.playerInventory.AddItem (itemManager.GetActiveItem (itemName, thisPlayer));
				} catch {
						Log.Error ("Can't find active item " + itemName + " in WeaponsManager.instance.GetActiveItem");
				}
		}

		//if player - add basic kick
		if (charBuildModel.charType == CharacterBuildModel.CharType.Character)
		{
			// Class characters always get Kick on top of their listed items; this call sits
			// outside any try, so a failed lookup here ends Execute.
			thisPlayer.playerInventory.AddItem(itemManager.GetActiveItem("Kick", thisPlayer));
			
		}
		
		// Runs after base stats, boosters, merged params, skills and items are all set, so it sees
		// every one of them.
		thisPlayer.recalcStatsAndParams(true);
		// Turns off fog of war for the room containing the player's position; a position outside
		// any room returns null and nothing changes.
		GameRoom currentRoom = GameRoom.GetRoomForPoint(thisPlayer.transform.position);
		if (currentRoom != null)
			currentRoom.showFoW = false;
			
		// Every built character joins the turn order; only the main player is also handed to
		// SetMainPlayer, by its game object.
		turnManager.AddPlayer(thisPlayer);

		if (charBuildModel.mainPlayer)
		{
			turnManager.SetMainPlayer(charBuildModel.currentGO);
		}
		
		// onTile comes from the model's characterPosition, not from the transform, and is assigned
		// before TakeOverTiles is called.
		thisPlayer.onTile = mapManager.Vector3ToTile(charBuildModel.characterPosition, true);
		thisPlayer.TakeOverTiles();
	}

    /// <summary>
    /// Waits about five seconds; if the player object still exists (Unity's overloaded null check
    /// treats destroyed objects as null) and is tagged Player, it stores 1 under boosterIrridium in
    /// PlayerPrefs and saves immediately.
    /// </summary>
    IEnumerator CheckForBooster(Player player)
    {
        yield return new WaitForSeconds(5f);

        if (player != null)
        {
            if (player.gameObject.tag == "Player")
            {
                Log.Write("BUSTER IRRIDIUM SAVED!" + player.gameObject.name, new string[] { "color=red", "size=20" });
                PlayerPrefs.SetInt("boosterIrridium", 1);
                PlayerPrefs.Save();
            }
        }
    }
}

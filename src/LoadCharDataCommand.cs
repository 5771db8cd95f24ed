/*
 * Prepares the model as the main player character. It marks the model as a Character and adds
 * SaveLoadDelete.AddedHP to its HP, capped at MaxHP. The result is written to both the given model
 * and CharacterBuildModel.instance. It then sets tag and name, picks three skills for the class
 * and flags the model as the main player.
 */
using strange.extensions.command.impl;
using UnityEngine;

public class LoadCharDataCommand : BaseCommand
{
	private CharacterBuildModel charBuildModel;

	public override void Execute()
	{
		charBuildModel = (CharacterBuildModel)eventData.data;
		charBuildModel.charType = CharacterBuildModel.CharType.Character;
		// Only the upper bound is applied: HP 80 with AddedHP 30 and MaxHP 100 gives 110, capped
		// to 100.
		float is_hp = charBuildModel.HP + SaveLoadDelete.AddedHP;
		if (is_hp > charBuildModel.MaxHP)
			is_hp = charBuildModel.MaxHP;

		// This log prints the HP from before the bonus and cap, because the model's HP is
		// overwritten only afterwards.
		Log.Write("Apply charBuildModel.HP = " + charBuildModel.HP + " + Apply SaveLoadDelete.AddedHP = " + SaveLoadDelete.AddedHP);
		// Written to the shared instance as well as to the event's model, which may be a separate
		// object.
		CharacterBuildModel.instance.HP = is_hp;
		charBuildModel.HP = is_hp;

		charBuildModel.tag = "Player";
		charBuildModel.name = "MainCharName";
		// Each listed class gets its own T1 to T3 skills; CombatMedic, CyberEngineer and any
		// unlisted class leave skill1 to skill3 as they were.
		switch (charBuildModel.className)
		{
			case ClasesStateEnum.Stormtrooper:
				charBuildModel.skill1 = Skills.Stormtrooper_T1;
				charBuildModel.skill2 = Skills.Stormtrooper_T2;
				charBuildModel.skill3 = Skills.Stormtrooper_T3;
				break;
			case ClasesStateEnum.Destructor:
				charBuildModel.skill1 = Skills.Destructor_T1;
				charBuildModel.skill2 = Skills.Destructor_T2;
				charBuildModel.skill3 = Skills.Destructor_T3;
				break;
			case ClasesStateEnum.Agent:
				charBuildModel.skill1 = Skills.Agent_T1;
				charBuildModel.skill2 = Skills.Agent_T2;
				charBuildModel.skill3 = Skills.Agent_T3;
				break;
			case ClasesStateEnum.CombatKinetic:
				charBuildModel.skill1 = Skills.BattleKinekt_T1;
				charBuildModel.skill2 = Skills.BattleKinekt_T2;
				charBuildModel.skill3 = Skills.BattleKinekt_T3;
				break;
			case ClasesStateEnum.MasterKinetic:
				charBuildModel.skill1 = Skills.MasterKinekt_T1;
				charBuildModel.skill2 = Skills.MasterKinekt_T2;
				charBuildModel.skill3 = Skills.MasterKinekt_T3;
				break;
			case ClasesStateEnum.MilitaryKinetic:
				charBuildModel.skill1 = Skills.WarKinekt_T1;
				charBuildModel.skill2 = Skills.WarKinekt_T2;
				charBuildModel.skill3 = Skills.WarKinekt_T3;
				break;
			case ClasesStateEnum.MediumDestructor:
				charBuildModel.skill1 = Skills.DestroyerPsyMedium_T1;
				charBuildModel.skill2 = Skills.DestroyerPsyMedium_T2;
				charBuildModel.skill3 = Skills.DestroyerPsyMedium_T3;
				break;
			case ClasesStateEnum.MediumGuardian:
				charBuildModel.skill1 = Skills.GuardPsyMedium_T1;
				charBuildModel.skill2 = Skills.GuardPsyMedium_T2;
				charBuildModel.skill3 = Skills.GuardPsyMedium_T3;
				break;
			case ClasesStateEnum.MediumMaster:
				charBuildModel.skill1 = Skills.MasterPsyMedium_T1;
				charBuildModel.skill2 = Skills.MasterPsyMedium_T2;
				charBuildModel.skill3 = Skills.MasterPsyMedium_T3;
				break;
			case ClasesStateEnum.Sniper:
				charBuildModel.skill1 = Skills.Sniper_T1;
				charBuildModel.skill2 = Skills.Sniper_T2;
				charBuildModel.skill3 = Skills.Sniper_T3;
				break;
			case ClasesStateEnum.CombatMedic:
			case ClasesStateEnum.CyberEngineer:
				break;
		}
		// EquipWeaponCommand checks mainPlayer to decide whether weapon records come from the
		// saved inventory.
		charBuildModel.mainPlayer = true;
	}
}

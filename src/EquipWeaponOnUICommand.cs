using strange.extensions.command.impl;
using UnityEngine;

/// <summary>
/// Shows one held weapon on the UI character: the second weapon if usable, otherwise the first.
/// </summary>
public class EquipWeaponOnUICommand : BaseCommand
{
	private CharacterBuildModel charBuildModel;

	[Inject]
	public I_ItemManager itemManager { get; private set; }

	public override void Execute()
	{
		charBuildModel = (CharacterBuildModel)eventData.data;
		CharacterItemPosition component = charBuildModel.currentGO.GetComponent<CharacterItemPosition>();
		// Found before the new weapon is created, so the destroy at the end removes the old
		// displayed weapon rather than the new one.
		Weapons weapons = Object.FindObjectOfType<Weapons>();
		if (charBuildModel.weaponName_2 != null && charBuildModel.weaponName_2 != string.Empty)
		{
			GameObject weaponPrefab = itemManager.getWeaponPrefab(charBuildModel.weaponName_2);
            // interf_kinetic and interf_medium types are never shown in hand.
            if (weaponPrefab.GetComponent<FireArm>().weaponType != FireArm.ClassWeaponType.interf_kinetic && weaponPrefab.GetComponent<FireArm>().weaponType != FireArm.ClassWeaponType.interf_medium)
            {
                GameObject gameObject = Object.Instantiate(weaponPrefab);
                Weapons component2 = gameObject.GetComponent<Weapons>();
                // Pistols use Weapon 1 and the pistol mount; average-weight weapons use Weapon 3
                // and the automat mount; others keep the prefab position and the current
                // parameter.
                if (component2.WeaponAnimationType == Weapons.WeaponAnimation.Pistol)
                {
                    component2.SetPositionWeapon(component.pistol.Take);
                    charBuildModel.currentGO.GetComponent<Animator>().SetInteger("Weapon", 1);
                }
                else if (component2.WeaponWeightType == Weapons.WeaponWeight.Average)
                {
                    component2.SetPositionWeapon(component.automat.Take);
                    charBuildModel.currentGO.GetComponent<Animator>().SetInteger("Weapon", 3);
                }
                charBuildModel.currentGO.GetComponent<Animator>().SetBool("InUI", true);
                charBuildModel.currentGO.GetComponent<Player>().playerInventory.currentWeapon = gameObject.GetComponent<Weapons>();
            }       
        }
        // Falls back to the first weapon when there is no second weapon or it is one of the types
        // not shown.
        if (charBuildModel.weaponName_2 == null || charBuildModel.weaponName_2 == string.Empty || (itemManager.getWeaponPrefab(charBuildModel.weaponName_2).GetComponent<FireArm>().weaponType == FireArm.ClassWeaponType.interf_kinetic
            || itemManager.getWeaponPrefab(charBuildModel.weaponName_2).GetComponent<FireArm>().weaponType == FireArm.ClassWeaponType.interf_medium))
        {
            if (charBuildModel.weaponName_1 != null && charBuildModel.weaponName_1 != string.Empty)
            {
                GameObject weaponPrefab2 = itemManager.getWeaponPrefab(charBuildModel.weaponName_1);
                if (weaponPrefab2.GetComponent<FireArm>().weaponType != FireArm.ClassWeaponType.interf_kinetic && weaponPrefab2.GetComponent<FireArm>().weaponType != FireArm.ClassWeaponType.interf_medium)
                {
                    GameObject gameObject2 = Object.Instantiate(weaponPrefab2);
                    Weapons component3 = gameObject2.GetComponent<Weapons>();
                    if (component3.WeaponAnimationType == Weapons.WeaponAnimation.Pistol)
                    {
                        component3.SetPositionWeapon(component.pistol.Take);
                        charBuildModel.currentGO.GetComponent<Animator>().SetInteger("Weapon", 1);
                    }
                    else if (component3.WeaponWeightType == Weapons.WeaponWeight.Average)
                    {
                        component3.SetPositionWeapon(component.automat.Take);
                        charBuildModel.currentGO.GetComponent<Animator>().SetInteger("Weapon", 3);
                    }
                    charBuildModel.currentGO.GetComponent<Animator>().SetBool("InUI", true);
                    charBuildModel.currentGO.GetComponent<Player>().playerInventory.currentWeapon = gameObject2.GetComponent<Weapons>();
                }
            }
        }          
        if (weapons != null)
		{
			Object.Destroy(weapons.gameObject);
		}
	}
}

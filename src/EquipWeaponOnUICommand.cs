/*
 * Shows a weapon in the character's hands on a UI screen. Slot 2 is preferred. Slot 1 is used when
 * slot 2 is empty or holds an interf_kinetic or interf_medium type, and slot 1 is skipped for
 * those types too. The chosen prefab is instantiated and placed at the pistol or automat hold
 * point. The Animator then gets a Weapon integer and the InUI flag, and the instance becomes the
 * inventory's current weapon. A Weapons object found before any of this is destroyed at the end.
 */
using strange.extensions.command.impl;
using UnityEngine;

public class EquipWeaponOnUICommand : BaseCommand
{
	private CharacterBuildModel charBuildModel;

	[Inject]
	public I_ItemManager itemManager { get; private set; }

	public override void Execute()
	{
		charBuildModel = (CharacterBuildModel)eventData.data;
		CharacterItemPosition itemPosition = charBuildModel.currentGO.GetComponent<CharacterItemPosition>();
		// Found before any weapon is instantiated here, so it refers to an object that already
		// existed, not the one created by this command.
		Weapons weapons = Object.FindObjectOfType<Weapons>();
		if (charBuildModel.weaponName_2 != null && charBuildModel.weaponName_2 != string.Empty)
		{
			GameObject weaponPrefab = itemManager.getWeaponPrefab(charBuildModel.weaponName_2);
            if (weaponPrefab.GetComponent<FireArm>().weaponType != FireArm.ClassWeaponType.interf_kinetic && weaponPrefab.GetComponent<FireArm>().weaponType != FireArm.ClassWeaponType.interf_medium)
            {
                GameObject weaponObject = Object.Instantiate(weaponPrefab);
                Weapons weapon = weaponObject.GetComponent<Weapons>();
                // Pistol animation wins first and sets Weapon to 1; otherwise an Average-weight
                // weapon goes to the automat hold with Weapon 3; any other weapon is instantiated
                // but not positioned and leaves Weapon unchanged.
                if (weapon.WeaponAnimationType == Weapons.WeaponAnimation.Pistol)
                {
                    weapon.SetPositionWeapon(itemPosition.pistol.Take);
                    charBuildModel.currentGO.GetComponent<Animator>().SetInteger("Weapon", 1);
                }
                else if (weapon.WeaponWeightType == Weapons.WeaponWeight.Average)
                {
                    weapon.SetPositionWeapon(itemPosition.automat.Take);
                    charBuildModel.currentGO.GetComponent<Animator>().SetInteger("Weapon", 3);
                }
                // InUI is set for every weapon instantiated here, whichever hold point was used.
                charBuildModel.currentGO.GetComponent<Animator>().SetBool("InUI", true);
                charBuildModel.currentGO.GetComponent<Player>().playerInventory.currentWeapon = weaponObject.GetComponent<Weapons>();
            }       
        }
        // This test is the exact opposite of the slot 2 test above, so at most one of the two
        // blocks instantiates a weapon.
        if (charBuildModel.weaponName_2 == null || charBuildModel.weaponName_2 == string.Empty || (itemManager.getWeaponPrefab(charBuildModel.weaponName_2).GetComponent<FireArm>().weaponType == FireArm.ClassWeaponType.interf_kinetic
            || itemManager.getWeaponPrefab(charBuildModel.weaponName_2).GetComponent<FireArm>().weaponType == FireArm.ClassWeaponType.interf_medium))
        {
            if (charBuildModel.weaponName_1 != null && charBuildModel.weaponName_1 != string.Empty)
            {
                GameObject firstWeaponPrefab = itemManager.getWeaponPrefab(charBuildModel.weaponName_1);
                if (firstWeaponPrefab.GetComponent<FireArm>().weaponType != FireArm.ClassWeaponType.interf_kinetic && firstWeaponPrefab.GetComponent<FireArm>().weaponType != FireArm.ClassWeaponType.interf_medium)
                {
                    GameObject firstWeaponObject = Object.Instantiate(firstWeaponPrefab);
                    Weapons firstWeapon = firstWeaponObject.GetComponent<Weapons>();
                    if (firstWeapon.WeaponAnimationType == Weapons.WeaponAnimation.Pistol)
                    {
                        firstWeapon.SetPositionWeapon(itemPosition.pistol.Take);
                        charBuildModel.currentGO.GetComponent<Animator>().SetInteger("Weapon", 1);
                    }
                    else if (firstWeapon.WeaponWeightType == Weapons.WeaponWeight.Average)
                    {
                        firstWeapon.SetPositionWeapon(itemPosition.automat.Take);
                        charBuildModel.currentGO.GetComponent<Animator>().SetInteger("Weapon", 3);
                    }
                    charBuildModel.currentGO.GetComponent<Animator>().SetBool("InUI", true);
                    charBuildModel.currentGO.GetComponent<Player>().playerInventory.currentWeapon = firstWeaponObject.GetComponent<Weapons>();
                }
            }
        }          
        if (weapons != null)
		{
			// Object.Destroy is deferred to the end of the frame, so the old weapon disappears
			// after the new one is already in place.
			Object.Destroy(weapons.gameObject);
		}
	}
}

/*
 * Sets the two icons on the menu's weapon switch button from the current player's equipped weapon,
 * only on turns of a player tagged Player. Every lookup along the child path is null-checked, and
 * any missing piece leaves the icons unchanged.
 */
using strange.extensions.command.impl;
using UnityEngine;

public class UIWeaponsPanelUpdateCommand : BaseCommand
{
	private MenuView menuView;

	[Inject]
	public ITurnManager turnManager{ get; private set;}

	public UIWeaponsPanelUpdateCommand ()
    {
    }

	public override void Execute ()
    {
		if (MenuView.instance != null && turnManager != null) {
			this.menuView = MenuView.instance;

			Player player = turnManager.GetCurrPlayer ();
			// On enemy turns this check fails, so the icons keep whatever they last showed.
			if (player != null && player.tag == "Player") {
				Weapons weapon = player.playerInventory.currentWeapon;
				if (weapon != null && this.menuView.SwitchWeapponButton != null) {
					Transform weaponPrimaryTransform = this.menuView.SwitchWeapponButton.transform.FindChild ("WeaponPrimary");
					Transform weaponScondaryTransform = this.menuView.SwitchWeapponButton.transform.FindChild ("WeaponScondary");
					if (weaponPrimaryTransform != null && weaponScondaryTransform != null) {
						Transform icon1Transform = weaponPrimaryTransform.FindChild ("Icon");
						Transform icon2Transform = weaponScondaryTransform.FindChild ("Icon");
						if (icon1Transform != null && icon2Transform != null) {
							UnityEngine.UI.Image icon1Image = icon1Transform.GetComponent<UnityEngine.UI.Image> ();
							UnityEngine.UI.Image icon2Image = icon2Transform.GetComponent<UnityEngine.UI.Image> ();

							if (icon1Image != null && icon2Image != null) {
								// Example: with a primary weapon equipped, WeaponPrimary shows the
								// Automat sprite and WeaponScondary the Pistol. With any other
								// slot type, the two sprites swap places.
								if (weapon.WeaponSlotType == Weapons.WeaponType.Primary) {
									icon1Image.sprite = MenuView.instance.Automat;
									icon2Image.sprite = MenuView.instance.Pistol;

								} else {
                                    icon1Image.sprite = MenuView.instance.Pistol;
                                    icon2Image.sprite = MenuView.instance.Automat;
                                }

							}
						}
					}
				}
			}
		}
		else
		{
			Log.Error ("MenuView.instance == null");
		}
	}
}

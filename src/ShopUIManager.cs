/*
 * Drives the shop screen and a try-on preview of armor and weapons on the customization character.
 * OnEnable caches the customization manager, item position and animator of both the male and
 * female characters from Castomization_UI_Bridge, copies the pair matching GlobalData.userGender
 * into static fields, loads the shop for the static type and wires the tab and back buttons. The
 * static methods, reached through showArmor, showWeapon and the TakeOn/TakeOff calls, read those
 * static fields, so they need OnEnable to have run first. tempArmor, tempWeapon, weaponInstance
 * and the try flags carry preview state between calls, and the back button and the TakeOn methods
 * clear it.
 */
using UnityEngine;
using System;

public class ShopUIManager : MonoBehaviour
{
	public UnityEngine.UI.Button armor;
	public UnityEngine.UI.Button back;
	public UnityEngine.UI.Button shop;
	public UnityEngine.UI.Button premiumShop;
	public UnityEngine.UI.Button buyMoney;
	public GameObject shopPanel;
	public GameObject premiumShopPanel;

	public Sprite StandartButtonSprite;
	public Sprite ActiveButtonSprite;

	/// <summary>
	/// Tab currently shown as active; it starts at the enum's default value, and ChangeShopState
	/// reads it to know which button to reset.
	/// </summary>
	private UIManager.ShopState _shopState;

	/// <summary>
	/// Prefab names of the item being previewed; null means no preview.
	/// </summary>
	private static string tempArmor;
	private static string tempWeapon;
	/// <summary>
	/// Scene object of the previewed weapon, kept so the next preview or the back button can
	/// destroy it.
	/// </summary>
	private static GameObject weaponInstance;

	[Header("Customization:")]
	private CharacterCustomization.InventoryCustomizationManager customizationManagerWoman;
	private CharacterItemPosition itemPositionWoman;
	private Animator animatorWoman;

	[Header("Man:")]
	private CharacterCustomization.InventoryCustomizationManager customizationManagerMan;
	private CharacterItemPosition itemPositionMan;
	private Animator animatorMan;

	/// <summary>
	/// Set by OnEnable to the male or female set; every static method below acts on whichever
	/// character these point to.
	/// </summary>
	private static CharacterCustomization.InventoryCustomizationManager currentCustomizationManager;
	private static CharacterItemPosition currentItemPosition;
	private static Animator currentAnimator;
	private Transform platform;

	public enum ShopType {Weapon = 0, Armor = 1, MiscBattle = 2, MiscNotWar = 3};
	/// <summary>
	/// Category passed to Shop.LoadShop each time the screen is enabled.
	/// </summary>
	public static ShopType type = ShopType.Weapon;

	/// <summary>
	/// Delegate the shop calls with a prefab name to preview armor.
	/// </summary>
	public static Action<string> showArmor = ArrmorCustomization;
	static bool tryArrmor = false;

	public static Action<string> showWeapon = WeaponCustomization;
	static bool tryWeapon = false;

	void Awake ()
	{
	}

	void OnEnable ()
	{
		platform =  GameObject.FindGameObjectWithTag("torn_table").transform;
		//Armor/Weapon Customization
		customizationManagerMan = Castomization_UI_Bridge.instance.manGO.GetComponent<CharacterCustomization.InventoryCustomizationManager>();
		itemPositionMan = Castomization_UI_Bridge.instance.manGO.GetComponent<CharacterItemPosition>();
		animatorMan = Castomization_UI_Bridge.instance.manGO.GetComponent<Animator>();
		customizationManagerWoman = Castomization_UI_Bridge.instance.womanGO.GetComponent<CharacterCustomization.InventoryCustomizationManager>();
		itemPositionWoman = Castomization_UI_Bridge.instance.womanGO.GetComponent<CharacterItemPosition>();
		animatorWoman = Castomization_UI_Bridge.instance.womanGO.GetComponent<Animator>();

		//Camera
		if (Castomization_UI_Bridge.instance.cameraCustomization.Active == false) Castomization_UI_Bridge.instance.cameraCustomization.Active = true;
		// Turntable is turned back to 180 degrees on every opening, whatever angle it was left at.
		platform.rotation = Quaternion.Euler(0, 180, 0);
		GetComponent<Shop>().LoadShop(type);
		if (GlobalData.userGender == GenderState.Man)
		{
			currentCustomizationManager = customizationManagerMan;
			currentItemPosition = itemPositionMan;
			currentAnimator = animatorMan;
			Castomization_UI_Bridge.instance.manGO.SetActive(true);
			Castomization_UI_Bridge.instance.womanGO.SetActive(false);
		}
		else 
		{
			currentCustomizationManager = customizationManagerWoman;
			currentItemPosition = itemPositionWoman;
			currentAnimator = animatorWoman;
			Castomization_UI_Bridge.instance.manGO.SetActive(false);
			Castomization_UI_Bridge.instance.womanGO.SetActive(true);
		}

		// Clearing first keeps repeated enables from stacking duplicate handlers on these buttons.
		armor.onClick.RemoveAllListeners();
		back.onClick.RemoveAllListeners();
		shop.onClick.RemoveAllListeners();
		premiumShop.onClick.RemoveAllListeners();
		armor.onClick.AddListener(() =>
			{
			});

		// Goes back to the screen recorded in UIManager._shopParent; any other value leaves the
		// screen unchanged but still runs the clean-up below.
		back.onClick.AddListener(() =>
			{
				switch (UIManager._shopParent) {
					case UIManager.ShopParent.HeadQuarters:
						UIManager.instance.ChangeScr(gameObject, UIManager.instance.HeadQuarters, false);
						break;
					case UIManager.ShopParent.GameMenu:
						UIManager.instance.ChangeScr(gameObject, UIManager.instance.GameMenu, false);
						break;
				}
				
				// An itemId of 0 means the armor slot is empty, so the preview is removed from the
				// character on leaving.
				if(GlobalData.armorSlot.itemId == 0)
				{
					tryArrmor = false;
					tempArmor = null;
					currentCustomizationManager.SlotClearAll();
				}

				// If either weapon slot is empty, the previewed weapon is destroyed and the
				// animator is set back to its unarmed pose of 0.
				if(GlobalData.weaponSlot_1.itemId == 0 || GlobalData.weaponSlot_2.itemId == 0)
				{
					tryWeapon = false;
					tempWeapon = null;
					if(weaponInstance != null)
					{
						DestroyImmediate(weaponInstance, true);
						currentAnimator.SetInteger("Weapon", 0);
					}
				}
			}
		);
		
		shop.onClick.AddListener(() =>
			{
				ChangeShopState(UIManager.ShopState.Shop);
			});
		
		premiumShop.onClick.AddListener(() =>
			{
				ChangeShopState(UIManager.ShopState.PremiumShop);
			});

		buyMoney.onClick.AddListener(() =>
			{
				ChangeShopState(UIManager.ShopState.PremiumShop);
			});

		// The screen always opens on the regular shop tab.
		ChangeShopState(UIManager.ShopState.Shop);
	}

	/// <summary>
	/// Shows the panel for setState, then fixes the tab sprites. The tab of the old _shopState gets
	/// the standard sprite and the new tab gets the active one. For example, going from Shop to
	/// PremiumShop resets shop and highlights premiumShop. Because the reset runs before the
	/// highlight, passing the current state leaves its tab active.
	/// </summary>
	public void ChangeShopState(UIManager.ShopState setState)
	{
		GameObject selectedTab = null;
		switch (setState)
		{
			case UIManager.ShopState.Shop:
				selectedTab = shop.gameObject;
				shopPanel.SetActive(true);
				premiumShopPanel.SetActive(false);
				break;
				
			case UIManager.ShopState.PremiumShop:
				selectedTab = premiumShop.gameObject;
				shopPanel.SetActive(false);
				premiumShopPanel.SetActive(true);
				break;

		}
		
		GameObject deselectedTab = null;
		switch (_shopState)
		{
			case UIManager.ShopState.Shop:
				deselectedTab = shop.gameObject;
				break;
				
			case UIManager.ShopState.PremiumShop:
				deselectedTab = premiumShop.gameObject;
				break;
		}
		
		if (deselectedTab != null)deselectedTab.GetComponent<UnityEngine.UI.Image>().sprite = StandartButtonSprite;
		if (selectedTab != null)selectedTab.GetComponent<UnityEngine.UI.Image>().sprite = ActiveButtonSprite;
		_shopState = setState;
	}

	/// <summary>
	/// Toggles the armor preview. The first call with a name that is neither previewed nor equipped
	/// loads that prefab's item group onto the character and sets tryArrmor. Any later call goes to
	/// the else branch and clears the preview unless the name is the equipped armor. For example,
	/// preview "A", then call "B": tryArrmor is true, so all slots are cleared instead of showing
	/// B, and a further call with "B" shows it. A missing prefab makes GetComponent throw, which
	/// the empty catch ignores.
	/// </summary>
	public static void ArrmorCustomization(string arrmorPrefabName)
	{
		try 
		{
			if(!tryArrmor && arrmorPrefabName != tempArmor && GlobalData.armorSlot.ItemPrefabName != arrmorPrefabName)
			{
				// Prefab is expected under Resources at this folder, with a
				// GroupCustomizationMonoBehavior holding the item group to apply.
				var prefab = Resources.Load("Prefabs/Armors/Prefabs/" + arrmorPrefabName, typeof(GameObject)) as GameObject;
				currentCustomizationManager.SetSlotItemGroup(prefab.GetComponent<GroupCustomizationMonoBehavior>().Items);
				tryArrmor = true;
				tempArmor = arrmorPrefabName;
			}
			else 
			{
				if(GlobalData.armorSlot.ItemPrefabName != arrmorPrefabName) // Если захочу надеть разными вкладками 
				{
					tryArrmor = false;
					tempArmor = null;
					currentCustomizationManager.SlotClearAll();
				}
			}
		} 
		catch (Exception) 
		{
		}
	}

	public static void ArrmorTakeOff()
	{
		currentCustomizationManager.SlotClearAll();
	}

	/// <summary>
	/// Applies the armor to the character unless it is the one already previewed, whose group is
	/// already on. A null or empty name does nothing.
	/// </summary>
	public static void ArrmorTakeOn(string prefabName)
	{
		try 
		{
			if (!string.IsNullOrEmpty(prefabName))
			{
				if(tempArmor == null || (tempArmor != null && tempArmor != prefabName))
				{
					var prefab = Resources.Load("Prefabs/Armors/Prefabs/" + prefabName, typeof(GameObject)) as GameObject;
					currentCustomizationManager.SetSlotItemGroup(prefab.GetComponent<GroupCustomizationMonoBehavior>().Items);
				}
			}
		} 
		catch (Exception) 
		{
		}
	}

	/// <summary>
	/// Toggles the weapon preview. Unlike armor there is no flag check, so any new name that is not
	/// in either slot replaces the current preview. Calling the same name again removes it. A light
	/// weapon goes to the pistol grip with animator value 1, and an average weapon goes to the
	/// automat grip with 2. Other weight types are instantiated but neither moved nor animated.
	/// </summary>
	public static void WeaponCustomization(string weaponPrefabName)
	{
		try 
		{
			if(weaponPrefabName != tempWeapon && GlobalData.weaponSlot_1.ItemPrefabName != weaponPrefabName && GlobalData.weaponSlot_2.ItemPrefabName != weaponPrefabName)
			{
				// The old preview is destroyed before a new one is created, so only one previewed
				// weapon exists.
				if(weaponInstance != null) DestroyImmediate(weaponInstance, true);
		
				var prefab = Resources.Load("Prefabs/Weapons/Prefabs/" + weaponPrefabName, typeof(GameObject)) as GameObject;
				weaponInstance = Instantiate(prefab);
				Weapons wpns = weaponInstance.GetComponent<Weapons>();
				
				if(wpns.WeaponWeightType == Weapons.WeaponWeight.Light)
				{
					wpns.SetPositionWeapon(currentItemPosition.pistol.Take);
					currentAnimator.SetInteger("Weapon", 1);
				}
				else if(wpns.WeaponWeightType == Weapons.WeaponWeight.Average)
				{
					wpns.SetPositionWeapon(currentItemPosition.automat.Take);
					currentAnimator.SetInteger("Weapon", 2);
				}
				
				tryWeapon = true;
				tempWeapon = weaponPrefabName;
			}
			else
			{
				// Reached when the name is the preview or an equipped weapon. Only the first case,
				// a second click on the preview, removes it.
				if(GlobalData.weaponSlot_1.ItemPrefabName != weaponPrefabName && GlobalData.weaponSlot_2.ItemPrefabName != weaponPrefabName)
				{
					tryWeapon = false;
					tempWeapon = null;
					if(weaponInstance != null) DestroyImmediate(weaponInstance, true);
					currentAnimator.SetInteger("Weapon", 0);
				}
			}
		} 
		catch (Exception) 
		{
		}
	}

	public static void WeaponSlot1TakeOff()
	{
		if(GlobalDataToCharacter.instanceWeaponSlot1 != null) DestroyImmediate(GlobalDataToCharacter.instanceWeaponSlot1, true);
	}

	/// <summary>
	/// Equips a weapon into slot 1 after destroying the slot's old instance. If it is the weapon
	/// being previewed, that instance is reused and moved to its holstered Out position instead of
	/// being loaded again. In that case the slot field it lands in follows its weight: light goes
	/// to instanceWeaponSlot1 and average goes to instanceWeaponSlot2.
	/// </summary>
	public static void WeaponSlot1TakeOn(string prefabName)
	{
		try 
		{
			if (!string.IsNullOrEmpty(prefabName))
			{
				WeaponSlot1TakeOff();
				if(tempWeapon == prefabName)
				{
					Weapons wpns = weaponInstance.GetComponent<Weapons>();
					if(wpns.WeaponWeightType == Weapons.WeaponWeight.Light)
					{
						GlobalDataToCharacter.instanceWeaponSlot1 = weaponInstance;
						wpns.SetPositionWeapon(currentItemPosition.pistol.Out);
					}
					else if(wpns.WeaponWeightType == Weapons.WeaponWeight.Average)
					{
						GlobalDataToCharacter.instanceWeaponSlot2 = weaponInstance;
						wpns.SetPositionWeapon(currentItemPosition.automat.Out);
					}
					// Dropping the preview reference keeps a later preview or the back button from
					// destroying the weapon that is now equipped.
					weaponInstance = null;
					tempWeapon = null;
					tryWeapon = false;
					currentAnimator.SetInteger("Weapon", 0);
				}
				else 
				{
					// Weapon that was not previewed: a fresh instance is loaded straight into the
					// slot.
					var prefab = Resources.Load("Prefabs/Weapons/Prefabs/" + prefabName, typeof(GameObject)) as GameObject;
					GlobalDataToCharacter.instanceWeaponSlot1 = Instantiate(prefab);
					Weapons wpns = GlobalDataToCharacter.instanceWeaponSlot1.GetComponent<Weapons>();
					if(wpns.WeaponWeightType == Weapons.WeaponWeight.Light)
					{
						wpns.SetPositionWeapon(currentItemPosition.pistol.Out);
					}
					else if(wpns.WeaponWeightType == Weapons.WeaponWeight.Average)
					{
						wpns.SetPositionWeapon(currentItemPosition.automat.Out);
					}
				}
			}
		} 
		catch (Exception) 
		{
		}
	}
	
	public static void WeaponSlot2TakeOff()
	{
		if(GlobalDataToCharacter.instanceWeaponSlot2 != null) DestroyImmediate(GlobalDataToCharacter.instanceWeaponSlot2, true);
	}
	
	/// <summary>
	/// Same steps as WeaponSlot1TakeOn, except that the old instance cleared and the freshly loaded
	/// one both use slot 2.
	/// </summary>
	public static void WeaponSlot2TakeOn(string prefabName)
	{
		try 
		{
			if (!string.IsNullOrEmpty(prefabName))
			{
				WeaponSlot2TakeOff();
				if(tempWeapon == prefabName)
				{
					Weapons wpns = weaponInstance.GetComponent<Weapons>();
					if(wpns.WeaponWeightType == Weapons.WeaponWeight.Light)
					{
						GlobalDataToCharacter.instanceWeaponSlot1 = weaponInstance;
						wpns.SetPositionWeapon(currentItemPosition.pistol.Out);
					}
					else if(wpns.WeaponWeightType == Weapons.WeaponWeight.Average)
					{
						GlobalDataToCharacter.instanceWeaponSlot2 = weaponInstance;
						wpns.SetPositionWeapon(currentItemPosition.automat.Out);
					}
					weaponInstance = null;
					tempWeapon = null;
					tryWeapon = false;
					currentAnimator.SetInteger("Weapon", 0);
				}
				else
				{
					var prefab = Resources.Load("Prefabs/Weapons/Prefabs/" + prefabName, typeof(GameObject)) as GameObject;
					GlobalDataToCharacter.instanceWeaponSlot2 = Instantiate(prefab);
					Weapons wpns = GlobalDataToCharacter.instanceWeaponSlot2.GetComponent<Weapons>();
					if(wpns.WeaponWeightType == Weapons.WeaponWeight.Light)
					{
						wpns.SetPositionWeapon(currentItemPosition.pistol.Out);
					}
					else if(wpns.WeaponWeightType == Weapons.WeaponWeight.Average)
					{
						wpns.SetPositionWeapon(currentItemPosition.automat.Out);
					}
				}
			}
		} 
		catch (Exception) 
		{
		}
	}
}

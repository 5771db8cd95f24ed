/*
 * Shows the upgrade popup for one character item: its current stats, its stats at the next enchant
 * level, the price, and a row of enchant slots. InitView stores the item and two completion
 * callbacks, and LoadView must run after it because it reads that item. LoadView picks the free
 * regime (iridium and time) or the premium regime (ecoins), fills the stat panels from balance
 * data, and wires the Close and OK buttons. On success the OK handler pays through BuyConverter or
 * the user's money, runs the matching callback and dispatches the event that hides the popup.
 * EnchantUpdate rebuilds the slot row and starts a coroutine that blinks the last lit slot.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIItenUpgradePopUpView  : BaseView
{
	/// <summary>
	/// 0 = free
	/// 1 = premium
	/// </summary>
	private enum regimeState
	{
		free = 0,
		premium = 1,

	}

	public UnityEngine.UI.Text title;
	public UnityEngine.UI.Text name;

	public UnityEngine.UI.Text damageCurrent;
	public UnityEngine.UI.Text masteryCurrent;
	public UnityEngine.UI.Text armorCurrent;
	public UnityEngine.UI.Text evasionCurrent;
	public UnityEngine.UI.Text absorbationCurrent;

	public UnityEngine.UI.Text deltaDamage;
	public UnityEngine.UI.Text deltaMastery;
	public UnityEngine.UI.Text deltaArmor;
	public UnityEngine.UI.Text deltaEvasion;
	public UnityEngine.UI.Text deltaAbsorbation;

	public UnityEngine.UI.Text iridium;
	public UnityEngine.UI.Text time;
	public UnityEngine.UI.Text ecoins;

	public UnityEngine.UI.Text close;
	public UnityEngine.UI.Text ok;

	public UnityEngine.UI.Image itemIcon;

	public UnityEngine.GameObject irirdiumPanel;
	public UnityEngine.GameObject timePanel;
	public UnityEngine.GameObject ecoinsPanel;

	public UnityEngine.GameObject damagePanel;
	public UnityEngine.GameObject masteryPanel;
	public UnityEngine.GameObject armorPanel;
	public UnityEngine.GameObject evasionPanel;
	public UnityEngine.GameObject absorbationPanel;

	public UnityEngine.GameObject enchantContainer;
	public UnityEngine.GameObject enchantElement;
	public UnityEngine.GameObject enchantLight;
	public UnityEngine.Sprite notEnchantedSprite;
	public UnityEngine.Sprite EnchantedSprite;
	public UnityEngine.Color notDonColor;
	public UnityEngine.Color DonColor;

	public UnityEngine.UI.Button CloseButton;
	public UnityEngine.UI.Button OkButton;

	#region private
	/// <summary>
	/// Callbacks taken from the transfer model. The OK handler runs the free one after an iridium
	/// payment and the ecoins one after an ecoins payment, and skips either one when it is null.
	/// </summary>
	System.Action freeUpgradeAction;
	System.Action ecoinsUpgradeAction;
	CharacterItemModel itemModel;
	TimeSpan timeToUpdate;
	/// <summary>
	/// Set by LoadView and read when OK is clicked, so payment follows the regime chosen when the
	/// popup was built.
	/// </summary>
	regimeState regime;
	#endregion // private
	/// <summary>
	/// Character state: BuyConverter spends its iridium, and the free path adds an upgrade entry to
	/// its item_in_upgrade list.
	/// </summary>
	[Inject]
	public CharacterBuildModel characterBuildModel{ private set; get; }

	/// <summary>
	/// Must run before LoadView, which reads itemModel without a null check.
	/// </summary>
	public void InitView(ItemTransferModel _itemTransferModel)
	{
		itemModel = _itemTransferModel.itemModel;
		freeUpgradeAction = _itemTransferModel.freeUpgradeAction;
		ecoinsUpgradeAction = _itemTransferModel.ecoinsUpgradeAction;
		name.text = itemModel.item_name;
	}

	public void LoadView ()
	{


		// Iridium and time panels are the default. Reaching freeEnchantCount switches to the
		// ecoins panel: with freeEnchantCount 5, EnchantLvl 5 is premium and EnchantLvl 4 stays
		// free.
		EnableIridiumComponent();
		regime = regimeState.free;
		if (itemModel.EnchantLvl >= itemModel.freeEnchantCount)
		{
			EnableEcoinsComponent();
			regime = regimeState.premium;
		}

		// Weapons show only the damage and mastery panels.
		if (itemModel.item_type == CharacterItemModel.ItemType.weappons)
		{
			damagePanel.SetActive(true);
			masteryPanel.SetActive(true);
			armorPanel.SetActive(false);
			evasionPanel.SetActive(false);
			absorbationPanel.SetActive(false);

			int weaponDamageCurrent = itemModel.damage;
			int masteryBonusCurrent = itemModel.mastery;

			int weaponDamageBasic = BalanceManager.Instance.GetI("Weapon."+ itemModel.weaponType +".weaponDamageMaxBasic");
			// Next damage is the weapon type's basic maximum damage times the grade's multiplier
			// for level EnchantLvl+1, rounded to the nearest integer; for example, 40 * 1.25 = 50.
			float enchantValue = BalanceManager.Instance.GetF("Weapon.Enchant.Grade_"+ itemModel.grade +".Enchant_"+(itemModel.EnchantLvl+1));
			int weaponDamageNext = Mathf.RoundToInt(((float)weaponDamageBasic * enchantValue));



			int masteryBonusNext = BalanceManager.Instance.GetI("Weapon.MasteryBonus.Grade_"+ itemModel.grade +".Enchant_" +(itemModel.EnchantLvl+1));

			int damageDelta = weaponDamageNext-weaponDamageCurrent;
			int masteryDelta = masteryBonusNext-masteryBonusCurrent;
			// A panel is hidden when its next value is zero or less, but its texts are still
			// filled in. The delta texts are given the next-level values.
			if (weaponDamageNext <=0)
				damagePanel.SetActive(false);
			if (masteryBonusNext <= 0)
				masteryPanel.SetActive(false);

				damageCurrent.text = weaponDamageCurrent.ToString();
				masteryCurrent.text = masteryBonusCurrent.ToString();

				deltaDamage.text = weaponDamageNext.ToString();
				deltaMastery.text = masteryBonusNext.ToString();

		}
		// Armor shows mastery, armor, evasion and absorbation, and hides damage.
		if (itemModel.item_type == CharacterItemModel.ItemType.armor)
		{

			damagePanel.SetActive(false);
			masteryPanel.SetActive(true);
			armorPanel.SetActive(true);
			evasionPanel.SetActive(true);
			absorbationPanel.SetActive(true);

			armorCurrent.text = itemModel.armorAmount.ToString();
			evasionCurrent.text = itemModel.evasionValue.ToString();
			absorbationCurrent.text = itemModel.absorbation.ToString();
			masteryCurrent.text = itemModel.mastery.ToString();

			int armorAmountCurrent = itemModel.armorAmount;
			int evasionValueCurrent = itemModel.evasionValue;
			int ebsorbationCurrent = itemModel.evasionValue;
			int masteryBonusCurrent = itemModel.mastery;

			// Each armor stat for the next level is looked up by class, grade and level
			// EnchantLvl+1, with a Default.Armor key passed as the second argument.
			int armorAmountNext = BalanceManager.Instance.GetIntValue("Armor."+ itemModel.ForClass.ToString() +".Grade_"+itemModel.grade+".EnchantLvl_"+(itemModel.EnchantLvl+1)+".ArmorAmount", "Default.Armor.ArmorAmount");
			int evasionNext = BalanceManager.Instance.GetIntValue("Armor."+ itemModel.ForClass.ToString() +".Grade_"+itemModel.grade+".EnchantLvl_"+(itemModel.EnchantLvl+1)+".EvasionValue", "Default.Armor.EvasionValue");
			int absorbationNext = BalanceManager.Instance.GetIntValue("Armor."+ itemModel.ForClass.ToString() +".Grade_"+itemModel.grade+".EnchantLvl_"+(itemModel.EnchantLvl+1)+".Absorbation", "Default.Armor.Absorbation");
			int masteryBonusNext = BalanceManager.Instance.GetI("Armor.MasteryBonus.Grade_"+ itemModel.grade +".Enchant_"+(itemModel.EnchantLvl+1));

			int armorDelta = armorAmountNext-armorAmountCurrent;
			int evasionDelta = evasionNext-evasionValueCurrent;
			int absorbationDelta = absorbationNext-ebsorbationCurrent;
			int masteryDelta = masteryBonusNext-masteryBonusCurrent;
			if (armorAmountNext <=0)
				armorPanel.gameObject.SetActive(false);
			if (evasionNext <=0)
				evasionPanel.gameObject.SetActive(false);
			if (absorbationNext <=0)
				absorbationPanel.gameObject.SetActive(false);
			if (masteryBonusNext <= 0)
				masteryPanel.SetActive(false);

			deltaArmor.text = armorAmountNext.ToString();
			deltaEvasion.text = evasionNext.ToString();
			deltaAbsorbation.text = absorbationNext.ToString();
			deltaMastery.text = masteryBonusNext.ToString();

		}
		// TimeSpan prints as hh:mm:ss, so 3725 seconds shows as 01:02:05.
		timeToUpdate = System.TimeSpan.FromSeconds(itemModel.secondsToUpdate);

		title.text =  texts.GetLocalizationText ("ui.upgrade");
		iridium.text = itemModel.iridiumToUpdate.ToString();
		time.text = timeToUpdate.ToString();
		ecoins.text = itemModel.ecoinsToUpdate.ToString();

		close.text =  texts.GetLocalizationText ("ui.close");
		ok.text =   texts.GetLocalizationText ("ui.upgrade");
		itemIcon.sprite = Resources.Load<Sprite>(itemModel.iconPath);
		// LoadView can run again for the same view, so old handlers are removed first. Otherwise
		// one click would run every earlier handler and charge more than once.
		CloseButton.onClick.RemoveAllListeners();
		OkButton.onClick.RemoveAllListeners();
		CloseButton.onClick.AddListener(() =>{
			SFXManager.PlaySFX("UIpressNegative");
			dispatcher.Dispatch(EventGlobal.E_UIHideItemUpgradePopup);
		});

		OkButton.onClick.AddListener(() =>{

			SFXManager.PlaySFX("UIpressConfirming");
			if(regime == regimeState.free)
			{
				// The list is created on first use so that the new entry can be added.
				if(characterBuildModel.item_in_upgrade == null)
					characterBuildModel.item_in_upgrade = new List<SaveObjectStringString>();
				// BuyConverter runs this only once the iridium is paid. The entry pairs the item's
				// systemName with the current UTC time as a string.
				BuyConverter(()=>
					{
						SaveObjectStringString[] item_time_upgrade = {new SaveObjectStringString(itemModel.systemName, 
					                                                                        System.DateTime.UtcNow.ToString()
					                                                                        )};
						characterBuildModel.item_in_upgrade.Add(item_time_upgrade[0]);
						if(freeUpgradeAction !=null)
						{
							freeUpgradeAction();
						}
						dispatcher.Dispatch(EventGlobal.E_UIHideItemUpgradePopup);
					});

			}
			else
			{
				// Premium path: the ecoins price is taken straight from the user's money.
				if(SaveLoadDelete._user.money >= itemModel.ecoinsToUpdate)
				{
						SaveLoadDelete._user.money -= itemModel.ecoinsToUpdate;
						if(ecoinsUpgradeAction !=null)
						{
							ecoinsUpgradeAction();
						}

						dispatcher.Dispatch(EventGlobal.E_UIHideItemUpgradePopup);
				}
				else
				{
					// Without enough money, the character view, popup and inventory close and the
					// shop opens. Its ecoins tab is clicked after the frame ends.
					dispatcher.Dispatch(EventGlobal.E_DeleteCharacterFromUI,characterBuildModel);
					dispatcher.Dispatch(EventGlobal.E_UIHideItemUpgradePopup);
					dispatcher.Dispatch(EventGlobal.E_UIInventoryHide);
					dispatcher.Dispatch(EventGlobal.E_UIShopScreenShow);
					CoroutineExecutor.instance.Execute(open_ecoins_in_shop());
				}
			}

			});

		// Runs last, after the item fields used above have been read.
		EnchantUpdate();

	}

	/// <summary>
	/// Pays the item's iridium cost and runs action once it is paid. With enough iridium it
	/// subtracts the cost and saves. Otherwise it values money at the Balance.moneyToIrridium rate,
	/// read with 50 as the second argument. It then either offers to cover the shortfall with money
	/// or, if that is not enough either, sends the player to the shop.
	/// </summary>
	void BuyConverter(System.Action action)
	{
		if (characterBuildModel.iridium < itemModel.iridiumToUpdate)
		{
            //Если на аккаунте не хватает иридия и денег
            if ((SaveLoadDelete._user.money * BalanceManager.Instance.GetI("Balance.moneyToIrridium", 50)) + characterBuildModel.iridium < itemModel.iridiumToUpdate)
				{
						// Reached when money times the rate plus iridium is below the cost. For
						// example, rate 50, iridium 30, money 1 and cost 130 give 50 + 30 = 80,
						// which is less than 130.
						string headerText = LocalizationManager.instance.GetLocalizationText ("ui.shop.NoMoreMoney");
						string bodyText = LocalizationManager.instance.GetLocalizationText ("ui.shop.BuyMoneyAtShop");

						PopUpModel ppm = new PopUpModel(PopUpModel.PopUpType.PopUpOk,
							headerText,
							bodyText, 
							result=>
							{
								// Only Ok leads to the shop; the popup is hidden in every case.
								if (result.status == PopUpReturnModel.PopUpReturn.PopUpPressOk) 
								{
                            dispatcher.Dispatch(EventGlobal.E_DeleteCharacterFromUI,characterBuildModel);
									dispatcher.Dispatch(EventGlobal.E_UIHideItemUpgradePopup);
									dispatcher.Dispatch(EventGlobal.E_UIInventoryHide);
									dispatcher.Dispatch(EventGlobal.E_UIShopScreenShow);
									dispatcher.Dispatch(EventGlobal.E_UIBorderScreenShow);
									CoroutineExecutor.instance.Execute(open_ecoins_in_shop());
								}


								dispatcher.Dispatch(EventGlobal.E_UIPopUpHide);
							});
						dispatcher.Dispatch(EventGlobal.E_UIPopUpShow, ppm);
				}
			// если на аккаунте не хватает иридия но хватает денег
				else
				{
					// The shortfall is divided by the rate and rounded up. With cost 130, iridium
					// 30, rate 50 and money 3: 180 >= 130 leads here, and (130 - 30) / 50 = 2
					// ecoins.
					int ecoins_count = (int)Mathf.Ceil((float)(itemModel.iridiumToUpdate - characterBuildModel.iridium) / (float)BalanceManager.Instance.GetI("Balance.moneyToIrridium", 50));

					string headerText = LocalizationManager.instance.GetLocalizationText ("ui.shop.NoMoreIrridium");
					string bodyText = string.Format (LocalizationManager.instance.GetLocalizationText ("ui.shop.AddEcoinsToBuy"), ecoins_count);

						PopUpModel ppm = new PopUpModel(PopUpModel.PopUpType.PopUpYesNo,
							headerText,
							bodyText, 
							result=>
							{
								if (result.status == PopUpReturnModel.PopUpReturn.PopUpPressYes)
								{
									// On Yes, all iridium is used up and the shortfall is taken
									// from money. The character entry at lastPlayedCharacterId is
									// then updated before action runs. On No nothing is charged
									// and only the popup closes.
									characterBuildModel.iridium = 0;
									SaveLoadDelete._user.money -= ecoins_count;
									SaveLoadDelete._user.characters[SaveLoadDelete._user.lastPlayedCharacterId].UpdateField(characterBuildModel);
									if (action != null)
									{
										action();
									}
								}
								dispatcher.Dispatch(EventGlobal.E_UIPopUpHide);
							});
						dispatcher.Dispatch(EventGlobal.E_UIPopUpShow, ppm);
				}
		}
		else
		{
			// Enough iridium: pay the exact cost, save it to the last played character, then
			// continue.
			characterBuildModel.iridium -= itemModel.iridiumToUpdate;
			SaveLoadDelete._user.characters[SaveLoadDelete._user.lastPlayedCharacterId].UpdateField(characterBuildModel);
			if (action != null)
			{
				action ();
			}
		}
	}

	/// <summary>
	/// Reads at most ten levels for the item's grade. Levels whose donOnly is "false" count as
	/// regular and "true" as premium, and the loop stops at the first level with any other value,
	/// including a missing key.
	/// </summary>
	void EnchantUpdate()
	{

		int totalRegularCount = 0;
		int totalPremiumCount = 0;
		for (int i = 1; i < 11; i++)
		{
			string donOnly = BalanceManager.Instance.GetS ("Enchant.Grade_" + itemModel.grade + ".EnchantLvl_" + i + ".donOnly", string.Empty);
			if (donOnly == "false")
				totalRegularCount++;
			else if (donOnly == "true")
				totalPremiumCount++;
			else
				break;
		}
        // Получить список дочерних элементов в родительском
        List<GameObject> gameObjects = new List<GameObject>();
        // Children are gathered first because destroying them while indexing would shift the
        // positions. DestroyImmediate empties the container now; Destroy would leave the old
        // children counted until the frame ends, and the coroutine's GetChild would reach them.
        for (int i = 0; i < enchantContainer.transform.childCount; i++)
        {
            gameObjects.Add(enchantContainer.transform.GetChild(i).gameObject);
        }

        // Уничтожить все дочерние элементы
        foreach (GameObject gameObject in gameObjects.ToArray())
        {
            GameObject.DestroyImmediate(gameObject);
        }

        int iterCounter = 0;
		Vector2 spacing = new Vector2 (5, 0);
		int regularCounter = 0;

		// Regular slots are placed first and premium slots after them, whatever order their levels
		// had.
		for (int i = 0; i < totalRegularCount; i++) 
		{
			GameObject element = Instantiate(enchantElement) as GameObject;
			GameObject light = Instantiate(enchantLight) as GameObject;
			element.transform.SetParent(enchantContainer.transform, false);
			light.transform.SetParent(element.transform, false);
			// Each slot is placed at half its width plus half its width and 5 per index. With
			// width 40, index 0 sits at 20 and index 2 at 20 + 2 * 20 + 2 * 5 = 70.
			element.GetComponent<RectTransform>().anchoredPosition = new Vector2 (element.GetComponent<RectTransform> ().sizeDelta.x / 2, 0) + new Vector2 (element.GetComponent<RectTransform> ().sizeDelta.x / 2, 0) * iterCounter + spacing * iterCounter;
			// Slot k is lit when k <= EnchantLvl. EnchantLvl 2 lights slots 0 to 2, and
			// regularCounter becomes 3, the number of lit slots.
			if(iterCounter + 1 <= itemModel.EnchantLvl + 1)
            {
				element.GetComponent<Image> ().sprite = EnchantedSprite;
				light.GetComponent<Image> ().enabled = true;
				regularCounter = i + 1;
			}
			else
			{
				element.GetComponent<Image> ().sprite = notEnchantedSprite;
				light.GetComponent<Image> ().enabled = true;
			}

			// The tint marks a slot as regular; premium slots get DonColor below.
			element.GetComponent<Image> ().color = notDonColor;
			iterCounter++;
		}

		for (int i = 0; i < totalPremiumCount; i++)
		{
			GameObject element = Instantiate(enchantElement) as GameObject;
			GameObject light = Instantiate(enchantLight) as GameObject;
			element.transform.SetParent(enchantContainer.transform, false);
			light.transform.SetParent(element.transform, false);
			element.GetComponent<RectTransform>().anchoredPosition = new Vector2 (element.GetComponent<RectTransform> ().sizeDelta.x / 2, 0) + new Vector2 (element.GetComponent<RectTransform> ().sizeDelta.x / 2, 0) * iterCounter + spacing * iterCounter;
			if(iterCounter + 1 <= itemModel.EnchantLvl + 1)
			{
				element.GetComponent<Image> ().sprite = EnchantedSprite;
				light.GetComponent<Image> ().enabled = true;
				// Lit premium slots keep counting on from the regular total, so regularCounter
				// stays the number of lit slots over both loops.
				regularCounter++;
			}
			else
			{
				element.GetComponent<Image> ().sprite = notEnchantedSprite;
				light.GetComponent<Image> ().enabled = false;
			}
			element.GetComponent<Image> ().color = DonColor;
			iterCounter++;
		}

		// Blinks the slot at index regularCounter - 1, the last lit one.
		StartCoroutine (animProgreassBar (regularCounter));




	}

	/// <summary>
	/// Swaps the slot at index - 1 between the enchanted and not-enchanted sprite every half second
	/// and turns its light on and off with it. The loop never ends by itself; Unity stops it when
	/// this view's object is disabled or destroyed. An index above childCount leaves no target, and
	/// the coroutine ends at once.
	/// </summary>
	IEnumerator animProgreassBar(int index)
	{
		GameObject animGameObject = null;
		Log.Write (index.ToString ());
        if (index <= enchantContainer.transform.childCount)
        {


			animGameObject = enchantContainer.transform.GetChild(index - 1).gameObject;
        }
		if (animGameObject != null) {
			while (true) {
				animGameObject.GetComponent<Image> ().sprite = EnchantedSprite;
				// Child 0 is the light instance that EnchantUpdate parented to the slot.
				if (animGameObject.transform.GetChild (0) != null && animGameObject.transform.GetChild (0).gameObject.GetComponent<Image>() != null) {
					animGameObject.transform.GetChild (0).gameObject.GetComponent<Image> ().enabled = true;
				}
				yield return new WaitForSeconds (0.5f);
				animGameObject.GetComponent<Image> ().sprite = notEnchantedSprite;
				if (animGameObject.transform.GetChild (0) != null && animGameObject.transform.GetChild (0).gameObject.GetComponent<Image>() != null) {
					animGameObject.transform.GetChild (0).gameObject.GetComponent<Image> ().enabled = false;
				}
				yield return new WaitForSeconds (0.5f);
			}
		}

	}
		
	/// <summary>
	/// Waits until the frame ends so that the shop view shown by the dispatched event can be found,
	/// then clicks its ecoins button. It runs on CoroutineExecutor rather than on this view, which
	/// the same handler hides.
	/// </summary>
	IEnumerator open_ecoins_in_shop()
	{
		yield return new WaitForEndOfFrame();
		GameObject.FindObjectOfType<UIShopView>().ecoins.onClick.Invoke();
	}


	/// <summary>
	/// Free regime: the price is shown as iridium plus upgrade time.
	/// </summary>
	private void EnableIridiumComponent()
	{
		irirdiumPanel.SetActive(true);
		timePanel.SetActive(true);
		ecoinsPanel.SetActive(false);
	}
	/// <summary>
	/// Premium regime: only the ecoins price is shown.
	/// </summary>
	private void EnableEcoinsComponent()
	{

		irirdiumPanel.SetActive(false);
		timePanel.SetActive(false);
		ecoinsPanel.SetActive(true);
	}


		/// <summary>
		/// Called from the mediator's OnRemove.
		/// </summary>
		public void RemoveView ()
	{
		
	}
}

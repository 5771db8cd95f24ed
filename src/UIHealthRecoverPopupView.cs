/*
 * Restores a character's HP from a popup, either by watching a video ad (10% of MaxHP, capped at
 * MaxHP) or by paying currency for a full refill at a price that grows with
 * charModelSingleton.timer. LoadView must run first: it fills the texts, rebinds the three buttons
 * and starts two coroutines. One coroutine polls ad availability every half second. The other
 * redraws the timer and segmented HP bar each frame until HP plus SaveLoadDelete.AddedHP reaches
 * MaxHP, then closes the popup. Both reward paths copy the model into the saved character entry
 * and dispatch a save event, and blockAdsButton links the ad callback to the polling loop.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using strange.extensions.mediation.impl;
using System;

public class UIHealthRecoverPopupView : BaseView
{
	[Inject] public CharacterBuildModel charModelSingleton { get; private set; }

	public Text restoreTitle;
	public Text restorebyAds;
	public Text restorebyPurchase;
	public Text close;
	public Text timer;

	public Text percentText;

	public Button restorebyAdsButton;
	public Button restorebyPurchaseButton;
	public Button closeButton;

	public Image icon;

	public GameObject HPBar;

	bool blockAdsButton;

    private PopUpModel PopUpdata;

	//--------------------------------------------------------------
	//--------------------------------------------------------------
	public void LoadView()
	{		
		icon.sprite = Resources.Load<Sprite>("Textures/UI/Avatars/characters_avatars/" + CharacterAvatar.Get(charModelSingleton));
		restoreTitle.text = texts.GetLocalizationText("ui.restoreHealth.title");
		restorebyAds.text = texts.GetLocalizationText("ui.restoreHealthAds");
		restorebyPurchase.text = texts.GetLocalizationText("ui.restoreHealthBuy");
		close.text = texts.GetLocalizationText("ui.close");
		timer.text = "0:0";
		percentText.text = "0%";

		// Listeners are cleared first so that calling LoadView again does not stack duplicate
		// handlers on each button.
		restorebyAdsButton.onClick.RemoveAllListeners();
		restorebyPurchaseButton.onClick.RemoveAllListeners();
		closeButton.onClick.RemoveAllListeners();

		restorebyAdsButton.onClick.AddListener(
			() => {
				SFXManager.PlaySFX("UIpressNeutral");
				
				AdColonyTest.PlayAVideo(
					() => {
						AnalyticManager.ReportEvent("ad_button_click",
						                            "ads_hp");			
					
						Log.Write("Some Action after see Ads");

						// Integer math truncates, so MaxHP 95 gives 95*10/100 = 9 HP; the clamp
						// below keeps HP from passing MaxHP.
						int count = charModelSingleton.MaxHP * 10 / 100;
						charModelSingleton.HP += count;
						if (charModelSingleton.HP > charModelSingleton.MaxHP) {
							charModelSingleton.HP = charModelSingleton.MaxHP;
						}	
						
						// CheckAds reads this flag and greys the button until unblockAdsButton
						// clears it two seconds later.
						blockAdsButton = true;
						StartCoroutine(unblockAdsButton());
						
						// The model is written into the stored character entry before the save
						// event, so the save carries the new HP.
						SaveLoadDelete._user.characters[SaveLoadDelete._user.lastPlayedCharacterId].UpdateField(charModelSingleton);
						
						dispatcher.Dispatch(EventGlobal.E_SaveProgress);
					});
			});

		restorebyPurchaseButton.onClick.AddListener(
			() => {
				SFXManager.PlaySFX("UIpressNeutral");

				TimeSpan timeLeft = charModelSingleton.timer;
				int needEcoins = 0;
				Log.Write("ts" + timeLeft.TotalSeconds);
				// The price is always a multiple of 10, and the tiers meet: up to 60 s costs 10;
				// 1860 s gives round(0.00537*1800+1) = 11, so 110; 3600 s gives 20, so 200, where
				// tier three starts; 86400 s gives 260, so 2600, where tier four starts.
				if (timeLeft.TotalSeconds <= 60) {
					needEcoins = 10;
					Log.Write("1needEcoins" + needEcoins);
				} else if (timeLeft.TotalSeconds <= 3600) {
					needEcoins = Mathf.RoundToInt(0.0053672316f * ((float)timeLeft.TotalSeconds - 60f) + 1f) * 10;
					Log.Write("2needEcoins" + needEcoins);
				} else if (timeLeft.TotalSeconds <= 86400) {
					needEcoins = Mathf.RoundToInt(0.0028985508f * ((float)timeLeft.TotalSeconds - 3600f) + 20f) * 10;
					Log.Write("3needEcoins" + needEcoins);
				} else if (timeLeft.TotalSeconds > 86400) {
					needEcoins = Mathf.RoundToInt(0.0014274692f * ((float)timeLeft.TotalSeconds - 86400f) + 260f) * 10;
					Log.Write("4needEcoins" + needEcoins);
				}

				PopUpdata = new PopUpModel(
					PopUpModel.PopUpType.PopUpYesNo,
					texts.GetLocalizationText("ui.restorehpmoney"),textString: string.Format(texts.GetLocalizationText("ui.recoverHealthByEcoins"),
					needEcoins), 
					
					yesnoFunction: ((PopUpReturnModel Result) => {
						if (Result.status == PopUpReturnModel.PopUpReturn.PopUpPressYes) {
							// With too little money nothing is deducted; the screens are switched
							// to the shop instead.
							if (SaveLoadDelete._user.money >= needEcoins) {
								SaveLoadDelete._user.money -= needEcoins;
								charModelSingleton.HP = charModelSingleton.MaxHP;
								SaveLoadDelete._user.characters[SaveLoadDelete._user.lastPlayedCharacterId].UpdateField(charModelSingleton);
								dispatcher.Dispatch(EventGlobal.E_SaveProgress);
							} else {
								dispatcher.Dispatch(EventGlobal.E_UIShopScreenShow);
								dispatcher.Dispatch(EventGlobal.E_UICityScreenHide);
								dispatcher.Dispatch(EventGlobal.E_UISelectMissionHide);
								dispatcher.Dispatch(EventGlobal.E_UIPopUpHide);
								dispatcher.Dispatch(EventGlobal.E_UIHideHealthRecoverPopup);
								dispatcher.Dispatch(EventGlobal.E_UIBorderScreenShow);

								// This runs on CoroutineExecutor rather than on this view, so it
								// does not depend on this view staying active after the hide event
								// above.
								CoroutineExecutor.instance.Execute(open_ecoins_in_shop());
							}
                        }

                        // This runs for both Yes and No, so the confirmation popup closes either
                        // way.
                        dispatcher.Dispatch(EventGlobal.E_UIPopUpHide);
						
					}), 
					
					textOnly: true);

				dispatcher.Dispatch(EventGlobal.E_UIPopUpShow, PopUpdata);
			});

		closeButton.onClick.AddListener(() => {
			SFXManager.PlaySFX("UIpressNegative");
			dispatcher.Dispatch(EventGlobal.E_UIHideHealthRecoverPopup);
		});

		StartCoroutine(UpdateTimer(timer));
		UpdateBar(HPBar, charModelSingleton.HP, charModelSingleton.MaxHP);
		StartCoroutine(CheckAds());
	}

	private IEnumerator open_ecoins_in_shop()
	{
		// The wait lets the shop shown above appear before FindObjectOfType looks for it, and then
		// its currency tab is clicked.
		yield return new WaitForEndOfFrame();

		UIShopView shopview = FindObjectOfType<UIShopView>();
		shopview.ecoins.onClick.Invoke();
	}

	//--------------------------------------------------------------
	//--------------------------------------------------------------
	public void RemoveView()
	{
		
	}

	//--------------------------------------------------------------
	//--------------------------------------------------------------
	public IEnumerator CheckAds() {
		while (true) {
			// The button is interactable with a gold label only when it is not blocked and a video
			// is ready; otherwise it is grey.
			if (!blockAdsButton && AdColony.IsVideoAvailable(AdColonyTest.defaultZone)) {
				restorebyAdsButton.interactable = true;
				restorebyAds.color = new Color32(251, 198, 69, 255);
			} else {
				restorebyAdsButton.interactable = false;
				restorebyAds.color = Color.gray;
			}

			yield return new WaitForSeconds(0.5f);
		}
	}

	//--------------------------------------------------------------
	//--------------------------------------------------------------
	public IEnumerator UpdateTimer(Text _timer)
	{
	    
		// AddedHP counts toward both the loop test and the bar. Once the sum reaches MaxHP, the
		// bar is drawn full, any confirmation popup is hidden, and this popup is hidden too.
		while (charModelSingleton.HP + SaveLoadDelete.AddedHP < charModelSingleton.MaxHP) {
			_timer.text = string.Format("{0:D2}:{1:D2}:{2:D2}", charModelSingleton.timer.Hours, charModelSingleton.timer.Minutes, charModelSingleton.timer.Seconds);
			UpdateBar(HPBar, charModelSingleton.HP + SaveLoadDelete.AddedHP, charModelSingleton.MaxHP);
			yield return null;
		}
		UpdateBar(HPBar, charModelSingleton.MaxHP, charModelSingleton.MaxHP);
        
        if (PopUpdata != null)
        {
            this.dispatcher.Dispatch(EventGlobal.E_UIPopUpHide);
        }
        
        this.dispatcher.Dispatch(EventGlobal.E_UIHideHealthRecoverPopup);

		yield return null;
	}

	public void UpdateBar(GameObject bar, float current, int max) {

		// This maps the HP fraction to the last lit child index. For example, 50% gives (int)4.5-1
		// = 3, so children 0 to 3 are shown; below about 22% the index clamps to 0, so one child
		// always stays lit.
		int count = (int)((current / max) * 9) - 1;
		if (count < 0)
		{
			count = 0;
		}
		for (int i = 0; i < bar.transform.childCount; i++) {
			if (i <= count) {
				bar.transform.GetChild(i).gameObject.SetActive(true);
			} else {
				bar.transform.GetChild(i).gameObject.SetActive(false);
			}
		}
		// Below full HP the last child is forced off, so it can light only at full HP.
		if (current < max) {
			bar.transform.GetChild(bar.transform.childCount - 1).gameObject.SetActive(false);
		}

		// The percentage is shown with one decimal; for example, 45 of 60 gives "75.0%".
		float tempPer = current * 100 / charModelSingleton.MaxHP;

		percentText.text = string.Format("{0:0.0}", tempPer) + "%";

	}
	//--------------------------------------------------------------
	//--------------------------------------------------------------

	public IEnumerator unblockAdsButton() {
		// The button is re-enabled on CheckAds' next poll after the flag clears.
		yield return new WaitForSeconds(2.0f);
		blockAdsButton = false;
	}
}

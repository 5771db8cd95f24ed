/*
 * Shows an item's enchant countdown and completes the enchant when it expires. Each frame, Update
 * looks in CharacterBuildModel.instance.item_in_upgrade for the entry keyed by this item's
 * systemName, parses its value as a start time and compares elapsed UTC time with secondsToUpdate.
 * While time remains, it shows the timer panel, resizing the shine effects when the panel first
 * turns on. On expiry, it raises EnchantLvl, refreshes the inventory view, moves the entry to
 * item_upgraded, plays the finish effect and saves.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;

public class UIInventoryItemData : MonoBehaviour {
	public Sprite notEnchantedSprite;
	public Sprite EnchantedSprite;
	public Color notDonColor;
	public Color DonColor;

	[SerializeField] private GameObject enchantFinishVFX;
	[SerializeField] private GameObject[] updateWidth;
	private ParticleSystem finishSystem;
	[SerializeField] private GameObject leftTop;
	[SerializeField] private GameObject rightBot;

	public Text countText;
	public Image icon;
	public GameObject enchantContainer;
	public GameObject enchantElement;

	public CharacterItemModel itemModel;

	public GameObject TimerPanel;
	public Text timerText;

	void Update() {
		
		bool found = false;
		// The loop runs over a ToArray copy because the expiry branch removes the entry from the
		// list during the loop.
		foreach (var elem in CharacterBuildModel.instance.item_in_upgrade.ToArray())
		{
			if (elem.key == itemModel.systemName)
			{
				found = true;
				DateTime parsedTime;
				parsedTime = new System.DateTime();
				// If the value fails to parse, parsedTime is the default DateTime, so the elapsed
				// time is huge and the enchant finishes at once.
				DateTime.TryParse(elem.value, out parsedTime);

				TimeSpan diff = DateTime.UtcNow - parsedTime;
				// For example, secondsToUpdate 3600 with 600 s elapsed shows 00:50:00; days are
				// not printed, so durations over 24 h wrap.
				TimeSpan remaining = TimeSpan.FromSeconds(itemModel.secondsToUpdate - diff.TotalSeconds);
                if (itemModel.secondsToUpdate > diff.TotalSeconds)
				{
					// The activeSelf check limits SetButtonShineSize to the moment the panel turns
					// on, because that method multiplies the current scales and would compound
					// every frame.
					if (!TimerPanel.activeSelf)
					{
						TimerPanel.SetActive(true);
                        SetButtonShineSize();                        						
					}
					itemModel.inUpgrade = true;
					timerText.text = string.Format("{0:D2}:{1:D2}:{2:D2}", remaining.Hours, remaining.Minutes, remaining.Seconds);
				}
				else
				{
                    // The level is raised before the inventory reloads, so the list shows the new
                    // level.
                    itemModel.EnchantLvl++;

					UIInventoryView inv = FindObjectOfType<UIInventoryView>();
					inv.SelectSlotByName(itemModel.systemName);
					inv.LoadInventoryList();                    

					itemModel.secondsToUpdate = 0;
					CharacterBuildModel.instance.item_in_upgrade.Remove(elem);
					CharacterBuildModel.instance.item_upgraded.Add(elem);
					itemModel.inUpgrade = false;

					if (enchantFinishVFX != null)
					{
						enchantFinishVFX.SetActive(true);
						StartCoroutine(WaitForFinishVFXDisable());
					}

					SaveLoadDelete._user.characters[SaveLoadDelete._user.lastPlayedCharacterId].UpdateField(CharacterBuildModel.instance);
					MainContextView.DispatchStrangeEvent(EventGlobal.E_SaveProgress);
				}
			}
			else
			{
				// Entries for other items also reach here; inUpgrade is reset only while this
				// item's entry has not been found.
				if (!found)
					itemModel.inUpgrade = false;
			}
			
		}
	}

    private void SetButtonShineSize()
    {
        if (leftTop == null || rightBot == null)
            return;

        // The two corner markers give the button's size. For example, width 643.5 and height 100
        // give a ratio of 6.435, and dividing by 3.2175 gives 2, which doubles each effect's X
        // scale.
        float width = Mathf.Abs(leftTop.transform.position.x - rightBot.transform.position.x);
        float height = Mathf.Abs(leftTop.transform.position.y - rightBot.transform.position.y);

        float ratio = width / height;
        float templateRatio = 3.2175f;
        ratio = ratio / templateRatio;

        for (int i = 0; i < updateWidth.Length; i++)
        {
            if (updateWidth[i] != null)
            {
                updateWidth[i].transform.localScale = new Vector3(updateWidth[i].transform.localScale.x * ratio,
                                                                    updateWidth[i].transform.localScale.y, 
                                                                    updateWidth[i].transform.localScale.z);
            }
        }

        if (enchantFinishVFX != null)
        {
            finishSystem = enchantFinishVFX.GetComponentInChildren<ParticleSystem>();
            // The shape module is a struct that writes through to its ParticleSystem, so setting
            // box on this copy widens the emission box.
            var main = finishSystem.shape;

            main.box = new Vector3(finishSystem.shape.box.x * ratio,
                                                                    finishSystem.shape.box.y,
                                                                    finishSystem.shape.box.z);
        }
    }

	public void ShowEnchantEndFX()
	{
		if (enchantFinishVFX != null)
		{
			enchantFinishVFX.SetActive(true);
			StartCoroutine(WaitForFinishVFXDisable());
		}
	}

	/// <summary>
	/// This hides the finish effect two seconds after either ShowEnchantEndFX or the expiry branch
	/// turns it on.
	/// </summary>
	private IEnumerator WaitForFinishVFXDisable()
	{
		yield return new WaitForSeconds(2.0f);
		enchantFinishVFX.SetActive(false);
	}
}

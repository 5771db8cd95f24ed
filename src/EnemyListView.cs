/*
 * Keeps one list item per tracked enemy Player in a scrollable UI group, and maps each Player to
 * the EnemyUIData on its instantiated template. LoadVeiw must run first, because it creates the
 * map and publishes the static instance. AddEnemy, RemoveEnemy and UpdatePlayerUI then add, delete
 * and refresh entries, and UpdatePlayerUI drops an entry once its HP reaches zero. The battle
 * music and the scroll Image follow the entry count. Ally_Enable and Ally_Disable tint an entry
 * cyan or red by control state, and TurnUpdatePlayer moves a glow and animation highlight to the
 * player whose turn it is.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class EnemyListView : BaseView
{
    #region Unity_Inspector
    /// <summary>
    /// Item prefab used outside networked play; templateItemPvp replaces it when
    /// NetworkingDataCacheModel reports networking.
    /// </summary>
    [SerializeField]
    private GameObject templateItemSingle;
    [SerializeField]
    private GameObject templateItemPvp;

    [SerializeField]
    private GameObject enemyGroup;
    #endregion

    public static EnemyListView instance { get; private set; }

    /// <summary>
    /// Image on this object, shown when the first entry is added and hidden when the last is
    /// removed.
    /// </summary>
    private Image scrollImage;

    /// <summary>
    /// Maps tracked players to their list items; a value may be null when the template has no
    /// EnemyUIData, so readers check values before use.
    /// </summary>
    private Dictionary<Player, EnemyUIData> dictionartPlayer;

    /// <summary>
    /// Player whose item currently has the turn highlight.
    /// </summary>
    private Player currentPlayer;

    #region Public

    public void LoadVeiw()
    {
        if (dictionartPlayer == null)
        {
            dictionartPlayer = new Dictionary<Player, EnemyUIData>();
        }
		// Refreshes entries kept from an earlier load; on the first load the map is empty and
		// nothing happens.
		UpdateUiAllPlayer();
        EnemyListView.instance = this;
        scrollImage = GetComponent<Image>();
    }

    public void RemoveView()
    {
        EnemyListView.instance = null;
    }

    public void AddEnemy(Player player)
    {
        // Ignores duplicates, dead players, and calls made before the single-player template is
        // assigned.
        if (player == null || templateItemSingle == null || dictionartPlayer.ContainsKey(player) || player.resultParams.HP <= 0)
            return;

        AIPlayer_Enemy_turret AI_turret = null;
        AIPlayer_Enemy_turret_big AI_turretBig = null;
        AI_turret = player.GetComponent<AIPlayer_Enemy_turret>();
        AI_turretBig = player.GetComponent<AIPlayer_Enemy_turret_big>();
        // A disabled turret gets no entry; when both turret components exist, only the small
        // turret's flag is checked.
        if (AI_turret != null)
        {
            if (AI_turret.disabled) return; 
        }else if(AI_turretBig != null)
        {
            if (AI_turretBig.disabled) return;
        }

        GameObject template = null;
        if (NetworkingDataCacheModel.instance.isNetworking)
        {
            template = templateItemPvp;
        }
        else
        {
            template = templateItemSingle;
        }
        GameObject enemyInstance = Instantiate(template) as GameObject;
        if (enemyInstance != null)
        {
            // After reparenting, the local transform is reset so the item sits at the group's
            // origin with unit scale.
            enemyInstance.transform.parent = enemyGroup.transform;
            enemyInstance.transform.localPosition = Vector3.zero;
            enemyInstance.transform.localRotation = Quaternion.identity;
            enemyInstance.transform.localScale = Vector3.one;

            EnemyUIData enemyData = enemyInstance.GetComponent<EnemyUIData>();
            if (enemyData != null)
            {
                SetUIData(enemyData, player);
            }
            // The entry is added even when enemyData is null.
            dictionartPlayer.Add(player, enemyData);

			if(!scrollImage.enabled){
				scrollImage.enabled = true;
			}
			
			if(player.isUnderControl){
				Ally_Enable(player);
			}

            // The count includes the new entry, so adding the third enemy (count 3) switches to
            // the tough track. Removals below three don't switch back; only an empty list changes
            // the music.
            if (dictionartPlayer.Count > 2)
            {
                SFXManager.PlayBGM("Music_tough_battle");
            }
            else
            {
                SFXManager.PlayBGM("Music_battle");
            }
        }
    }

    public void RemoveEnemy(Player player)
    {
        if (player == null || !dictionartPlayer.ContainsKey(player))
            return;

        EnemyUIData item = dictionartPlayer[player];
        if (item != null && item.gameObject != null)
        {
            GameObject.Destroy(item.gameObject);
        }
        dictionartPlayer.Remove(player);

        // The last entry is gone, so quiet music plays and the scroll image is hidden.
        if (dictionartPlayer.Count < 1)
        {
            SFXManager.PlayBGM("Music_quiet_mission");
            scrollImage.enabled = false;
        }
    }

    public void UpdatePlayerUI(Player player)
    {
        if (player == null || !dictionartPlayer.ContainsKey(player))
            return;

        // A dead player's entry is dropped instead of refreshed.
        if (player.resultParams.HP <= 0)
        {
            RemoveEnemy(player);
            return;
        }

        EnemyUIData item = dictionartPlayer[player];
        if (item != null)
        {
            item.HpText.text = player.resultParams.HP + "/" + player.resultParams.MaxHP;
            if (item.HpSlider != null)
            {
                // The slider range is set only in SetUIData's AI branch, so the value tracks HP
                // against that MaxHP.
                item.HpSlider.value = player.resultParams.HP;
            }
        }
    }

    public void Ally_Enable(Player player)
    {
        if (player == null || !dictionartPlayer.ContainsKey(player))
            return;

        EnemyUIData item = dictionartPlayer[player];
        
        if(item != null)
        {
			item.Icon.color = Color.cyan;
			item.GlowImage.color = Color.cyan;
		}
    }
    
    public void Ally_Disable(Player player)
    {
        if (player == null || !dictionartPlayer.ContainsKey(player))
            return;

        EnemyUIData item = dictionartPlayer[player];
        
        if(item != null)
        {
			item.Icon.color = Color.red;
			item.GlowImage.color = Color.red;
		}
    }

    private void SetUIData(EnemyUIData uiData, Player player)
    {
        if (uiData == null || player == null)
            return;

        uiData.PlayerBinding = player;

        uiData.HpText.text = player.resultParams.HP + " / " + player.resultParams.MaxHP;

        AIPlayer AI = player.GetComponent<AIPlayer>();

        // When not flagged as a bot, AI-driven enemies get the AI avatar, a slider spanning 0 to
        // MaxHP that starts full, and a tutorial event. Other enemies get their avatar, level,
        // colors and name from characterBuildModel.
        if (!networkCache.isBot && AI != null)
        {
            uiData.Icon.sprite = AI.avatar;

            if (uiData.HpSlider != null)
            {
                uiData.HpSlider.minValue = 0;
                uiData.HpSlider.maxValue = player.resultParams.MaxHP;
                uiData.HpSlider.value = uiData.HpSlider.maxValue;
            }
            UITutorialModel model = new UITutorialModel("TutorialEnemy", 12);
            dispatcher.Dispatch(EventGlobal.E_TutorialEnemy, model);
        }
        else
        {
            if (player.characterBuildModel != null)
            {
                Sprite avatar = Resources.Load<Sprite>("Textures/UI/Avatars/characters_avatars/" + CharacterAvatar.Get(player.characterBuildModel));
                if (avatar != null)
                {
                    uiData.Icon.sprite = avatar;
                }
                uiData.LevelText.text = player.characterBuildModel.lvl.ToString();
                uiData.GlowImage.color = player.characterBuildModel.colorPvp;
                uiData.LevelImage.color = player.characterBuildModel.colorPvp;
                uiData.NameText.text = player.characterBuildModel.characterName;
                // Keeps the first nine characters, so a 12-character name becomes its first 9.
                if (uiData.NameText.text.Length > 9)
                {
                    uiData.NameText.text = uiData.NameText.text.Remove(9, uiData.NameText.text.Length - 9);
                }
            }
        }
    }

    public Player[] GetPlayers()
    {
        // Returns a copy, so callers can't change the map through it.
        var players = new Player[dictionartPlayer.Keys.Count];
        dictionartPlayer.Keys.CopyTo(players, 0);
        return players;
    }

    public void UpdateUiAllPlayer()
	{
		// Keys are copied first because UpdatePlayerUI may call RemoveEnemy, and removing from a
		// Dictionary while enumerating it throws InvalidOperationException.
		var players = new Player[dictionartPlayer.Count];
		dictionartPlayer.Keys.CopyTo(players, 0);
		for(int i = 0; i < players.Length; i++)
		{
			if(players != null && dictionartPlayer.ContainsKey(players[i]))
			{
				UpdatePlayerUI(players[i]);
				if(players[i].isUnderControl){
					Ally_Enable(players[i]);
				}else{
					Ally_Disable(players[i]);
				}
			}
		}
	}

    public void TurnUpdatePlayer(Player player)
    {
        // Clears the previous highlight; the gameObject check skips a player that Unity has
        // destroyed.
        if (currentPlayer != null 
            && currentPlayer.gameObject != null
            && dictionartPlayer.ContainsKey(currentPlayer))
        {
            EnemyUIData prevData = dictionartPlayer[currentPlayer];
            if (prevData != null)
            {
                prevData.GlowImage.enabled = false;
                prevData.Animator.enabled = false;
            }
        }


        // An untracked player leaves currentPlayer unchanged, so the old highlight is cleared but
        // nothing new is lit.
        if (player == null || !dictionartPlayer.ContainsKey(player))
            return;

        EnemyUIData data = dictionartPlayer[player];
        if (data != null)
        {
            data.GlowImage.enabled = true;
            data.Animator.enabled = true;
        }

        currentPlayer = player;
    }
    #endregion
}

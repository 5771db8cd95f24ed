/*
 * Lists saved characters and handles resuming. On enable it clears the old rows, rebuilds one row
 * per saved character a frame later, and wires back to the main menu. ResumeGame sends a packet
 * and polls a static buffer in MainMenuUIManager for the reply. If the reply reports zero
 * characters, it returns to the main menu.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class ResumeGameUIManager : MonoBehaviour {

    public ResumeGamePacket_03 packetData;

    public GameObject Content, CharacterInfoPrefab, ConfirmDeletePrefab, MainMenu;
    public Button BackButton;

    private ResumeGamePacket_03 packet_resumeGame;

    public void OnEnable()
    {
        // The count is taken up front. Destroy is deferred to the end of the frame, so the indices
        // stay valid throughout the loop.
        int count = transform.GetChild(1).GetChild(1).GetChild(0).childCount;
        for (int i = 0; i < count; i++)
        {
            Destroy(transform.GetChild(1).GetChild(1).GetChild(0).GetChild(i).gameObject);
        }

        StartCoroutine(LoadCharacters());

        BackButton.onClick.RemoveAllListeners();
        BackButton.onClick.AddListener(() => 
        {
            UIManager.instance.ChangeScr(this.gameObject, UIManager.instance.mainMenu, false);
        });

        packetData = null;
    }

    public IEnumerator LoadCharacters()
    {
        // Waiting until the end of the frame lets the rows destroyed in OnEnable disappear before
        // new ones are added.
        yield return new WaitForEndOfFrame();
        SaveLoadDelete.Load(GlobalData.userName);

        // Height is reset to 0 and each row adds 320. Row i sits at -170 - 320i, so with 3
        // characters rows sit at -170, -490 and -810, and the height is 960.
        Content.GetComponent<RectTransform>().sizeDelta = new Vector2(Content.GetComponent<RectTransform>().sizeDelta.x, 0);

        for (int i = 0; i < SaveLoadDelete._user.characters.Count; i++)
        {
            GameObject characterInfo = GameObject.Instantiate(CharacterInfoPrefab);
            characterInfo.transform.SetParent(Content.transform, false);
            Content.GetComponent<RectTransform>().sizeDelta += new Vector2(0, 320);
            characterInfo.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -170f - 320 * i);
            characterInfo.transform.GetChild(1).GetComponent<Text>().text = SaveLoadDelete._user.characters[i].characterName;
            characterInfo.transform.GetChild(2).GetChild(0).GetComponent<Text>().text = SaveLoadDelete._user.characters[i].lvl.ToString();

            // Player_ID is the row's index into the saved characters list.
            characterInfo.GetComponent<CharSelect>().Player_ID = i;
        }
    }

    public void ResumeGame()
    {
        packet_resumeGame = new ResumeGamePacket_03();
        packet_resumeGame.SendPacket();
        StartCoroutine(ResumeGameWaitForAnswer());
    }

    IEnumerator ResumeGameWaitForAnswer()
    {
        while (MainMenuUIManager.resumeGame_buffer == string.Empty)
        {
            yield return new WaitForSeconds(0.1f);
        }

        packet_resumeGame.reciveBuffer = MainMenuUIManager.resumeGame_buffer;
        packet_resumeGame.RecivePacket();

        UIManager.instance.ChangeScr(this.gameObject, UIManager.instance.ResumeGame, false);
        packetData = packet_resumeGame;
        // The buffer is cleared so the next resume request waits for a fresh reply.
        MainMenuUIManager.resumeGame_buffer = string.Empty;
        if(packetData.charsCount == 0)
        {
            UIManager.instance.ChangeScr(this.gameObject, UIManager.instance.mainMenu, false);
        }
    }
}

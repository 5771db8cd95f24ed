/*
 * Drives one entry in the character list on the resume screen: clicking it selects that character
 * and opens the game menu, and its DeleteChar button asks for confirmation before removing the
 * character from the locally saved user and saving. Player_ID serves both as the selected player
 * id and as the index into SaveLoadDelete._user.characters. Two coroutines poll static string
 * buffers every 0.1 seconds and hand the text to packet objects once it arrives.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CharSelect : MonoBehaviour
{

    /// <summary>
    /// An empty string means no reply has arrived yet; WaitForCharDel waits on this value and
    /// CharSelectWaitForAnswer on charSelect_buffer.
    /// </summary>
    public static string charDelResult = string.Empty;
    public int Player_ID;
    DeleteCharPacket_19 delCharPacket;
    public bool WaitForAnswer;
    public static string charSelect_buffer = string.Empty;
    CharSelectPacket_04 packet_charSelect;

    void OnEnable()
    {
        // Only the row's own click listeners are reset here; the dialog's Cancel and Confirm
        // listeners are reset each time the dialog opens.
        GetComponent<Button>().onClick.RemoveAllListeners();
        GetComponent<Button>().onClick.AddListener(() =>
        {
            Log.Write("Player_ID=" + Player_ID);
            this.SelectChar();
        });

        transform.FindChild("DeleteChar").GetComponent<Button>().onClick.AddListener(() =>
        {

            // While a delete reply is pending, further clicks on DeleteChar are ignored.
            if (WaitForAnswer)
            {
                return;
            }

            UIManager.instance.ResumeGame.GetComponent<ResumeGameUIManager>().ConfirmDeletePrefab.SetActive(true);

            UIManager.instance.ResumeGame.GetComponent<ResumeGameUIManager>().ConfirmDeletePrefab.transform.FindChild("Cancel").GetComponent<Button>().onClick.RemoveAllListeners();
            UIManager.instance.ResumeGame.GetComponent<ResumeGameUIManager>().ConfirmDeletePrefab.transform.FindChild("Cancel").GetComponent<Button>().onClick.AddListener(() =>
            {
                UIManager.instance.ResumeGame.GetComponent<ResumeGameUIManager>().ConfirmDeletePrefab.SetActive(false);
            });

            UIManager.instance.ResumeGame.GetComponent<ResumeGameUIManager>().ConfirmDeletePrefab.transform.FindChild("Confirm").GetComponent<Button>().onClick.RemoveAllListeners();
            UIManager.instance.ResumeGame.GetComponent<ResumeGameUIManager>().ConfirmDeletePrefab.transform.FindChild("Confirm").GetComponent<Button>().onClick.AddListener(() =>
            {
                UIManager.instance.ResumeGame.GetComponent<ResumeGameUIManager>().ConfirmDeletePrefab.SetActive(false);

                // Player_ID is used as a list index, so it must be below characters.Count; e.g.
                // with three characters and Player_ID 1, the second is removed and the former
                // third moves to index 1.
                SaveLoadDelete._user.characters.RemoveAt(Player_ID);

                SaveLoadDelete.Save(GlobalData.userName);

                // With no characters left the screen returns to the main menu; otherwise the
                // resume screen's OnEnable runs again so it reads the shortened list.
                if (SaveLoadDelete._user.characters.Count == 0)
                {
                    UIManager.instance.ChangeScr(UIManager.instance.ResumeGame, UIManager.instance.mainMenu, false);
                }
                else
                {
                    UIManager.instance.ResumeGame.GetComponent<ResumeGameUIManager>().OnEnable();
                }
            });
        });
    }

    void SelectChar()
    {
        // The preload panel is opened before the screen change and closed after it, covering the
        // switch.
        UIManager.instance.StartScr(UIManager.instance.PreloadPanel, false);

        GlobalData.playerId = Player_ID;

        UIManager.instance.ChangeScr(UIManager.instance.ResumeGame, UIManager.instance.GameMenu, false);

        UIManager.instance.CloseScr(UIManager.instance.PreloadPanel, false);
    }

    IEnumerator CharSelectWaitForAnswer()
    {

        // Polls every 0.1 seconds; the reply is handled only once the buffer is non-empty.
        while (charSelect_buffer == string.Empty)
        {
            yield return new WaitForSeconds(0.1f);
        }

        packet_charSelect.reciveBuffer = charSelect_buffer;

        packet_charSelect.RecivePacket();
        UIManager.instance.CloseScr(UIManager.instance.PreloadPanel, false);
        UIManager.instance.ChangeScr(UIManager.instance.ResumeGame, UIManager.instance.GameMenu, false);

        // Clearing the buffer afterwards makes the next selection wait for a new reply.
        charSelect_buffer = string.Empty;
    }

    IEnumerator WaitForCharDel()
    {
        while (charDelResult == string.Empty)
        {
            yield return new WaitForSeconds(0.1f);
        }

        delCharPacket.reciveBuffer = charDelResult;

        delCharPacket.RecivePacket();

        // Either result ends the wait and hides the confirm dialog; only OK also calls ResumeGame
        // on the resume screen.
        if (delCharPacket.result == "OK")
        {
            UIManager.instance.ResumeGame.GetComponent<ResumeGameUIManager>().ResumeGame();
            WaitForAnswer = false;
            UIManager.instance.ResumeGame.GetComponent<ResumeGameUIManager>().ConfirmDeletePrefab.SetActive(false);
        }

        else
        {
            WaitForAnswer = false;
            UIManager.instance.ResumeGame.GetComponent<ResumeGameUIManager>().ConfirmDeletePrefab.SetActive(false);
        }
    }
}

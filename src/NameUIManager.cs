/*
 * Sets up the new-character name screen. Each time it is enabled, it clears character data,
 * reloads the saved user and rewires the back, social and next buttons. Next checks the typed name
 * against a pattern and against locally saved character names, then stores it and moves to the
 * gender and race screen. WaitForAnswer polls the static buffer for a server reply, and
 * cirilicCheck shows or hides a warning about Cyrillic letters.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DevToDev;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;

public class NameUIManager : MonoBehaviour {

    public Button back;
    public Button social;
    public Button next;
    public InputField name;
    public Text error;

    private CheckUserNamePacket_13 packet;
    public static string buffer = string.Empty;
    static UnityEngine.Events.UnityAction bfd;

    void OnEnable()
    {
        GlobalData.instance.ClearCharData();
        SaveLoadDelete.Load(GlobalData.userName);
        // The new character takes the next free index: with 2 saved characters, playerId becomes
        // 2.
        GlobalData.playerId = SaveLoadDelete._user.characters.Count;
        HideError();
        // OnEnable runs on every activation, so old listeners are removed first; otherwise each
        // click would fire once per earlier activation.
        back.onClick.RemoveAllListeners();
        social.onClick.RemoveAllListeners();
        next.onClick.RemoveAllListeners();

        if(GlobalData.firsttime)
        {
            back.interactable = false;
            back.gameObject.transform.GetChild(0).GetComponent<Text>().color = Color.gray;
        }
        back.onClick.AddListener(() =>
        {
            GlobalData.playerName = string.Empty;
            UIManager.instance.ChangeScr(this.gameObject, UIManager.instance.mainMenu, false);
        });
        social.onClick.AddListener(() =>
        {
        });
        next.onClick.AddListener(() => 
        {
            if (name.text != string.Empty)
            {
                    // The first character must be a letter, followed by 2 to 19 letters or digits,
                    // so 3 to 20 in all, in either case. For example "abc" passes, while "ab" and
                    // "1abc" fail.
                    if (Regex.IsMatch(name.text, "^[a-z][a-z0-9]{2,19}$", RegexOptions.IgnoreCase))
                    {
                        bool nameTaken = false;
                        foreach (CharacterBuildModel character in SaveLoadDelete._user.characters)
                        {
                            Log.Write(character.characterName);
                            // This is an exact, case-sensitive match and is skipped on a first
                            // run. The loop does not stop at a match, so every saved name is still
                            // logged.
                            if (character.characterName == name.text && !GlobalData.firsttime)
                            {
                                error.text = "Name already exist!";
                                nameTaken = true;
                            }
                        }
                        if (!nameTaken)
                        {
                                GlobalData.playerName = name.text;
                                UIManager.instance.ChangeScr(this.gameObject, UIManager.instance.ChoseGenderAndRace, false);

                        }
                        else
                        {
                            nameTaken = false;
                            error.enabled = true;
                        }


                    }
                    else
                    {
                        error.text = "Wrong name! Insert 3 to 20 characters and numbers only! First one have not to be a number";
                        error.enabled = true;
                    }
            }
            else
            {
                error.text = "You didn't input your name!";
                error.enabled = true;
            }
        });
    }
    IEnumerator WaitForAnswer()
    {
        // Checks the buffer every 0.1 s with no timeout, until other code writes a reply into it.
        while (buffer == string.Empty)
        {
            yield return new WaitForSeconds(0.1f);
        }
        packet.reciveBuffer = buffer;
        packet.RecivePacket();
        if (packet.result.Equals("OK"))
        {
            GlobalData.playerName = name.text;
            UIManager.instance.ChangeScr(this.gameObject, UIManager.instance.ChoseGenderAndRace, false);
            // The buffer is cleared on both branches so the next wait blocks again.
            buffer = string.Empty;
            yield break;
        }
        else
        {
            error.text = "Name already exist!";
            error.enabled = true;
            buffer = string.Empty;
            yield break;
        }
    }

    public void cirilicCheck()
    {
        // Reads the text through the child hierarchy rather than the name field.
        string val = transform.GetChild(1).FindChild("InputField").GetComponent<InputField>().text;
        Log.Write("OnChange invoked. val: " + val);

        // The range а-я with IgnoreCase matches lowercase and uppercase Cyrillic letters.
        if (Regex.IsMatch(val, @"[а-я]", RegexOptions.IgnoreCase))
        {
            error.text = "Use only English letters!";
            error.enabled = true;
        }
        else
        {
            // Hides the error only when it is this Cyrillic warning, so other validation messages
            // stay visible.
            if (!Regex.IsMatch(val, @"[а-я]", RegexOptions.IgnoreCase) && error.text == "Use only English letters!")
            {
                error.enabled = false;
            }
        }


    }
    public void HideError()
    {
        error.enabled = false;
    }
}

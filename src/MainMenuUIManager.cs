/*
 * Runs the main menu. On enable it shows the base and border screens and sends first-time users to
 * the user-name screen. Otherwise it saves the user locally and through iCloudUseExample, wires
 * the option, exit, resume and new-game buttons, enables resume from the saved user's character
 * count and starts the button animation. Two coroutines poll static string buffers every 0.1
 * seconds, parse the text into packets, then reset the buffer to empty.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;


using System.Runtime.CompilerServices;


public class MainMenuUIManager : MonoBehaviour {

    public Button option;
    public Button exit;
    public Button resumeGame;
    public Button newGame;
    WWW www;

    private ResumeGamePacket_03 packet_resumeGame;
    public static string resumeGame_buffer = string.Empty;
    private CharCountPacket_12 packet_charCount;
	public static string charcount_buffer = string.Empty;


    /// <summary>
    /// Clears GlobalData's character data, then opens the resume screen.
    /// </summary>
    private void ResumeGame()
    {
        GlobalData.instance.ClearCharData();
        UIManager.instance.ChangeScr(gameObject, UIManager.instance.ResumeGame);

    }

    /// <summary>
    /// Waits until the static buffer is non-empty, then copies it into the resume packet, parses
    /// it, opens the resume screen and hands that screen the parsed packet. Clearing the buffer
    /// last makes the next call wait for a fresh reply.
    /// </summary>
    private IEnumerator ResumeGameWaitForAnswer()
    {
        while (resumeGame_buffer == string.Empty)    // пока буфер ничего не принял - ждем
        {
            yield return new WaitForSeconds(0.1f);
        }
        packet_resumeGame.reciveBuffer = resumeGame_buffer; // как только принял значение - отдаем
        packet_resumeGame.RecivePacket();
        UIManager.instance.ChangeScr(gameObject, UIManager.instance.ResumeGame);
        UIManager.instance.ResumeGame.GetComponent<ResumeGameUIManager>().packetData = packet_resumeGame;
        resumeGame_buffer = string.Empty;
    }

    void OnEnable()
    {

        UIManager.instance.BaseScreen.SetActive(true);
        UIManager.instance.BorderScreen.SetActive(true);
		
		// A first run goes straight to the user-name screen, before anything is saved or any
		// button is wired.
		if (GlobalData.firsttime)
		{
			UIManager.instance.ChangeScr(gameObject, UIManager.instance.userName);
			return;
		}




		SaveLoadDelete.Save(GlobalData.userName);
		GlobalData.instance.gameObject.GetComponent<iCloudUseExample>().SetBytes(GlobalData.userName);
		option.onClick.RemoveAllListeners();
        exit.onClick.RemoveAllListeners();
        resumeGame.onClick.RemoveAllListeners();
        newGame.onClick.RemoveAllListeners();

        option.onClick.AddListener(delegate()
        {
            UIManager.instance.ChangeScr(gameObject, UIManager.instance.options);
            UIManager._optionParent = UIManager.OptionParent.ManeMenu;
        });

        exit.onClick.AddListener(delegate()
        {
            // Both names are cleared before the logout packet is sent and the login screen is
            // opened.
            GlobalData.playerName = string.Empty;
            GlobalData.userName = string.Empty;
            LogOutPacket_17 lop = new LogOutPacket_17();
            lop.SendPacket();
            UIManager.instance.ChangeScr(gameObject, UIManager.instance.loginMenu);
        });

        resumeGame.onClick.AddListener(delegate()
        {
            ResumeGame();
        });

        newGame.onClick.AddListener(delegate()
        {
            GlobalData.instance.ClearCharData();
            UIManager.instance.ChangeScr(gameObject, UIManager.instance.userName);
        });

		GetCharCountResult();
        StartCoroutine(ShowButton());
    }
	
	void GetCharCountResult()
	{
		// Reads the locally saved user. A character count of 1 or more enables resume with a
		// light-blue label, and a count of 0 disables it with a grey label.
		if(SaveLoadDelete._user.characters.Count>0)
		{
			Log.Write("User Has Characters");
			resumeGame.interactable = true;
			resumeGame.transform.GetChild(0).GetComponent<Text>().color = new Color32(188, 226, 249, 255);
		}
		else
		{
            Log.Write("User didn't Has Characters");
			resumeGame.interactable = false;
			resumeGame.transform.GetChild(0).GetComponent<Text>().color = Color.gray;
		}
	}

	private IEnumerator LoginWaitForAnswer()
	{
		while (charcount_buffer == string.Empty)	// пока буфер ничего не принял - ждем
		{
			yield return new WaitForSeconds(0.1f);
		}
		packet_charCount.reciveBuffer = charcount_buffer;	// как только принял значение - отдаем
		packet_charCount.RecivePacket();

        

		// Only the result "OK" counts as having characters, and any other value disables resume.
		// Both branches clear the buffer for the next wait.
		if (packet_charCount.result == "OK")
		{
            Log.Write("User Has Characters");

            charcount_buffer = string.Empty;
			resumeGame.interactable = true;
			resumeGame.transform.GetChild(0).GetComponent<Text>().color = new Color32(188, 226, 249, 255);
		}
		else
		{
            Log.Write("User didn't Has Characters");

			charcount_buffer = string.Empty;
			resumeGame.interactable = false;
		    resumeGame.transform.GetChild(0).GetComponent<Text>().color = Color.gray;
		}
	}
    /// <summary>
    /// Waits for the end of the frame, then sets the parent animator's showButton flag.
    /// </summary>
    IEnumerator ShowButton()
    {
        yield return new WaitForEndOfFrame();
        transform.parent.GetComponent<Animator>().SetBool("showButton", true);
    }
}

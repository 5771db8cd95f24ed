/*
 * Drives the login screen. Credentials reach the rest of the program by one of two paths. Login
 * and Register send a packet, then a coroutine polls a static buffer until a reply string appears.
 * The buttons wired in OnEnable instead load or save a local record through SaveLoadDelete, keyed
 * by email. On success each path keeps or clears the remembered email in PlayerPrefs, depending on
 * the Panel/Toggle child, and switches to the main menu through UIManager; on failure it shows
 * errorText.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Text.RegularExpressions;

public class LoginMenuUIManager : MonoBehaviour {

    public InputField Email;
    public InputField Password;
    public Button EnterButton;
    public Button RegisterButton;
    public Button Exit;
    public Toggle autoEnter;
    public Text errorText;

    private LoginPacket_01 packet_login;
    private RegisterPacket_02 packet_reg;

    /// <summary>
    /// Reply strings for the pending login and register packets. Empty means no reply yet, and each
    /// wait coroutine clears its buffer after handling a reply so the next wait blocks again.
    /// </summary>
    public static string login_buffer = string.Empty;
    public static string register_buffer = string.Empty;
    static UnityEngine.Events.UnityAction bev;

    /// <summary>
    /// Sends the credentials without local validation and starts polling. LoginWaitForAnswer reads
    /// the reply into the same packet_login instance created here.
    /// </summary>
    private void Login(string email, string pass)
    {
        packet_login = new LoginPacket_01();
        packet_login.email = email;
        packet_login.password = pass;
        packet_login.SendPacket();
        StartCoroutine(LoginWaitForAnswer());
    }

    private IEnumerator LoginWaitForAnswer()
    {
        // Checks every 0.1 s and has no timeout, so it keeps waiting while the buffer stays empty.
        while (login_buffer == string.Empty)
        {
            yield return new WaitForSeconds(0.1f);
        }
        packet_login.reciveBuffer = login_buffer;
        packet_login.RecivePacket();

        if (packet_login.result == "OK")
        {
            GlobalData.userName = packet_login.email;
            // The remember-me toggle is found by child path, not through autoEnter. When it is on,
            // the email is kept and any stored password is dropped; when it is off, both keys are
            // cleared.
            if (base.transform.FindChild("Panel").FindChild("Toggle").GetComponent<Toggle>().isOn)
            {
                PlayerPrefs.SetString("email", packet_login.email);
                PlayerPrefs.DeleteKey("pass");
            }
            else
            {
                PlayerPrefs.DeleteKey("email");
                PlayerPrefs.DeleteKey("pass");
            }

            UIManager.instance.ChangeScr(gameObject, UIManager.instance.mainMenu);
            login_buffer = string.Empty;
        }
        else
        {
            errorText.text = "No such user or wrong email/password!";
            errorText.enabled = true;
            login_buffer = string.Empty;
        }
    }

    private void Register(string email, string pass)
    {
        if (!Regex.IsMatch(email, @"^(?("")("".+?(?<!\\)""@)|(([0-9a-z]((\.(?!\.))|[-!#\$%&'\*\+/=\?\^`\{\}\|~\w])*)(?<=[0-9a-z])@))(?(\[)(\[(\d{1,3}\.){3}\d{1,3}\])|(([0-9a-z][-\w]*[0-9a-z]*\.)+[a-z0-9][\-a-z0-9]{0,22}[a-z0-9]))$", RegexOptions.IgnoreCase))
        {
            errorText.text = "Invalid email! Example: example@gmail.com";
            errorText.enabled = true;
            return;
        }
        else if (!Regex.IsMatch(pass, @"^[a-z0-9]{6,20}$", RegexOptions.IgnoreCase))
        {
            errorText.text = "Invalid password! You can enter a-z characters and 0-9 numbers only! It have to be 6-20 symbols length.";
            errorText.enabled = true;
            return;
        }
        packet_reg = new RegisterPacket_02();
        packet_reg.email = email;
        packet_reg.password = pass;
        packet_reg.SendPacket();
        StartCoroutine(RegisterWaitForAnswer());
    }

    private IEnumerator RegisterWaitForAnswer()
    {
        while (register_buffer == string.Empty)
        {
            yield return new WaitForSeconds(0.1f);
        }
        packet_reg.reciveBuffer = register_buffer;
        packet_reg.RecivePacket();

        if (packet_reg.result == "OK")
        {
            if (base.transform.FindChild("Panel").FindChild("Toggle").GetComponent<Toggle>().isOn)
            {
                PlayerPrefs.SetString("email", packet_reg.email);
                PlayerPrefs.DeleteKey("pass");
            }
            else
            {
                PlayerPrefs.DeleteKey("email");
                PlayerPrefs.DeleteKey("pass");
            }
            UIManager.instance.ChangeScr(gameObject, UIManager.instance.mainMenu);
            register_buffer = string.Empty;
        }
        else
        {
            Log.Write("Register failed!");

            // Unlike the login path, the reply's result text itself is shown as the error.
            errorText.text = packet_reg.result;
            errorText.enabled = true;
            register_buffer = string.Empty;
        }
    }

    /// <summary>
    /// Joins the email and password text from the second child's input fields and searches it for
    /// any letter in the range а to я, ignoring case. It hides errorText only when the shown
    /// message is its own, so other errors stay visible.
    /// </summary>
    public void cirilicCheck()
    {
        string val=this.transform.GetChild(1).FindChild("EmailInputField").GetComponent<InputField>().text+this.transform.GetChild(1).FindChild("PasswordInputField").GetComponent<InputField>().text;
        Log.Write("OnChange invoked.");
        if (Regex.IsMatch(val, @"[а-я]", RegexOptions.IgnoreCase))
        {
            errorText.text = "Use only English letters!";
            errorText.enabled = true;
        }
        else if (!Regex.IsMatch(val, @"[а-я]", RegexOptions.IgnoreCase) && errorText.text == "Use only English letters!")
        {
            errorText.enabled = false;
        }
    }

    void OnEnable()
    {
        errorText.text = string.Empty;
        errorText.enabled = false;

        // Clearing listeners first stops repeated enables from stacking duplicate handlers on each
        // button.
        EnterButton.onClick.RemoveAllListeners();
        RegisterButton.onClick.RemoveAllListeners();
        Exit.onClick.RemoveAllListeners();

        EnterButton.onClick.AddListener(delegate()
        {
            Log.Write("Trying To login");
            // Success on this path depends only on whether the record loaded for this email has a
            // non-null name.
            SaveLoadDelete.Load(Email.text);
            if (SaveLoadDelete._user.name != null)
            {
                GlobalData.userName = Email.text;
                if (base.transform.FindChild("Panel").FindChild("Toggle").GetComponent<Toggle>().isOn)
                {
                    PlayerPrefs.SetString("email", Email.text);
                    PlayerPrefs.DeleteKey("pass");
                }
                else
                {
                    PlayerPrefs.DeleteKey("email");
                    PlayerPrefs.DeleteKey("pass");
                }
                UIManager.instance.ChangeScr(gameObject, UIManager.instance.mainMenu);
            }
            else
            {
                errorText.text = "No such user or wrong email/password!";
                errorText.enabled = true;
            }
            Log.Write(SaveLoadDelete._user.name);
            Log.Write(SaveLoadDelete._user.language);
        });

        RegisterButton.onClick.AddListener(delegate()
        {
            Log.Write("Trying to register");

            // The user name is set and the record saved before the check below, so both happen
            // even when the failure branch runs.
            GlobalData.userName = Email.text;
            SaveLoadDelete.Save(Email.text);
            if (Email.text != null)
            {
                if (base.transform.FindChild("Panel").FindChild("Toggle").GetComponent<Toggle>().isOn)
                {
                    PlayerPrefs.SetString("email", Email.text);
                    PlayerPrefs.DeleteKey("pass");
                }
                else
                {
                    PlayerPrefs.DeleteKey("email");
                    PlayerPrefs.DeleteKey("pass");
                }

                UIManager.instance.ChangeScr(gameObject, UIManager.instance.mainMenu);
            }

            else
            {
                Log.Write("Register failed!");
                errorText.text = "Register failed!";
                errorText.enabled = true;
            }
        });

        Exit.onClick.AddListener(delegate()
        {
        });
    }
}

/*
 * Sets the mode to PVP on each enable and wires back to the game menu.
 */
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class PvPMissionUIManager : MonoBehaviour {

    public Button back;

    private void OnEnable()
    {
        GlobalData.gameMode = GameMode.PVP;
        back.onClick.RemoveAllListeners();
        back.onClick.AddListener(() =>
        {
            UIManager.instance.ChangeScr(this.gameObject, UIManager.instance.GameMenu, false);
        });
    }
}

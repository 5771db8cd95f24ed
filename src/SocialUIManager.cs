/*
 * Each time this screen is enabled, its back button is wired to a UIManager screen change to the
 * main menu.
 */
using UnityEngine;
using UnityEngine.UI;

public class SocialUIManager : MonoBehaviour
{
    public Button back;

    private void OnEnable()
    {
        // Clearing first stops repeated enables from stacking duplicate click handlers.
        back.onClick.RemoveAllListeners();
        back.onClick.AddListener(() =>
        {
            UIManager.instance.ChangeScr(gameObject, UIManager.instance.mainMenu, false);
        });
    }
}

/*
 * Controls an in-game menu driven by an Animator bool named Open, plus options and load panels
 * created from prefabs under the Canvas. ToggleMenu flips the menu only from a settled open or
 * closed state, and Update closes an open menu when a touch ends off the UI. OptionsMenu and
 * LoadMenu each toggle their own panel, finding it again by the name they gave it.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class MenuOld : MonoBehaviour {

    bool animationPlaying;
    public bool menuShown;

    public GameObject optionsPrefab;
    bool optionsShown;

    public GameObject loadPrefab;
    bool loadShown;

    void Update () {
        if (menuShown && Input.touchCount>0) {
            // Only the most recent touch is checked, and only on the frame it ends; touches over
            // UI elements are left to those elements.
            if (Input.GetTouch(Input.touchCount - 1).phase == TouchPhase.Ended) {
                if (!EventSystem.current.IsPointerOverGameObject(Input.GetTouch(Input.touchCount - 1).fingerId)) {
                    ToggleMenu();
                }
            }
        }
    }

    public void ToggleMenu() {
        if (!menuShown) {
            // Taps that arrive while the animator is between states are ignored, because neither
            // state name matches, so menuShown never runs ahead of the animation.
            if(GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Base Layer.MenuClose")) {
                GetComponent<Animator>().SetBool("Open", true);
                menuShown = true;
            }
        } else
        if (menuShown) {
            if(GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Base Layer.MenuOpen")) {
                GetComponent<Animator>().SetBool("Open", false);
                menuShown = false;
            }
        }
    }

    public void OptionsMenu() {
        // The flag makes a second call destroy the panel instead of creating another.
        if (!optionsShown) {
            optionsShown = true;
            GameObject options = Instantiate(optionsPrefab, optionsPrefab.transform.position, optionsPrefab.transform.rotation) as GameObject;

            // Parented with worldPositionStays false, so the RectTransform values set below are
            // relative to the Canvas. The fixed name lets GameObject.Find locate the panel when it
            // is destroyed.
            options.transform.SetParent(GameObject.Find("Canvas").transform, false);
            options.name = "Options";

            options.GetComponent<RectTransform>().localScale = new Vector3(1f, 1f, 1f);

            options.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 0f);
            options.GetComponent<RectTransform>().sizeDelta = new Vector2(0f, 0f);
            // The first child gets a fixed offset and size, and the Credits child is hidden.
            options.transform.GetChild(0).GetComponent<RectTransform>().anchoredPosition = new Vector2(-42f, -24f);
            options.transform.GetChild(0).GetComponent<RectTransform>().sizeDelta = new Vector2(2593f, 96f);
            options.transform.FindChild("Credits").gameObject.SetActive(false);
            options.SetActive(true);

            options.transform.FindChild("SaveAndExit").GetComponent<Button>().onClick.RemoveAllListeners();
            // Closing through the panel's own button also clears the flag, so the next call
            // creates a fresh panel.
            options.transform.FindChild("SaveAndExit").GetComponent<Button>().onClick.AddListener(delegate () {
                Destroy(GameObject.Find("Options"));
                optionsShown = false;
            });
        } else {
            Destroy(GameObject.Find("Options"));
            optionsShown = false;
        }
    }

    /// <summary>
    /// Follows the same pattern as OptionsMenu, with the panel named LoadMenu and closed by its
    /// Back button.
    /// </summary>
    public void LoadMenu() {
        if (!loadShown) {
            loadShown = true;
            GameObject load = Instantiate(loadPrefab, loadPrefab.transform.position, loadPrefab.transform.rotation) as GameObject;

            load.transform.SetParent(GameObject.Find("Canvas").transform, false);
            load.name = "LoadMenu";

            load.GetComponent<RectTransform>().localScale = new Vector3(1f, 1f, 1f);

            load.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 0f);
            load.GetComponent<RectTransform>().sizeDelta = new Vector2(0f, 0f);
            load.transform.GetChild(0).GetComponent<RectTransform>().anchoredPosition = new Vector2(-42f, -24f);
            load.transform.GetChild(0).GetComponent<RectTransform>().sizeDelta = new Vector2(2593f, 96f);
            load.SetActive(true);

            load.transform.FindChild("Back").GetComponent<Button>().onClick.RemoveAllListeners();
            load.transform.FindChild("Back").GetComponent<Button>().onClick.AddListener(delegate () {
                Destroy(GameObject.Find("LoadMenu"));
                loadShown = false;
            });
        } else {
            Destroy(GameObject.Find("LoadMenu"));
            loadShown = false;
        }
    }

    public void Exit() {
        // The scene is loaded by name, so StartScene must be in the build's scene list.
        SceneManager.LoadScene("StartScene");
    }
}

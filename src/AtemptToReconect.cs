/*
 * Each enable rewires the two buttons: ok closes this screen through UIManager and opens its start
 * screen together with the language screen.
 */
using UnityEngine;
using UnityEngine.UI;


    public class AtemptToReconect : MonoBehaviour
    {


        public GameObject reconScreen;
        public Button ok;
        public Button exit;

        void OnEnable()
        {
            // Cleared first so that repeated enables don't stack handlers.
            ok.onClick.RemoveAllListeners();
            exit.onClick.RemoveAllListeners();
            ok.onClick.AddListener(() =>
            {
                UIManager.instance.CloseScr(gameObject);
                UIManager.instance.StartScr(UIManager.instance.startscreen, UIManager.instance.LanguageScreen);
          
            });

            exit.onClick.AddListener(() =>
            {
            
            });


        }
    }

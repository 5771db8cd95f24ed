/*
 * Shows a one-button popup with the given text plus a fixed suffix, sliding it down while fading
 * it in. The first instance becomes the static instance, and each instance hides itself at
 * startup.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;

public class KeyRecivedMenu : MonoBehaviour {
    float lerpCoef = 0;
    public static KeyRecivedMenu instance;


    void Awake() {
        if (instance == null) instance = this;
        gameObject.SetActive(false);
    }
    public void ShowMassage(string text){
		// The object is activated before StartCoroutine, since Unity cannot start a coroutine on
		// an inactive object.
		gameObject.SetActive (true);
		lerpCoef = 0;
		string  a = " resived";
		transform.GetChild (0).FindChild ("Text").GetComponent<Text>().text = text + a;
		transform.GetChild (0).FindChild ("Button").GetComponent<Button> ().onClick.RemoveAllListeners ();
		transform.GetChild (0).FindChild ("Button").GetComponent<Button> ().onClick.AddListener (delegate() {
			gameObject.SetActive (false);
		});
		StartCoroutine (ShowAnim ());
	}
	IEnumerator ShowAnim()
	{
		RectTransform menuPos = transform.GetChild (0).GetComponent<RectTransform> ();
		CanvasGroup CG = GetComponent<CanvasGroup> ();
        while (lerpCoef < 1)
        {
            lerpCoef += Time.deltaTime;
            // Over about one second lerpCoef goes from 0 to 1, moving the panel from y 1000 to
            // 64.75 and alpha from 0 to 1.
            menuPos.anchoredPosition = Vector2.Lerp(new Vector2(0, 1000), new Vector2(0, 64.75f), lerpCoef);
            CG.alpha = lerpCoef;
            yield return new WaitForEndOfFrame();
        }
	}
}

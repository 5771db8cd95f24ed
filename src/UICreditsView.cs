/*
 * Credits screen that moves CreditsGO toward GoToPosition at MoveSpeed units per unscaled second.
 * It destroys itself when back is pressed or when the Credits countdown, in seconds, falls below
 * zero.
 */
using UnityEngine;
using UnityEngine.UI;

public class UICreditsView : BaseView {

	public GameObject CreditsGO;
    public Button back;
	public Text backText;
	public float Credits = 300;
	public float MoveSpeed = 250;
	public Vector3 GoToPosition = new Vector3(0, 7500, 0);
	public void LoadView(){
        Log.Write("LoadView UICreditsView");

		backText.text = texts.GetLocalizationText ("ui.back");

        back.onClick.RemoveAllListeners();
        back.onClick.AddListener(onAppBackButton);
    }

    public void onAppBackButton()
    {
        SFXManager.PlaySFX("UIpressNeutral");
        Destroy(this.gameObject);
    }
 

    public void RemoveView(){    
    }

	public void Update(){
		if (CreditsGO != null) {
			// MoveTowards stops at the target, so from the origin at the default 250 per second,
			// 7500 is reached after 30 seconds. The 300-second countdown keeps running after that,
			// and only while CreditsGO is assigned.
			CreditsGO.transform.localPosition = Vector3.MoveTowards (CreditsGO.transform.localPosition, GoToPosition, Time.unscaledDeltaTime * MoveSpeed);

			Credits -= Time.unscaledDeltaTime;

			if (Credits < 0) {
				Destroy (this.gameObject);
			}
		}
	}

}

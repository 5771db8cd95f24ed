/*
 * Each frame it reads the state of the Animator's base layer. Steps named Tutor_move, Tutor_scale
 * and Tutor_rotate show matching localized text. On reaching End, or at once if there is no
 * Animator, callbackEndAll runs and root is destroyed.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialScreenManager : MonoBehaviour
{
	[Header("Tutoria Images GameObjects: ")]
	public GameObject MoveImage;
	public GameObject RotateImage;
	public GameObject ScaleImage;

	public Text tutorialText;
	
	public GameObject root;

	public System.Action callbackEndAll;

	void Update ()
	{
		if (GetComponent<Animator> ()) {
			Animator _tutorAnimator = GetComponent<Animator> ();
			AnimatorStateInfo currentState = _tutorAnimator.GetCurrentAnimatorStateInfo(0);
			if (currentState.IsName ("End")) {
				if (callbackEndAll != null) {
					callbackEndAll();
					// Cleared after the call so the callback runs once, even though Update can run
					// again before the deferred Destroy takes effect.
					callbackEndAll = null;
				}
				Destroy (root);
			} else if (currentState.IsName ("Tutor_move")) {
				tutorialText.text = LocalizationManager.instance.GetLocalizationText ("ui.tutorial.move");
			} else if (currentState.IsName ("Tutor_scale")) {
				tutorialText.text = LocalizationManager.instance.GetLocalizationText ("ui.tutorial.scale");
			} else if (currentState.IsName ("Tutor_rotate")) {
				tutorialText.text = LocalizationManager.instance.GetLocalizationText ("ui.tutorial.rotate");
			}
		} else {
			if (callbackEndAll != null) {
				callbackEndAll();
				callbackEndAll = null;
			}
			Destroy (root);
		}


	}
	// Just for Animation 
	public void ExampleRotate()
	{
	}
	
	public void ExampleScale()
	{
	}
	
	public void ExampleScaleBack ()
	{
	}
}

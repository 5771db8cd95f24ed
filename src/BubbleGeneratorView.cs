/*
 * Spawns a timed stream of sphere prefabs from this object's position, each with random force,
 * gravity, size and color state. Start mirrors the force by corner, then runs the coroutine, which
 * parents each sphere under this transform.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class BubbleGeneratorView : BaseView {

	/// <summary>
	/// Start negates x_force for the Right values and y_force for the UP values.
	/// </summary>
	public enum side
    {
		LeftDown,
		RightDown,
		LeftUP,
		RightUP

    } 
	public side Side;

	[HideInInspector]
	public UIQuickTimeView.SkillColorState activeScillColorState;

	[HideInInspector]
	public Sprite[] sprites;

	[HideInInspector]
	public float x_force = 1;

	[HideInInspector]
	public float y_force = 1;

	[HideInInspector]
	public int secondsToPlay = 1;

	[HideInInspector]
	public int bubblesInSecond = 1;


	void Start() {

		if (Side == side.RightDown) {
			x_force = -x_force;
		}
		if (Side == side.LeftUP) {
			y_force = -y_force;
		}
		if (Side == side.RightUP) {
			x_force = -x_force;
			y_force = -y_force;
		}

		StartCoroutine (GenerateSpheres ());
	
	}

	private IEnumerator GenerateSpheres () {

		float t = 0.0f;

		// With secondsToPlay 2 and bubblesInSecond 4, t steps by 0.25 from 0 to 2, giving 9
		// spheres; bubblesInSecond 0 makes the step infinite, so one sphere is made.
		while (t <= secondsToPlay) {

			// The y spread is uneven: 3000 below to 5000 above the base force.
			float x_force_random = UnityEngine.Random.Range (x_force - 2000f, x_force + 2000f);
			float y_force_random = UnityEngine.Random.Range (y_force - 3000f, y_force + 5000f);

			GameObject sphere = Resources.Load ("Prefabs/UI/ParalelWorldSphere") as GameObject;
			GameObject sphereInstance = Instantiate(sphere,
				gameObject.transform.position,
				gameObject.transform.rotation) as GameObject;
            sphereInstance.GetComponent<QuickTimeEnergy>().activeSkillColorState = this.activeScillColorState;
			// The int overload of Range excludes its upper bound, so the offset is a whole number
			// from -6 to 5.
			sphereInstance.GetComponent<Rigidbody2D> ().gravityScale += UnityEngine.Random.Range (-6, 6);
			if (Side == side.LeftUP) {
				// Top corners replace gravity with the negated prefab value, dropping the random
				// offset.
				sphereInstance.GetComponent<Rigidbody2D> ().gravityScale = -sphere.GetComponent<Rigidbody2D> ().gravityScale;
			}
			if (Side == side.RightUP) {
				sphereInstance.GetComponent<Rigidbody2D> ().gravityScale = -sphere.GetComponent<Rigidbody2D> ().gravityScale;
			}
			sphereInstance.transform.SetParent (gameObject.transform);
			// sphere color
			float color_chance = UnityEngine.Random.Range (0f, 100f);
			// Thresholds give about 16% black and 28% each for green, yellow and pink; sprites
			// needs at least four entries.
			if (color_chance <= 16) {
				sphereInstance.GetComponent<QuickTimeEnergy> ().thisSkillColorState =  UIQuickTimeView.SkillColorState.black;
				sphereInstance.GetComponent<Image> ().sprite = sprites [3];
			} else if (color_chance <= 44) {
				sphereInstance.GetComponent<QuickTimeEnergy> ().thisSkillColorState =  UIQuickTimeView.SkillColorState.green;
				sphereInstance.GetComponent<Image> ().sprite = sprites [2];
			} else if (color_chance <= 72) {
				sphereInstance.GetComponent<QuickTimeEnergy> ().thisSkillColorState = UIQuickTimeView.SkillColorState.yellow;
				sphereInstance.GetComponent<Image> ().sprite = sprites [1];
			} else {
				sphereInstance.GetComponent<QuickTimeEnergy> ().thisSkillColorState = UIQuickTimeView.SkillColorState.pink;
				sphereInstance.GetComponent<Image> ().sprite = sprites [0];
			}
			float size_random = UnityEngine.Random.Range (0.7f, 1.3f);
			sphereInstance.transform.localScale = new Vector3 (size_random, size_random, size_random);
			sphereInstance.GetComponent<Rigidbody2D> ().AddRelativeForce (new Vector2 (x_force_random, y_force_random));
			t += 1.0f / bubblesInSecond;
			yield return new WaitForSeconds (1.0f / bubblesInSecond);
		}
		yield return new WaitForSeconds (1f);

	}
}

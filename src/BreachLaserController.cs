/*
 * Animates a LineRenderer laser in three phases: the front extends along the firing vector, the
 * beam holds while its texture scrolls, then the tail follows and the object is destroyed. Update
 * advances the state machine each frame, and Space restarts it.
 */
using UnityEngine;

public class BreachLaserController : MonoBehaviour {

	[SerializeField]
	float scalePerUnit = .25f;
	[SerializeField]
	float flySpeed = 20f;
	[SerializeField]
	GameObject laser;
	[SerializeField]
	LineRenderer liner;
	[SerializeField]
	float stopTime = .2f;

	Vector3 firingVector = Vector3.forward;

	/// <summary>
	/// Defaults to Flying, the enum's zero value, so the beam starts extending on the first frame
	/// without a key press.
	/// </summary>
	LaserState curState;
	float passedDistance = 0f;
	float passedIdleTime = 0f;
	public float distance = 5f;

	Material mat;

	void Start() {
		if (laser == null)
			return;
		if (liner == null)
			liner = laser.GetComponent<LineRenderer> ();
		if (mat == null)
			mat = liner.material;
	}
	void StartFly() {
		curState = LaserState.Flying;
		passedDistance = 0f;
		passedIdleTime = 0f;
		liner.SetPosition (0, Vector3.zero);
		liner.SetPosition (1, Vector3.zero);
	}

	void AnimateLaser(){
		switch (curState) {
		case LaserState.Flying:
			liner.SetPosition (0, firingVector * passedDistance);
			passedDistance += Time.deltaTime * flySpeed;
			// Tiling grows with length; at 0.25 per unit, a 4-unit beam shows the texture once.
			mat.mainTextureScale = new Vector2 (passedDistance * scalePerUnit, 1f);
			if (passedDistance > distance)
				curState = LaserState.Idling;
		break;
		case LaserState.Idling:
			// Scrolls the texture at the beam's travel speed, so the pattern keeps moving while
			// the beam holds.
			mat.mainTextureOffset = new Vector2 (mat.mainTextureOffset.x + flySpeed * scalePerUnit * Time.deltaTime, 1f);
			passedIdleTime += Time.deltaTime;
			if (passedIdleTime > stopTime) {
				// Reset so Ending measures the tail's travel from the origin.
				passedDistance = 0f;
				curState = LaserState.Ending;
			} 
		break;
		case LaserState.Ending:
			liner.SetPosition (1, firingVector * passedDistance);
			passedDistance += Time.deltaTime * flySpeed;
			mat.mainTextureScale = new Vector2 (1f - (passedDistance * scalePerUnit), 1f);
			if (passedDistance > distance) {
				Destroy(gameObject);
			} 
		break;
		}
	}
	void Update () {
		if (Input.GetKeyDown (KeyCode.Space)) {
			StartFly ();
		}
		AnimateLaser ();

	}

	enum LaserState {
		Flying,
		Idling,
		Ending
	};
}

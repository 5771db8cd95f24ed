/*
 * Sets the attached particle system's velocity over lifetime so particles drift along z while x
 * and y follow sine and cosine of lifetime, tracing circles; nothing runs until GenerateCircle is
 * called.
 */
using UnityEngine;

public class ShockWaveCircle : MonoBehaviour {

	[SerializeField]
	float zSpeed;
	[SerializeField]
	int resolution = 10;
	[SerializeField]
	float frequency = 10f;
	[SerializeField]
	float speed = 15f;

	void Start () {
	}
	public void GenerateCircle () {
		ParticleSystem myParticle1 = gameObject.GetComponent<ParticleSystem> ();
		var VelocityModule1 = myParticle1.velocityOverLifetime;
		VelocityModule1.enabled = true;
		VelocityModule1.space = ParticleSystemSimulationSpace.Local;
		VelocityModule1.z = new ParticleSystem.MinMaxCurve (10f, zSpeed);
		AnimationCurve comp1 = new AnimationCurve ();
		for (int i = 0; i < resolution; i++) {
			// Normalized lifetime from 0 to 1 inclusive; resolution 10 gives steps of 1/9.
			float x = (1f * i) / (resolution-1);
			// A frequency of 10 gives ten full turns over a particle's lifetime.
			float s = Mathf.Sin (x * (frequency * 2f) * Mathf.PI);
			Debug.Log (s + " x");
			comp1.AddKey (x, s);
		}
		// The speed multiplier scales the curve, so x velocity stays within plus or minus speed.
		VelocityModule1.x = new ParticleSystem.MinMaxCurve(speed, comp1);
		AnimationCurve comp2 = new AnimationCurve ();
		for (int i = 0; i < resolution; i++) {
			float x = (1f * i) / (resolution-1);
			float s = Mathf.Cos (x * (frequency * 2f) * Mathf.PI);
			comp2.AddKey (x, s);
		}
		VelocityModule1.y = new ParticleSystem.MinMaxCurve(speed, comp2);
	}
}

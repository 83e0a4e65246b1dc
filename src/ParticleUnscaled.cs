/*
 * Advances the particle system and its children by unscaled time each frame, so it keeps playing
 * while Time.timeScale is 0.
 */
using UnityEngine;


public class ParticleUnscaled : MonoBehaviour {
	public ParticleSystem particle;
	void Update() {
		particle.Simulate (Time.unscaledDeltaTime, true, false);
	}
}

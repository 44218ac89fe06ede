using UnityEngine;
using System.Collections;

[RequireComponent(typeof(Light))]
public class WFX_LightFlicker : MonoBehaviour {
	/// The time how long the flicker lasts in seconds
	public float time = 0.05f;
	
	/// The timer variable counts down from the flicker time to zero
	private float timer;
	
	// Use this for initialization
	void Start () {
		// The light toggles once every time seconds, and the first toggle happens at Start.
		this.timer = this.time;
		
		StartCoroutine("Flicker");
	}
	
	IEnumerator Flicker () {
		while (true) {
			// Switch the light on or off
			this.light.enabled = !this.light.enabled;
		
			// wait until flicker timer is up
			do {
				// Waits at least one frame, even when time is zero or less.
				timer -= Time.deltaTime;
				yield return null;
			} while (timer > 0 );
		
			// restart timer
			timer = time; 
		}
	}
}

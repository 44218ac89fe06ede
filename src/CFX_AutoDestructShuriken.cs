/*
 * Every half second after being enabled, checks whether the particle system and its children are
 * still alive; once they are not, it deactivates or destroys the object, depending on
 * OnlyDeactivate.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[RequireComponent(typeof(ParticleSystem))]
public class CFX_AutoDestructShuriken : MonoBehaviour {
	public bool OnlyDeactivate;

	void OnEnable() {
		StartCoroutine("CheckIfAlive");
	}

	IEnumerator CheckIfAlive() {
		while (true) {
			yield return new WaitForSeconds(0.5f);
			if (!particleSystem.IsAlive(true)) {
				if (OnlyDeactivate) {
					this.gameObject.SetActive(false);
				} else {
					GameObject.Destroy(this.gameObject);
				}
				break;
			}
		}
	}
}

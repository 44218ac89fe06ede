/*
 * Keeps one live copy of each of four effect prefabs and replays an effect by moving that copy to
 * a spot and emitting particles from each particle system under it. The explosions also play a
 * sound there. Start creates the copies, so it must run before any Emit call.
 */
using UnityEngine;

public class EffectHelper : MonoBehaviour {
	public GameObject prefabMechExplosion;
	public GameObject prefabWeaponExplosion;
	public GameObject prefabFire;
	public GameObject prefabSmoke;
	
	public AudioClip impactClip;
	public AudioClip explosionClip;
	
	private GameObject goMechExplosion;
	private ParticleSystem[] psMechExplosion;
	
	private GameObject goWeaponExplosion;
	private ParticleSystem[] psWeaponExplosion;
	
	private GameObject goFire;
	private ParticleSystem[] psFire;
	
	private GameObject goSmoke;
	private ParticleSystem[] psSmoke;
	
	// Use this for initialization
	void Start () {
		// Caching the child ParticleSystem arrays lets each Emit call loop over them without
		// searching the hierarchy again.
		goMechExplosion = (GameObject)Instantiate(prefabMechExplosion);
		psMechExplosion = goMechExplosion.GetComponentsInChildren<ParticleSystem>();
		
		goWeaponExplosion = (GameObject)Instantiate(prefabWeaponExplosion);
		psWeaponExplosion = goWeaponExplosion.GetComponentsInChildren<ParticleSystem>();
		
		goFire = (GameObject)Instantiate(prefabFire);
		psFire = goFire.GetComponentsInChildren<ParticleSystem>();
		
		goSmoke = (GameObject)Instantiate(prefabSmoke);
		psSmoke = goSmoke.GetComponentsInChildren<ParticleSystem>();
	}
	
	public void PlayImpactSound(Vector3 pos) {
		// PlayClipAtPoint plays the clip from a temporary audio source placed at pos.
		AudioSource.PlayClipAtPoint(impactClip, pos);
	}
	
	public void PlayExplosionSound(Vector3 pos) {
		AudioSource.PlayClipAtPoint(explosionClip, pos);
	}
	
	// begin mech explosion
	public void EmitMechExplosion(Vector3 pos, int count) {
		PlayExplosionSound(pos);
		// One shared copy serves every mech explosion, so each call moves it to pos before
		// emitting count particles per system.
		goMechExplosion.transform.position = pos;
		for (int i=0; i<psMechExplosion.Length; i++) {
			psMechExplosion[i].Emit(count);
		}
	}
	
	// begin weapon explosion
	public void EmitWeaponExplosion(Vector3 pos, int count) {
		PlayExplosionSound(pos);
		goWeaponExplosion.transform.position = pos;
		for (int i=0; i<psWeaponExplosion.Length; i++) {
			psWeaponExplosion[i].Emit(count);
		}
	}
	
	// emit fire at a spot
	public void EmitFire(Vector3 pos, int count) {
		goFire.transform.position = pos;
		for (int i=0; i<psFire.Length; i++) {
			psFire[i].Emit(count);
		}
	}
	
	// emit smoke at a spot
	public void EmitSmoke(Vector3 pos, int count) {
		goSmoke.transform.position = pos;
		for (int i=0; i<psSmoke.Length; i++) {
			psSmoke[i].Emit(count);
		}
	}
	
	public static EffectHelper FindInstance() {
		// Returns the first active EffectHelper found, or null if the scene has none.
		return FindObjectOfType<EffectHelper>();
	}
}

using UnityEngine;
using System.Collections;

/// <summary>
/// Visual-only tracer that flies toward a ray hit already worked out, then plays impact effects
/// there.
/// </summary>
public class Bullet : MonoBehaviour {

	private float TravelSpeed = 150;	// travel speed of bullet trail
	
	private bool isAlive;		// is it is in the way of being destroyed ?
	private TrailRenderer trailRenderer;	// trail effect
	private ParticleSystem[] impactParticles;	// particle impact effect
	private RaycastHit rayHit;	// real instance of raycast
	private float travelTime;	// travelling time
	private EffectHelper effectHelper;
	
	private void Awake() {
		// get trail renderer and particles attached as childs
		trailRenderer = GetComponent<TrailRenderer>();
		impactParticles = GetComponentsInChildren<ParticleSystem>();
		effectHelper = EffectHelper.FindInstance();
	}

	// Update is called once per frame
	void Update () {
		if (!isAlive) {
			return;
		}
		
		// travelling time is over
		if (travelTime <= 0) {
			// Sitting 0.05 off the surface along the normal, turned 180 degrees, the impact
			// particles face away from the wall.
			transform.position = rayHit.point + rayHit.normal * 0.05f;
			transform.rotation *= Quaternion.AngleAxis(180f, Vector3.up);
			
			// Without a collider there are no particles and no sound.
			if (rayHit.collider != null) {
				foreach (ParticleSystem ps in impactParticles) {
					ps.Emit(1);
				}
				
				effectHelper.PlayImpactSound(rayHit.point);
			}
			isAlive = false;
		} else {
			// not reach yet
			travelTime -= Time.deltaTime;
			transform.position += transform.forward * (TravelSpeed * Time.deltaTime);
		}
	}
	
	/**
	 * Emit bullet effect
	 * Parameters
	 * 	pos		: source position
	 * 	rot		: rotation of entry point
	 * 	rayHit	: entry point
	 */
	public void Reset(Vector3 pos, Quaternion rot, RaycastHit rayHit) {
		transform.position = pos;
		transform.rotation = rot;
		this.rayHit = rayHit;
		
		// calculate travel time for hit distance
		float travelDist = Vector3.Distance(transform.position, rayHit.point);
		// Example: 75 units away at 150 per second gives 0.5 seconds of travel.
		travelTime = travelDist / TravelSpeed;
		
		isAlive = true;
		gameObject.SetActive(true);
		StartCoroutine(ResetTrail());
	}
	
	private IEnumerator ResetTrail() {
		float trailTime = trailRenderer.time;
		// Zeroing the trail time for one frame drops points from the last use, so no streak runs
		// from the old spot.
		trailRenderer.time = 0;
		yield return new WaitForEndOfFrame();
		trailRenderer.time = trailTime;
	}
}

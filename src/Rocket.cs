using UnityEngine;
using System.Collections;

public class Rocket : MonoBehaviour {

    public int damage;

    private TrailRenderer trailRenderer;
    private float TravelSpeed = 75f;
    private EffectHelper effectHelper;

    private string playerName;  // for attribution of damage



    private void Awake() {

        trailRenderer = GetComponent<TrailRenderer> ();

        effectHelper = EffectHelper.FindInstance ();
    }

    private void Update() {

        // Ray trace along transform direction for a few units,
        // if we have hit something that we should not
        // we explode and deactivate

        if (Physics.Raycast (this.transform.position, this.transform.forward, 2f)) {

            effectHelper.EmitWeaponExplosion( transform.position, 1 );

            // doing actual damage here as well

            if (damage > 0) {
                // Every Mech-layer collider within 6 units takes the full damage.
                Collider[] colls = Physics.OverlapSphere (transform.position, 6f, 1 << LayerMask.NameToLayer ("Mech"));

                foreach (Collider c in colls) {
                    c.GetComponent<DamageHandler> ().TakeDamage (damage, playerName);
                }

                // Credits are a flat 8 per explosion, however many mechs were hit.
                if (colls.Length > 0)
                    PlayerStats.UpdateCredits (8);
            }

            // Deactivated, not destroyed, so Reset can fire it again.
            gameObject.SetActive (false);

        } else {
            transform.position += transform.forward * Time.deltaTime * TravelSpeed;
        }
    }

    /// <summary>
    /// Resetting position of rocket and setting it to be active again.
    /// Also resetting the rocket trail to avoid the appearance of the trail traveling over the map when the rocket is activated at a new position.
    /// </summary>
    public void Reset(Vector3 pos, Quaternion rot, int damage, string playerName) {

        this.transform.position = pos;
        this.transform.rotation = rot;

        this.damage = damage;
        this.playerName = playerName;

        gameObject.SetActive(true);

        // Must follow SetActive(true); Unity cannot start a coroutine on an inactive object.
        StartCoroutine( ResetTrail() );
    }

    private IEnumerator ResetTrail() {

        float trailTime = trailRenderer.time;
        // Zero trail time drops the old trail points until the frame ends.
        trailRenderer.time = 0;

        yield return new WaitForEndOfFrame();
        trailRenderer.time = trailTime;
    }
}

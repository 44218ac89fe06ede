using UnityEngine;

/// <summary>
/// A weapon on a mount: fires tracers or rockets at the mech's aiming position from a magazine that
/// reloads once it is empty.
/// </summary>
public class MechWeapon : Photon.MonoBehaviour {
	public string displayName;
	public int BuyPrice;
	public int damage;				// damage of one hit
	public int rounds;				// rounds of a full magazine
	public float fireInterval;		// time between shots
	public float reloadTime;		// time to fill the magazine again
	public float range;				// how far a tracer reaches
	public GameObject bulletPrefab;	// tracer weapons fire bullets
	public GameObject rocketPrefab;	// rocket weapons fire rockets
	public GameObject muzzleFlash;	// switched on by each shot

	public string prefabName;
	public bool isOwner;
	public bool isLeftOrientated;
	public bool isFiring;

	private int PoolSize = 10;
	private int remaining;
	private float nextShot;
	private float reloadEnd;
	private int current;
	private Bullet[] bullets;
	private Rocket[] rockets;
	private ShellEjector shellEjector;
	private DamageHandler damageHandler;

	void Awake () {
		remaining = rounds;
		shellEjector = GetComponentInChildren<ShellEjector>();
		damageHandler = GetComponentInChildren<DamageHandler>();
	}

	void Update () {
		// the magazine is full again once the reload is over
		if (remaining <= 0 && Time.time >= reloadEnd) {
			remaining = rounds;
		}
		// a copy that is not the owner's fires for show
		if (!photonView.isMine && isFiring) {
			Fire();
		}
	}

	public string GetInfoText () {
		return displayName + "\n\n"
			+ "Damage: " + damage + "\nRounds: " + rounds + "\nFire Interval: " + fireInterval + " s\nReload Time: " + reloadTime + " s\nRange: " + range;
	}

	public int GetRemainingBullets () {
		return remaining;
	}

	public float GetRemainingBulletsInPercent () {
		return (float)remaining / rounds;
	}

	// how far the reload has gone, 0 to 1
	public float GetReloadTimeInPercent () {
		if (remaining > 0) return 1;
		return Mathf.Clamp01(1 - (reloadEnd - Time.time) / reloadTime);
	}

	public bool IsAlive () {
		return !damageHandler.IsDestroyed();
	}

	// called every frame while the fire button is held
	public void Fire () {
		if (remaining <= 0 || Time.time < nextShot) return;
		nextShot = Time.time + fireInterval;
		remaining--;
		// the last round starts the reload
		if (remaining <= 0) {
			reloadEnd = Time.time + reloadTime;
		}

		Vector3 dir = GetComponentInParent<MechController>().aimingPosition - transform.position;
		Quaternion rot = Quaternion.LookRotation(dir);
		// only the owner's copy deals damage
		int dmg = photonView.isMine ? damage : 0;
		if (rocketPrefab != null) {
			if (rockets == null) rockets = Pool<Rocket>(rocketPrefab);
			rockets[current].Reset(transform.position, rot, dmg, PhotonNetwork.player.name);
		} else {
			if (bullets == null) bullets = Pool<Bullet>(bulletPrefab);
			RaycastHit hit = Cast(dir);
			bullets[current].Reset(transform.position, rot, hit);
			shellEjector.EjectShell(this);
			if (dmg > 0 && hit.collider != null && hit.collider.GetComponent<DamageHandler>() != null) {
				hit.collider.GetComponent<DamageHandler>().TakeDamage(dmg, PhotonNetwork.player.name);
				PlayerStats.UpdateCredits(8);
			}
		}
		current = (current + 1) % PoolSize;

		if (muzzleFlash != null) {
			muzzleFlash.SetActive(true);
		}
	}

	// made once and reused in a ring, like ShellEjector's shells
	private T[] Pool<T>(GameObject prefab) where T : Component {
		T[] pool = new T[PoolSize];
		for (int i = 0; i < PoolSize; i++) {
			pool[i] = ((GameObject)Instantiate(prefab)).GetComponent<T>();
			pool[i].gameObject.SetActive(false);
		}
		return pool;
	}

	// the nearest hit within range that is not on this mech; a miss ends at the range
	private RaycastHit Cast(Vector3 dir) {
		RaycastHit best = new RaycastHit();
		best.point = transform.position + dir.normalized * range;
		best.distance = range;
		foreach (RaycastHit hit in Physics.RaycastAll(transform.position, dir, range)) {
			if (hit.distance < best.distance && hit.collider.transform.root != transform.root) {
				best = hit;
			}
		}
		return best;
	}

	// the owner streams whether it fires
	void OnPhotonSerializeView (PhotonStream stream, PhotonMessageInfo info) {
		if (stream.isWriting) {
			if (photonView.isMine) {
				stream.SendNext(isFiring);
			}
		} else if (!photonView.isMine) {
			isFiring = (bool)stream.ReceiveNext();
		}
	}
}

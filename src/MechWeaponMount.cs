using UnityEngine;

/// <summary>
/// A mount point of a mech; mountableWeapons is empty where the class has no such mount.
/// </summary>
public class MechWeaponMount : MonoBehaviour {
	public string mountName;			// Mount_Weapon_L, Mount_Weapon_R, Mount_Rockets_L or Mount_Rockets_R
	public string[] mountableWeapons;	// resource names of the weapons that fit
	public MechWeapon mountedWeapon;

	// destroy the old weapon and put the named one on the mount, not yet owned
	public void ReplaceWeapon(string name) {
		if (mountedWeapon != null) {
			Destroy(mountedWeapon.gameObject);
		}
		GameObject go = (GameObject)Instantiate(Resources.Load<GameObject>(name), transform.position, transform.rotation);
		go.transform.SetParent(transform, true);
		// on the mount's layer, so a rocket's OverlapSphere finds it with the rest of the mech
		SetLayer(go.transform);

		mountedWeapon = go.GetComponent<MechWeapon>();
		mountedWeapon.prefabName = name;
		mountedWeapon.isOwner = false;
		mountedWeapon.isLeftOrientated = mountName.EndsWith("_L");
	}

	void SetLayer(Transform trans) {
		trans.gameObject.layer = gameObject.layer;
		foreach (Transform child in trans) {
			SetLayer(child);
		}
	}
}

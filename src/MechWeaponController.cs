using UnityEngine;

/// <summary>
/// Puts weapons on a mech's mounts and hands the local player's weapons to the fire buttons.
/// </summary>
public class MechWeaponController : MonoBehaviour {

	public MechWeapon SetMountWeapon(string mountName, string weaponName, bool isOwner) {
		MechWeaponMount mount = null;
		foreach (MechWeaponMount m in GetComponentsInChildren<MechWeaponMount>()) {
			if (m.mountName == mountName) {
				mount = m;
				break;
			}
		}
		mount.ReplaceWeapon(weaponName);
		mount.mountedWeapon.isOwner = isOwner;

		// only the local player's live mech, not the menus' previews, drives the fire buttons
		MechController mech = GetComponent<MechController>();
		if (mech.photonView.isMine && mech.enabled) {
			foreach (WeaponFireButton btn in FindObjectsOfType<WeaponFireButton>()) {
				if (btn.mountName == mountName) {
					btn.Init(mount.mountedWeapon);
				}
			}
		}
		return mount.mountedWeapon;
	}

	// mounts that take at least one weapon, also while the mech is hidden
	public int NumberOfMounts() {
		int count = 0;
		foreach (MechWeaponMount m in GetComponentsInChildren<MechWeaponMount>(true)) {
			if (m.mountableWeapons.Length > 0) {
				count++;
			}
		}
		return count;
	}
}

using UnityEngine;

/// <summary>
/// Health for one mech part. Damage goes to every client by RPC, and the owner also streams its
/// current value.
/// </summary>
public class DamageHandler : Photon.MonoBehaviour {

	public int StartHealth;		// total health
	public float currentHealth;	// pointer health
	public ComponentType type;	// component type

	private bool reported;		// flag if report is created
	private Logic logic;		// for in-game logic

	// Use this for initialization
	void Awake () {
		currentHealth = StartHealth;
		logic = FindObjectOfType<Logic>();
	}
	
	// take damage, level
	// called if there is event registered
	public void TakeDamage(int damage, string playerName) {
		// Parts that are already destroyed send no further damage RPCs.
		if (currentHealth <= 0) return;
		photonView.RPC("DoTakeDamage", PhotonTargets.All, photonView.viewID, damage, playerName);
	}

	public float Total() {
		return StartHealth;
	}

	// receive damage within a group
	[PunRPC]
	private void DoTakeDamage(int viewId, int damage, string playerName) {
		if (photonView.viewID != viewId) return;

		currentHealth -= damage;
		if (currentHealth <= 0) {
			// A part brought down under its owner's own name gets no kill message.
			if (playerName == photonView.owner.name) return;
			// Only the owner reports, and only once, so each kill message is sent a single time.
			if (photonView.isMine && !reported) {
				reported = true;
				photonView.RPC("DisplayDamage", PhotonTargets.All, photonView.viewID, playerName);
			}
		}
	}

	// display damage in a group
	[PunRPC]
	private void DisplayDamage(int viewId, string playerName) {
		if (photonView.viewID != viewId) return;

		// Forced to zero so every client sees the part as destroyed.
		currentHealth = 0;
		string ownerName = EscapeRichText(photonView.owner.name);
		if (type == ComponentType.Cockpit) {
			logic.AddTextEvent(playerName, "destroyed <color=\"red\">" + ownerName + "</color>");
		} else if (type == ComponentType.Weapon) {
			logic.AddTextEvent(playerName, "destroyed weapon of <color=\"red\">" + ownerName + "</color>");
		} else {
			logic.AddTextEvent(playerName, "destroyed legs of <color=\"red\">" + ownerName + "</color>");
		}
	}

	// show plain text literally inside rich text controls
	private static string EscapeRichText(string s) {
		// A zero-width space after each '<' stops Unity UI from reading a player name as a tag.
		return s == null ? s : s.Replace("<", "<\u200B");
	}
	
	// sync network's health
	void OnPhotonSerializeView (PhotonStream stream, PhotonMessageInfo info) {
		if (stream.isWriting) {
			//We own this player: send the others our data
			if (photonView.isMine) {
				stream.SendNext(currentHealth);
			}
		} else {
			//Network player, receive data
			if (!photonView.isMine) {
				// Only non-owners take the streamed value, so the owner's health wins.
				currentHealth = (float)stream.ReceiveNext();
			}
		}
	}
	
	public void Reset() {
		currentHealth = StartHealth;
		reported = false;
	}
	
	public bool IsDestroyed() {
		return currentHealth <= 0;
	}
	
	public float Percent() {
		// Example: 30 of 120 gives 0.25. A StartHealth of 0 gives infinity or NaN, not an
		// exception.
		return currentHealth / StartHealth;
	}
	
	public enum ComponentType { Cockpit, Legs, Weapon }
}

using UnityEngine;

/// <summary>
/// Match controller: chat and event text, join and leave messages, and the return to the menu.
/// </summary>
public class Logic : Photon.MonoBehaviour {

	public GameObject panelGame;	// parent panel of ingame layers and button
	public MenuMechMod menuMechMod;	// menu for mech weapon mod
	public MenuMechClass menuMechClass;	// menu for mech tonnages and class mod
	public Vector3 startupPos;		// mech startup position
	public Quaternion startupRot;	// startup rotation
	public Texture2D crosshair;		// crosshair displaying over the screen
	public UnityEngine.UI.Text txtChat;				// displaing chat and battle log
	public UnityEngine.UI.Text txtEvent;			// displaced event like : kill, boom, destroyed
	private TouchScreenKeyboard tsk;	// keyboard
	private float fadeTimer;			// timer for chat and log to be fade

	// Use this for initialization
	void Start () {
		startupPos = transform.position;
		startupRot = transform.rotation;
	}
	
	// new player connected
	void OnPhotonPlayerConnected(PhotonPlayer p) {
		AddTextEvent(p.name, "connected");
	}
	
	// player is disconnected
	void OnPhotonPlayerDisconnected(PhotonPlayer p) {
		AddTextEvent(p.name, "disconnected");
		
		// also free all object that player create
		if (PhotonNetwork.isMasterClient) {
			// Only the master client destroys the network objects of a player who leaves.
			PhotonNetwork.DestroyPlayerObjects(p);
		}
	}

	public void HandleChat() {
		tsk = TouchScreenKeyboard.Open(string.Empty, TouchScreenKeyboardType.Default, false, false, false);
	}
	
	// Update is called once per frame
	void Update () {
		// return to start menu
		if (!Application.isLoadingLevel && !PhotonNetwork.connected) {
			Application.LoadLevel("Menu");
			return;
		}
		
		// chat typing and send it out
		if (tsk != null && tsk.done) {
			string chatTxt = tsk.text.Trim();
			// Blank or whitespace-only input sends nothing, but the keyboard is still cleared.
			if (chatTxt.Length > 0) {
				// Sent to All, so the sender's own line also shows through this RPC.
				photonView.RPC("AddTextChat",
							   PhotonTargets.All, 
							   PhotonNetwork.player.name,
							   chatTxt);
			}
			tsk.text = string.Empty;
			tsk = null;
		}

		// After 5 seconds with no new text, one line of each box is blanked; AddText resets this
		// timer.
		fadeTimer += Time.deltaTime;
		if (fadeTimer > 5f) {
			fadeTimer = 0;
			RemoveLast(txtEvent);
			RemoveLast(txtChat);
		}
	}
	
	// exit game and leave
	public void Menu() {
		PhotonNetwork.Disconnect();
		Application.LoadLevel("Menu");
	}
	
	// add event log
	public void AddTextEvent(string usr, string txt) {
		// Only the name is escaped, because txt may carry markup such as DamageHandler's color
		// tags.
		AddText(txtEvent, "<color=red>" + EscapeRichText(usr) + "</color> " + txt);
	}
	
	// add chat
	[PunRPC]
	public void AddTextChat(string usr, string txt) {
		AddText(txtChat, "<color=red>" + EscapeRichText(usr) + "</color>: " + EscapeRichText(txt));
	}

	// show plain text literally inside rich text controls
	private static string EscapeRichText(string s) {
		return s == null ? s : s.Replace("<", "<\u200B");
	}
	
	// add text to control
	private void AddText(UnityEngine.UI.Text txt, string strTxt) {
		// The newest entry goes on top, and only the first 6 split pieces are kept, empty ones
		// included.
		string content = strTxt + "\n" + txt.text;
		string[] lines = content.Split('\n');
		content = string.Empty;
		for (int i=0; i<Mathf.Min(lines.Length, 6); i++) {
			content += lines[i] + "\n";
		}
		txt.text = content;
		fadeTimer = 0;
	}
	
	// remove last line of chat and log
	private void RemoveLast(UnityEngine.UI.Text txt) {
		string[] lines = txt.text.Split('\n');
		// Blanks the lowest non-empty line so the oldest text fades first, then rebuilds the
		// 6-line cap as AddText does.
		for (int i=lines.Length-1; i>=0; --i) {
			if (lines[i] != string.Empty) {
				lines[i] = string.Empty;
				break;
			}
		}
		string content = string.Empty;
		for (int i=0; i<Mathf.Min(lines.Length, 6); i++) {
			content += lines[i] + "\n";
		}
		txt.text = content;
	}
	
	// spawn new mech
	public void ChangeMech() {
		UserCam userCam = GetComponent<UserCam>();
		// Kills the current mech only if its cockpit still stands; otherwise it is already dead.
		if (userCam != null && userCam.targetMech != null && !userCam.targetMech.damageCockpit.IsDestroyed()) {
			userCam.targetMech.Die();
		}
	}
}

/*
 * Runs the multiplayer lobby screen. It connects to Photon, polls the room list on a timer and
 * rebuilds the list entries each time. It also lets the player create a room or join one by typing
 * its name. The private On... handlers are called by name by the network library: OnJoinedLobby
 * starts the polling, and CheckRooms then reschedules itself. The `buttons` are hidden while a
 * request is pending and shown again only by CheckRooms. A successful join pauses the message
 * queue and loads the game scene.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using ExitGames.Client.Photon;

public class MenuLobby : MonoBehaviour {
    public Text txtStatus;
    public GameObject itemPrefab;
    public GameObject listContent;
    public InputField inputPrivateName;
    public InputField inputCreateName;
    public Toggle togglePrivate;
    public Slider sliderPlayerMax;
    public GameObject[] buttons;

    /// <summary>
    /// Game version string passed to ConnectUsingSettings; Photon keeps players with different
    /// strings apart.
    /// </summary>
    private string NET_VERSION = "0.1.1";



    void Start() {
        // Buttons stay hidden until the first room list is shown, because CheckRooms turns them
        // back on.
        for (int i = 0; i < buttons.Length; i++) {
            buttons[i].gameObject.SetActive(false);
        }
	
		// PlayerPrefs sucks ;)
	    inputCreateName.text = PlayerPrefs.GetString ("GameName");
		// These are the values CreateRoom saved last time; with nothing saved, the defaults are 4
		// players and a public room.
		sliderPlayerMax.value = PlayerPrefs.GetInt("GamePlayers", 4);
		togglePrivate.isOn = PlayerPrefs.GetInt ("GamePrivate", 0) == 1;



        txtStatus.text = "Connecting";
        // If the player is still connected, OnJoinedLobby is called directly to start polling,
        // without connecting again.
        if (!PhotonNetwork.connected) {
            PhotonNetwork.ConnectUsingSettings(NET_VERSION);
        }
        else {
            OnJoinedLobby();
        }

        // enable playing during screensaver / sleepmod
        Screen.sleepTimeout = SleepTimeout.NeverSleep;


        // init score
        ExitGames.Client.Photon.Hashtable score = new ExitGames.Client.Photon.Hashtable();
        score.Add("score", 0);

        PhotonNetwork.player.SetCustomProperties(score);

        PlayerStats.SetCredits(0);

		// This is the name the main menu's Play saved, or "Pilot" if none was saved.
		PhotonNetwork.player.name = PlayerPrefs.GetString("PlayerName", "Pilot");
		PhotonNetwork.BackgroundTimeout= 60f;
		
    }

    private void OnJoinedLobby() {
        // The first refresh waits one second, giving the lobby's room list a chance to arrive.
        Invoke("CheckRooms", 1f);
    }

    private void CheckRooms() {
        // clear old list
        for (int i = 0; i < listContent.transform.childCount; i++) {
            // Destroy takes effect at the end of the frame, so childCount stays stable while this
            // loop runs.
            Destroy(listContent.transform.GetChild(i).gameObject);
        }

        // This early return neither reschedules the refresh nor re-enables the buttons, so polling
        // stops here.
        if (!PhotonNetwork.connected) {
            txtStatus.text = "Error: Connection issue";
			return;
        }

        txtStatus.text = "Refreshing";

        int roomCount = 0;

        foreach (RoomInfo gameInfo in PhotonNetwork.GetRoomList()) {
            Debug.Log("Got room");

            // Only rooms with a positive player cap are listed. Each listed room must carry the
            // "map" property that CreateRoom exposes to the lobby.
            if (gameInfo.maxPlayers > 0) {
           
           GameObject obj = (GameObject) Instantiate(itemPrefab, Vector3.zero, Quaternion.identity);
           obj.GetComponent<ServerListItem>().Init(gameInfo.customProperties["map"].ToString(),
                                                  gameInfo.playerCount,
                                                  gameInfo.maxPlayers,
                                                  gameInfo.name);
           obj.transform.SetParent(listContent.transform, false);
           obj.transform.localScale = Vector3.one;
           roomCount++;
            }
        }

        // For example, no rooms means a retry in 5 s, while three rooms shows "3 game(s) found"
        // and retries in 30 s.
        if (roomCount <= 0) {
            txtStatus.text = "- server list empty -";

            Invoke("CheckRooms", 5f);
        }
        else {
            txtStatus.text = roomCount + " game(s) found";

            Invoke("CheckRooms", 30f);
        }

        for (int i = 0; i < buttons.Length; i++) {
            buttons[i].gameObject.SetActive(true);
        }
    }

    /*
   * join room by private key
   * */
    public void JoinPrivate() {
        // Input that is only whitespace trims to empty, so nothing happens. Private rooms are not
        // listed, so the name must match exactly.
        string roomName = inputPrivateName.text.Trim();
        if (roomName.Length <= 0)
            return;

        for (int i = 0; i < buttons.Length; i++) {
            buttons[i].gameObject.SetActive(false);
        }

        PhotonNetwork.JoinRoom(roomName);
    }

    /**
     * create new room
     */
    public void CreateRoom() {
        string roomName = inputCreateName.text.Trim();
        if (roomName.Length <= 0)
            return;

        for (int i = 0; i < buttons.Length; i++) {
            buttons[i].gameObject.SetActive(false);
        }

        // The duplicate check uses the room list last received from the lobby.
        foreach (RoomInfo gameInfo in PhotonNetwork.GetRoomList()) {
            if (gameInfo.name == roomName) {
                CheckRooms();

                // Set after CheckRooms, which would otherwise overwrite this message and which
                // turns the buttons back on.
                txtStatus.text = "Error: Room already exists";
                return;
            }
        }
			
		// PlayerPrefs sucks ;)
		PlayerPrefs.SetString ("GameName", roomName);
		PlayerPrefs.SetInt ("GamePlayers", (int)sliderPlayerMax.value);
		PlayerPrefs.SetInt ("GamePrivate", (togglePrivate.isOn) ? 1 : 0);

        ExitGames.Client.Photon.Hashtable options = new ExitGames.Client.Photon.Hashtable();
        options.Add("map", "dm_City");

        RoomOptions roomOptions = new RoomOptions();
        // A private room is left out of the lobby list and can be reached only through
        // JoinPrivate.
        roomOptions.isVisible = !togglePrivate.isOn;
        roomOptions.isOpen = true;
        roomOptions.maxPlayers = (byte)sliderPlayerMax.value;
        // Exposing "map" to the lobby is what lets CheckRooms read customProperties["map"].
        roomOptions.customRoomPropertiesForLobby = new string[] {"map"};
        roomOptions.customRoomProperties = options;

        PhotonNetwork.CreateRoom(roomName, roomOptions, TypedLobby.Default);
    }

   /**
    * go back to menu
    */
    public void Menu() {
        // Disconnecting means the next visit to the lobby goes through ConnectUsingSettings again.
        PhotonNetwork.Disconnect();

        Application.LoadLevel("Menu");
    }

    private void OnPhotonCreateRoomFailed(object[] codeAndMsg) {
        txtStatus.text = "Error: Creating Game";
    }

    private void OnPhotonJoinRoomFailed(object[] codeAndMsg) {
        txtStatus.text = "Error: Joining (Game full?)";

        // The buttons hidden by JoinPrivate come back when this refresh runs 2 s later.
        Invoke("CheckRooms", 2f);
    }

    private void OnConnectionFail(DisconnectCause cause) {
        txtStatus.text = "Error: Connection failure";
    }

    private void OnFailedToConnectToPhoton(DisconnectCause cause) {
        OnConnectionFail(cause);
    }

    private void OnJoinedRoom() {
        for (int i = 0; i < buttons.Length; i++) {
            buttons[i].gameObject.SetActive(false);
        }
        txtStatus.text = "Joining...";

        // Network messages stay unprocessed while the scene loads; MenuMechClass.Start turns the
        // queue back on.
        PhotonNetwork.isMessageQueueRunning = false;
        Application.LoadLevel("dm_City");
    }
}

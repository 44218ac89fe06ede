/*
 * Fills one server-list row with a room's map, player count and name, and joins that room by name
 * when its button is pressed; once joined, it loads the scene named by the map text.
 */
using UnityEngine;
using UnityEngine.UI;

public class ServerListItem:MonoBehaviour
{
    public Text txtMap;
    public Text txtPlayers;
    public Text txtName;
    public Button btnJoin;


    public void Init(string map,int currentPlayers,int maxPlayers,string name)
    {
        txtMap.text = map;
        txtPlayers.text = currentPlayers + "/" + maxPlayers + " player(s)";
        txtName.text = name;
        // The join button is hidden when the room is full, for example 4/4.
        if (currentPlayers >= maxPlayers)
            btnJoin.gameObject.SetActive(false);
    }

    public void Join()
    {
        btnJoin.gameObject.SetActive(false);
        PhotonNetwork.JoinRoom(txtName.text);
    }

    void OnJoinedRoom()
    {
        // Incoming network messages are held back while the map scene loads.
        PhotonNetwork.isMessageQueueRunning = false;

        Application.LoadLevel(txtMap.text);
    }
}

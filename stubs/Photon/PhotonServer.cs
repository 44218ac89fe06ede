// Stand-in for the Photon server: the lobby and rooms in this process, and what other players do.
using System.Collections.Generic;
using ExitGames.Client.Photon;
using UnityEngine;

public static class PhotonServer {
	internal static readonly List<ServerRoom> rooms = new List<ServerRoom>();
	internal static bool online = true;

	internal static void Reset() { rooms.Clear(); online = true; }
	internal static ServerRoom Find(string name) { return rooms.Find(r => r.name == name); }

	// another player's room on map "dm_City", visible
	public static void AddRoom(string name, int maxPlayers, params string[] players) {
		if (Find(name) != null) throw new System.ArgumentException("room exists: " + name);
		ServerRoom r = new ServerRoom(name, new RoomOptions { maxPlayers = (byte)maxPlayers, customRoomPropertiesForLobby = new[] { "map" } });
		r.props["map"] = "dm_City";
		rooms.Add(r);
		foreach (string p in players) r.Add(NewPlayer(p));
	}

	// null when our room is full
	public static PhotonPlayer Enter(string playerName) {
		if (Ours().Refusal() != null) return null;
		PhotonPlayer p = Ours().Add(NewPlayer(playerName));
		PhotonNetwork.Call("OnPhotonPlayerConnected", p);
		return p;
	}

	public static void Leave(string playerName) {
		PhotonPlayer p = Other(playerName);
		if (p == null || !Ours().players.Remove(p)) return;
		PhotonNetwork.Call("OnPhotonPlayerDisconnected", p);
	}

	// that player's PhotonNetwork.Instantiate, arriving here
	public static GameObject Instantiate(string playerName, string prefabName, Vector3 pos, Quaternion rot) {
		PhotonPlayer p = Other(playerName);
		GameObject prefab = Resources.Load<GameObject>(prefabName);
		if (p == null || prefab == null) throw new System.ArgumentException("no " + playerName + " in our room, or no prefab " + prefabName);
		return PhotonNetwork.Spawn(p, prefab, pos, rot);
	}

	public static void SetOnline(bool up) {
		online = up;
		if (up || !PhotonNetwork.connected) return;
		PhotonNetwork.Disconnect();
		PhotonNetwork.Call("OnConnectionFail", DisconnectCause.DisconnectByServerTimeout);
	}

	static ServerRoom Ours() {
		if (PhotonNetwork.room == null) throw new System.InvalidOperationException("the client is in no room");
		return PhotonNetwork.room;
	}

	static PhotonPlayer Other(string name) { return Ours().players.Find(p => p.name == name && p != PhotonNetwork.player); }

	static PhotonPlayer NewPlayer(string name) {
		PhotonPlayer p = new PhotonPlayer { name = name };
		p.customProperties["score"] = 0;
		return p;
	}
}

internal class ServerRoom {
	internal string name;
	internal bool visible;
	internal int maxPlayers, nextId = 1;	// player IDs are never reused in a room
	internal Hashtable props = new Hashtable();
	internal string[] lobbyProps;
	internal List<PhotonPlayer> players = new List<PhotonPlayer>();

	internal ServerRoom(string name, RoomOptions o) {
		this.name = name; visible = o.isVisible; maxPlayers = o.maxPlayers;
		foreach (var kv in o.customRoomProperties ?? new Hashtable()) props[kv.Key] = kv.Value;
		lobbyProps = o.customRoomPropertiesForLobby ?? new string[0];
	}

	internal PhotonPlayer Add(PhotonPlayer p) {
		p.ID = nextId++;
		p.lastViewN = 0;
		players.Add(p);
		return p;
	}

	// PUN's error code and message for a refused join, or null
	internal object[] Refusal() {
		// Only a full room is refused here; a Photon server also refuses a closed room.
		if (maxPlayers > 0 && players.Count >= maxPlayers) return new object[] { (short)32765, "Game full" };
		return null;
	}

	internal RoomInfo Info() {
		Hashtable shown = new Hashtable();
		foreach (string key in lobbyProps) if (props.ContainsKey(key)) shown[key] = props[key];
		return new RoomInfo { name = name, playerCount = players.Count, maxPlayers = maxPlayers, customProperties = shown };
	}
}

// Stand-in for Photon PUN's small types: players, rooms, options, streams, targets and causes.
using System.Collections.Generic;
using ExitGames.Client.Photon;
using UnityEngine;

public class PunRPC : System.Attribute {}

public enum PhotonTargets { All, Others, AllBuffered }

public enum DisconnectCause { ExceptionOnConnect, DisconnectByServerTimeout }

public class TypedLobby {
	public static readonly TypedLobby Default = new TypedLobby();
}

public class RoomOptions {
	public bool isVisible = true, isOpen = true;
	public byte maxPlayers;	// 0: no limit
	public Hashtable customRoomProperties;
	public string[] customRoomPropertiesForLobby;
}

// a room as the lobby lists it
public class RoomInfo {
	public string name;
	public int playerCount, maxPlayers;
	public Hashtable customProperties;	// only the keys named in customRoomPropertiesForLobby
}

public class PhotonPlayer {
	public string name = "";
	public int ID { get; internal set; } = -1;
	public Hashtable customProperties { get; } = new Hashtable();
	internal int lastViewN;

	// merges the keys
	public void SetCustomProperties(Hashtable propertiesToSet) {
		foreach (KeyValuePair<object, object> kv in propertiesToSet) customProperties[kv.Key] = kv.Value;
	}
}

public class PhotonStream {
	public bool isWriting;
	public bool isReading { get { return !isWriting; } }
	readonly Queue<object> items = new Queue<object>();

	public PhotonStream(bool write) { isWriting = write; }

	public void SendNext(object obj) { if (isWriting) items.Enqueue(obj); }

	public object ReceiveNext() {
		if (isReading && items.Count > 0) return items.Dequeue();
		Debug.Log("PhotonStream: nothing to read");
		return null;
	}
}

public class PhotonMessageInfo {}

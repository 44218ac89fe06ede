// Stand-in for Photon PUN's PhotonNetwork: the client, talking to the in-process PhotonServer.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class PhotonNetwork {
	public static bool isMessageQueueRunning = true;
	public static float BackgroundTimeout = 60f;
	public static bool connected { get; private set; }
	public static PhotonPlayer player { get; private set; } = new PhotonPlayer();
	internal static ServerRoom room;
	static Queue<KeyValuePair<string, object[]>> queue = new Queue<KeyValuePair<string, object[]>>();
	static PhotonHandler handler;

	internal static void Reset() {
		PhotonServer.Reset();
		room = null; handler = null; player = new PhotonPlayer(); queue.Clear();
		connected = false; isMessageQueueRunning = true; BackgroundTimeout = 60f;
	}

	public static PhotonPlayer[] playerList { get { return room == null ? new[] { player } : room.players.OrderBy(p => p.ID).ToArray(); } }
	public static bool isMasterClient { get { return room != null && room.players.Min(p => p.ID) == player.ID; } }

	/// <summary>
	/// Success or failure here depends only on PhotonServer.online, and no server is reached,
	/// unlike PUN, which connects over the network. Either callback still waits in the queue for
	/// the handler's Update.
	/// </summary>
	public static bool ConnectUsingSettings(string gameVersion) {
		connected = PhotonServer.online;
		if (connected) Call("OnJoinedLobby");
		else Call("OnFailedToConnectToPhoton", DisconnectCause.ExceptionOnConnect);
		return true;
	}

	/// <summary>
	/// This stub leaves the room and disconnects at once with no callback, unlike PUN, which calls
	/// OnDisconnectedFromPhoton when the disconnect completes.
	/// </summary>
	public static void Disconnect() {
		if (room != null && room.players.Remove(player) && room.players.Count == 0) PhotonServer.rooms.Remove(room);
		room = null;
		player.ID = -1;
		connected = false;
	}

	public static RoomInfo[] GetRoomList() {
		return connected ? PhotonServer.rooms.Where(r => r.visible).Select(r => r.Info()).ToArray() : new RoomInfo[0];
	}

	public static bool CreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby) {
		if (!InLobby()) return false;
		if (PhotonServer.Find(roomName) != null) {
			Call("OnPhotonCreateRoomFailed", (object)new object[] { (short)32766, "A game with the specified id already exist." });
		} else {
			ServerRoom r = new ServerRoom(roomName, roomOptions ?? new RoomOptions());
			PhotonServer.rooms.Add(r);
			Enter(r);
		}
		return true;
	}

	public static bool JoinRoom(string roomName) {
		if (!InLobby()) return false;
		ServerRoom r = PhotonServer.Find(roomName);
		object[] refusal = r == null ? new object[] { (short)32758, "Game does not exist" } : r.Refusal();
		if (refusal != null) Call("OnPhotonJoinRoomFailed", (object)refusal);
		else Enter(r);
		return true;
	}

	public static bool JoinOrCreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby) {
		return PhotonServer.Find(roomName) != null ? JoinRoom(roomName) : CreateRoom(roomName, roomOptions, typedLobby);
	}

	static bool InLobby() {
		if (!connected || room != null) Debug.Log("Photon: not connected, or already in a room");
		return connected && room == null;
	}

	static void Enter(ServerRoom r) {
		room = r;
		r.Add(player);
		Call("OnJoinedRoom");
	}

	internal static PhotonPlayer FindPlayer(int id) {
		if (id > 0 && player.ID == id) return player;
		return id <= 0 || room == null ? null : room.players.Find(p => p.ID == id);
	}

	public static Object Instantiate(string prefabName, Vector3 position, Quaternion rotation, int group) {
		GameObject prefab = Resources.Load<GameObject>(prefabName);
		if (room != null && prefab != null) return Spawn(player, prefab, position, rotation);
		Debug.Log("Failed to Instantiate prefab " + prefabName + ": in no room, or not in Resources");
		return null;
	}

	// views get IDs in the owner's range before the copy awakes
	internal static GameObject Spawn(PhotonPlayer owner, GameObject prefab, Vector3 position, Quaternion rotation) {
		return Object.Spawn(prefab, position, rotation, go => SetViews(go, owner));
	}

	static void SetViews(GameObject go, PhotonPlayer owner) {
		PhotonView view = go.GetComponent<PhotonView>();
		if ((object)view != null) view.viewID = NextViewID(owner);
		foreach (Transform child in go.transform) SetViews(child.gameObject, owner);
	}

	public static int AllocateViewID() { return NextViewID(player); }

	// ID * 1000 + n, n counting up from 1
	static int NextViewID(PhotonPlayer owner) {
		return owner.ID * 1000 + ++owner.lastViewN;
	}

	public static void Destroy(GameObject targetGo) { Object.Destroy(targetGo); }

	/// <summary>
	/// This stub destroys the matching objects locally with no check on the caller, unlike PUN,
	/// which allows only the master client or the local player to do this.
	/// </summary>
	public static void DestroyPlayerObjects(PhotonPlayer targetPlayer) {
		foreach (PhotonView v in Object.FindObjectsOfType<PhotonView>())
			if (v.viewID / 1000 == targetPlayer.ID) Object.Destroy(v.gameObject);
	}

	internal static void Call(string method, params object[] args) {
		queue.Enqueue(new KeyValuePair<string, object[]>(method, args));
		if (handler != null) return;
		GameObject go = new GameObject("PhotonMono");
		Object.DontDestroyOnLoad(go);
		handler = go.AddComponent<PhotonHandler>();
	}

	// hands out the callbacks queued before this frame, while the queue runs
	internal static void Dispatch() {
		for (int n = queue.Count; n > 0 && isMessageQueueRunning; n--) {
			KeyValuePair<string, object[]> call = queue.Dequeue();
			foreach (MonoBehaviour mb in Object.FindObjectsOfType<MonoBehaviour>()) {
				MethodInfo m = Methods(mb, call.Key).FirstOrDefault(x => x.GetParameters().Length == call.Value.Length);
				try { if (mb != null && m != null) m.Invoke(mb, call.Value); }
				catch (System.Exception e) { Debug.Log((e.InnerException ?? e).ToString()); }
			}
		}
	}

	// every 6th of the 60 frames a second in a room, the local player's views write their state, as PUN's
	// handler does; the server has no other client here to hand the streams on to
	internal static void Serialize() {
		if (room == null || Time.frameCount % 6 != 0) return;
		foreach (PhotonView view in Object.FindObjectsOfType<PhotonView>()) {
			if (!view.isMine) continue;
			PhotonStream stream = new PhotonStream(true);
			foreach (MonoBehaviour mb in view.gameObject.GetComponents<MonoBehaviour>())
				foreach (MethodInfo m in Methods(mb, "OnPhotonSerializeView")) m.Invoke(mb, new object[] { stream, new PhotonMessageInfo() });
		}
	}

	internal static void ExecuteRpc(PhotonView view, string method, object[] args) {
		bool found = false;
		foreach (MonoBehaviour mb in view.gameObject.GetComponents<MonoBehaviour>()) {
			MethodInfo m = Methods(mb, method).FirstOrDefault(x => x.IsDefined(typeof(PunRPC)) && Fits(x, args));
			if (m != null) m.Invoke(mb, BindingFlags.DoNotWrapExceptions, null, args, null);
			found |= m != null;
		}
		if (!found) Debug.Log("PhotonView " + view.viewID + " has no [PunRPC] " + method + " for these arguments");
	}

	static IEnumerable<MethodInfo> Methods(MonoBehaviour mb, string name) {
		for (System.Type t = mb.GetType(); t != null; t = t.BaseType)
			foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				if (m.Name == name) yield return m;
	}

	static bool Fits(MethodInfo m, object[] args) {
		ParameterInfo[] ps = m.GetParameters();
		return ps.Length == args.Length && ps.Select((p, i) => args[i] == null ? !p.ParameterType.IsValueType : p.ParameterType.IsInstanceOfType(args[i])).All(ok => ok);
	}
}

internal class PhotonHandler : MonoBehaviour {
	void Update() {
		PhotonNetwork.Dispatch();
		PhotonNetwork.Serialize();
	}
}

// Plays the start's scenes frame by frame, with taps as the same method calls the start makes.
using System;
using System.IO;
using UnityEngine;
using Object = UnityEngine.Object;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

public abstract class Play {
	// each test starts afresh, with PlayerPrefs in memory
	protected Play() {
		Host.Reset();
		Game.Register();
	}

	protected static void Level(string name) {
		Application.LoadLevel(name);
		Host.Frame();
	}

	protected static T Find<T>() where T : Object { return Object.FindObjectOfType<T>(); }

	// what the calls print
	protected static string Printed(Action act) {
		TextWriter old = Console.Out;
		StringWriter sw = new StringWriter();
		Console.SetOut(sw);
		try { act(); } finally { Console.SetOut(old); }
		return sw.ToString();
	}

	// creates a room in the lobby and lands on the mech class screen of dm_City
	protected static void City() {
		Level("Lobby");
		Host.Frame();
		Find<MenuLobby>().inputCreateName.text = "Arena";
		Find<MenuLobby>().CreateRoom();
		Host.Play(0.1f);
	}

	// picks the class and spawns with the loadout shown
	protected static MechController Spawn() {
		City();
		Find<MenuMechClass>().Select();
		Find<MenuMechMod>().Select();
		Host.Frame();
		return Camera.main.GetComponent<UserCam>().targetMech;
	}

	// streams the owner's state into another client's copy, as OnPhotonSerializeView does
	protected static void Stream(Component owner, Component copy) {
		PhotonStream stream = new PhotonStream(true);
		System.Reflection.MethodInfo serialize = owner.GetType().GetMethod("OnPhotonSerializeView", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
		serialize.Invoke(owner, new object[] { stream, new PhotonMessageInfo() });
		stream.isWriting = false;
		serialize.Invoke(copy, new object[] { stream, new PhotonMessageInfo() });
	}

	// another player in our room with a mech at that spot
	protected static MechController Enemy(string name, float x, float z) {
		if (Array.Find(PhotonNetwork.playerList, p => p.name == name) == null) PhotonServer.Enter(name);
		return PhotonServer.Instantiate(name, "Mech_Light", new Vector3(x, 0, z), Quaternion.identity).GetComponent<MechController>();
	}
}

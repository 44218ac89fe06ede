// Stand-in for Photon PUN's PhotonView, Photon.MonoBehaviour and GetPhotonView.
using UnityEngine;

public class PhotonView : MonoBehaviour {
	public int viewID;	// viewID / 1000 is the owner's player ID

	public PhotonPlayer owner { get { return PhotonNetwork.FindPlayer(viewID / 1000); } }

	// owned by the local player, or ownerless while the local player is master client
	public bool isMine {
		get { PhotonPlayer o = owner; return o != null ? o == PhotonNetwork.player : PhotonNetwork.isMasterClient; }
	}

	// Others go only to other clients, and there are none in this process
	public void RPC(string methodName, PhotonTargets target, params object[] parameters) {
		if (target != PhotonTargets.Others) PhotonNetwork.ExecuteRpc(this, methodName, parameters ?? new object[0]);
	}
}

public static class GameObjectExtensions {
	public static PhotonView GetPhotonView(this GameObject go) { return go.GetComponent<PhotonView>(); }
}

namespace Photon {
	public class MonoBehaviour : UnityEngine.MonoBehaviour {
		public PhotonView photonView { get { return GetComponent<PhotonView>(); } }
	}
}

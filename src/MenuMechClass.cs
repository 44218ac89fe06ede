/*
 * Lets the player choose a mech class. It creates an inert preview of every configured prefab at a
 * fixed spot and shows one at a time, spinning. The chosen prefab name is written to PlayerPrefs
 * before control passes to MenuMechMod. Start resumes the network message queue paused by the
 * lobby, and joining a lobby joins or creates the room "Alpha".
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuMechClass : MonoBehaviour {
    public Text descText;
    public MechClassInfo[] mechClassInfo;
    public MenuMechMod menuMechMod;
	public GoogleAnalyticsV3 googleAn;

    private GameObject[] mechs;    
    private int currentClassIdx;
    
    private Vector3 rotVec = Vector3.zero;

    void Start() {
	PhotonNetwork.isMessageQueueRunning = true;
	
        mechs = new GameObject[mechClassInfo.Length];
        for (int i = 0; i < mechs.Length; i++) {
            mechs[i] = (GameObject) GameObject.Instantiate(Resources.Load<GameObject>(mechClassInfo[i].prefabName), new Vector3(250.7f, 59.2f, 113.4f), Quaternion.identity);
            // The controller, input and display are switched off and physics made kinematic, so
            // the preview only turns in place.
            mechs[i].gameObject.GetComponent<MechController>().enabled = false;
            mechs[i].gameObject.GetComponent<UserInput>().enabled = false;
            mechs[i].gameObject.GetComponentInChildren<MechDisplay>().Hide();
            mechs[i].rigidbody.isKinematic = true;

            mechs[i].gameObject.SetActive(false);
        }

        Show();
    }
	
	void OnJoinedLobby() {
		Debug.Log ("In lobby");
		PhotonNetwork.JoinOrCreateRoom ("Alpha", null, TypedLobby.Default);
	} 
	void OnJoinedRoom() {
		Debug.Log ("Continue");
		
	}

    void Update() {
        // This turns the preview 75 degrees per second around the vertical axis.
        rotVec.y += Time.smoothDeltaTime * 75;
        mechs[currentClassIdx].transform.rotation = Quaternion.Euler(rotVec);
    }

    public void Hide() {
        mechs[currentClassIdx].gameObject.SetActive(false);
        gameObject.SetActive(false);
    }

    public void Show() {

		googleAn.LogScreen ("MechClass");

        // Index 0 is shown first and is then replaced by the class whose prefab matches the saved
        // MechClass, if there is one.
        UpdateInfo(0);

        // find first in classpref list
        for (int i = 0; i < mechClassInfo.Length; i++) {
            if (PlayerPrefs.GetString("MechClass") == mechClassInfo[i].prefabName) {
                UpdateInfo(i);

                break;
            }
        }

        FindObjectOfType<TouchController>().enabled = false;

        gameObject.SetActive(true);

        AdXXX.Show(false);
    }

    public void ShowLightClass() {
        UpdateInfo(0);
    }

    public void ShowMediumClass() {
        UpdateInfo(1);
    }

    public void ShowHeavyClass() {
        UpdateInfo(2);
    }

    public void Menu() {
        PhotonNetwork.Disconnect();

        Application.LoadLevel("Menu");
    }

    public void Select() {
        Hide();

        string prefabName = mechClassInfo[currentClassIdx].prefabName;

		PlayerPrefs.SetString ("MechClass", prefabName);
		menuMechMod.Show ();
    }

    public void UpdateInfo(int idx) {
        // The old preview is hidden only when switching classes. The spin angle then resets to 150
        // so every class starts from the same view.
        if (currentClassIdx != idx) {
            mechs[currentClassIdx].gameObject.SetActive(false);
        }

        descText.text = mechs[idx].GetComponent<MechController>().GetInfoText();
        mechs[idx].gameObject.SetActive(true);

        currentClassIdx = idx;

        rotVec.y = 150;
    }
}

[System.Serializable]
public class MechClassInfo {
    public string prefabName;
    public string description;
}

/*
 * Runs the weapon loadout screen for the chosen class. Show spawns a local preview mech, re-equips
 * the saved weapons and selects the left weapon mount. The four mount buttons set currentMount,
 * which ChangeSel, Buy and Update then work on. ChangeSel cycles through that mount's mountable
 * weapons, and Buy spends credits and records the purchase. Select spawns the real mech over the
 * network, sends each owned weapon as a buffered RPC and removes the preview.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuMechMod : MonoBehaviour {
    public GameObject panelGame;
    public Button buttonWepLeft;
    public Button buttonWepRight;
    public Button buttonWepShLeft;
    public Button buttonWepShRight;
    public Text textCredits;
    public Text buyText;
    public Text descText;
    public AudioClip clipAttach;

    /// <summary>
    /// Start reads this from the left weapon button, and that colour is restored on any button that
    /// is deselected.
    /// </summary>
    private Color defaultButtonColor;
    private Color activeButtonColor = Color.red;
    private Color disabledColor = Color.gray;

    private MechController currentMech;
    private MechWeaponMount currentMount;
    /// <summary>
    /// Index into currentMount.mountableWeapons; ChangeSel wraps it around at both ends.
    /// </summary>
    private int currentSel;

    void Start() {
        defaultButtonColor = buttonWepLeft.image.color;

        Hide();
    }

    void Update() {

        // Every frame, an owned weapon eases back onto its mount at 10 units per second, while an
        // unowned one rises to 2 units above it.
        if (currentMount.mountedWeapon != null) {

            if (currentMount.mountedWeapon.isOwner) {
                currentMount.mountedWeapon.transform.localPosition = Vector3.MoveTowards(currentMount.mountedWeapon.transform.localPosition, Vector3.zero, Time.deltaTime * 10);
            }
            else {
                currentMount.mountedWeapon.transform.localPosition = Vector3.MoveTowards(currentMount.mountedWeapon.transform.localPosition, Vector3.up * 2f, Time.deltaTime * 10);
            }
        }

    }

    /// <summary>
    /// Returns the first mount on the preview mech with this name, or null. With checkMountCount, a
    /// mount listing no weapons also gives null, which Show uses to disable that mount's button.
    /// </summary>
    private MechWeaponMount FindMount(string name, bool checkMountCount = false) {
        MechWeaponMount[] mounts = currentMech.GetComponentsInChildren<MechWeaponMount>();

        for (int i = 0; i < mounts.Length; i++) {
            if (mounts[i].mountName == name) {

                if (checkMountCount) {
                    if (mounts[i].mountableWeapons.Length <= 0)
                        return null;
                }

                return mounts[i];
            }
        }

        return null;
    }

    public void WeaponLeft() {
        ChangeButtonColor(buttonWepLeft, activeButtonColor);
        ChangeButtonColor(buttonWepRight, defaultButtonColor);
        ChangeButtonColor(buttonWepShLeft, defaultButtonColor);
        ChangeButtonColor(buttonWepShRight, defaultButtonColor);

        currentMount = FindMount("Mount_Weapon_L");

        SetCorrectSel();
    }

    public void WeaponRight() {
        ChangeButtonColor(buttonWepLeft, defaultButtonColor);
        ChangeButtonColor(buttonWepRight, activeButtonColor);
        ChangeButtonColor(buttonWepShLeft, defaultButtonColor);
        ChangeButtonColor(buttonWepShRight, defaultButtonColor);

        currentMount = FindMount("Mount_Weapon_R");

        SetCorrectSel();
    }

    public void WeaponShLeft() {
        ChangeButtonColor(buttonWepLeft, defaultButtonColor);
        ChangeButtonColor(buttonWepRight, defaultButtonColor);
        ChangeButtonColor(buttonWepShLeft, activeButtonColor);
        ChangeButtonColor(buttonWepShRight, defaultButtonColor);

        currentMount = FindMount("Mount_Rockets_L");

        SetCorrectSel();
    }

    public void WeaponShRight() {
        ChangeButtonColor(buttonWepLeft, defaultButtonColor);
        ChangeButtonColor(buttonWepRight, defaultButtonColor);
        ChangeButtonColor(buttonWepShLeft, defaultButtonColor);
        ChangeButtonColor(buttonWepShRight, activeButtonColor);

        currentMount = FindMount("Mount_Rockets_R");

        SetCorrectSel();
    }

    private void ChangeButtonColor(Button btn, Color newColor) {
        // A disabled button is always grey, whatever colour was requested.
        if (!btn.interactable)
            btn.image.color = disabledColor;
        else
            btn.image.color = newColor;
    }

    private void SetCorrectSel() {

        if (currentMount.mountedWeapon == null) {

            currentSel = 0;

            descText.text = string.Empty;

            buyText.transform.parent.gameObject.SetActive(false);

            return;
        }

        // find pos in weapon array
        for (int i = 0; i < currentMount.mountableWeapons.Length; i++) {
            if (currentMount.mountableWeapons[i] == currentMount.mountedWeapon.prefabName) {
                currentSel = i;
                break;
            }
        }

        descText.text = currentMount.mountedWeapon.GetInfoText();
        buyText.text = "BUY+EQUIP $ " + currentMount.mountedWeapon.BuyPrice;

        // The buy button is shown only for a weapon the player does not yet own.
        buyText.transform.parent.gameObject.SetActive(!currentMount.mountedWeapon.isOwner);
    }

    public void ChangeSel(int val) {
		buyText.transform.parent.gameObject.SetActive (true);

        if (currentMount.mountedWeapon != null) {
            currentMount.mountedWeapon.transform.localPosition = Vector3.zero;
        }

        currentSel += val;

        // The index wraps around: with 3 weapons, +1 from index 2 gives 0, and -1 from 0 gives 2.
        if (currentSel > currentMount.mountableWeapons.Length - 1) {
            currentSel = 0;
        }

        if (currentSel < 0) {
            currentSel = currentMount.mountableWeapons.Length - 1;
        }


        currentMount.ReplaceWeapon(currentMount.mountableWeapons[currentSel]);
        // The new weapon starts 2.5 units above its mount along this object's up axis, and Update
        // then moves it toward its target position.
        currentMount.mountedWeapon.transform.localPosition += transform.up * 2.5f;

        descText.text = currentMount.mountedWeapon.GetInfoText();



        // A weapon that was bought before, or costs nothing, only needs equipping; otherwise its
        // price is shown.
        if (PlayerPrefs.GetInt(currentMount.mountedWeapon.prefabName + "_Buy") <= 0 && currentMount.mountedWeapon.BuyPrice > 0) {
            buyText.text = "BUY+EQUIP $ " + currentMount.mountedWeapon.BuyPrice;
        }
        else {
            buyText.text = "EQUIP";
        }
    }

    public void Reset() {
        Show();
    }

    /// <summary>
    /// Returns the prefab name only when the mount exists, holds a weapon and that weapon is owned;
    /// otherwise it returns an empty string, which SendWeaponEquipment skips.
    /// </summary>
    public string GetMountedWeapon(string name) { 
        MechWeaponMount mount =  FindMount(name);

        if (mount == null) {
            return string.Empty;
        }

        if (mount.mountedWeapon == null) {
            return string.Empty;
        }

        if (!mount.mountedWeapon.isOwner) {
            return string.Empty;
        }

        return mount.mountedWeapon.prefabName;
    }

    public void Select() {
        Hide();

        panelGame.SetActive(true);

        // spawn mech and init
        GameObject playerMech = (GameObject)PhotonNetwork.Instantiate(PlayerPrefs.GetString("MechClass"), FindObjectOfType<SpawnManager>().GetSpawn().GetPos(), Quaternion.identity, 0);
        Camera.main.GetComponent<UserCam>().targetMech = playerMech.GetComponent<MechController>();
        
        FindObjectOfType<TouchController>().enabled = true;

        SendWeaponEquipment(playerMech, "Mount_Weapon_L");
        SendWeaponEquipment(playerMech, "Mount_Weapon_R");
        SendWeaponEquipment(playerMech, "Mount_Rockets_L");
        SendWeaponEquipment(playerMech, "Mount_Rockets_R");

        // The preview is destroyed only after the mounts are read, because GetMountedWeapon
        // searches currentMech.
        Destroy(currentMech.gameObject);

        WeaponFireButton[] wepFireBtn = FindObjectsOfType<WeaponFireButton>();
        for (int i = 0; i < wepFireBtn.Length; i++) {
            wepFireBtn[i].ResetState();
        }

        System.GC.Collect();
    }

    private void SendWeaponEquipment(GameObject playerMech, string mountName) {
        string weaponName = GetMountedWeapon(mountName);

        if (weaponName.Length <= 0)
            return;

        // AllBuffered keeps the call on the server, so players who join later also run
        // EquipWeapon. Two freshly allocated view IDs are passed along with it.
        playerMech.GetPhotonView().RPC("EquipWeapon", PhotonTargets.AllBuffered, 
                                       playerMech.GetPhotonView().viewID, mountName, weaponName, 
                                       PhotonNetwork.AllocateViewID(), PhotonNetwork.AllocateViewID());
    }

    public void Hide() {
        gameObject.SetActive(false);
    }

    public void Buy() {

        // The method returns early only if the weapon was never bought and the player's credits
        // are below its price.
        if (PlayerPrefs.GetInt(currentMount.mountedWeapon.prefabName + "_Buy") <= 0 &&
            PlayerStats.GetCredits() < currentMount.mountedWeapon.BuyPrice)
            return;

        currentMount.mountedWeapon.isOwner = !currentMount.mountedWeapon.isOwner;

        if (PlayerPrefs.GetInt(currentMount.mountedWeapon.prefabName + "_Buy") <= 0) {
            RefreshCredits(-currentMount.mountedWeapon.BuyPrice);
        }


        buyText.transform.parent.gameObject.SetActive(false);

        AudioSource.PlayClipAtPoint(clipAttach, Camera.main.transform.position);

        // The purchase flag and the weapon per mount are saved here, and Show re-equips from those
        // last_mount_ keys next time.
        PlayerPrefs.SetInt(currentMount.mountedWeapon.prefabName + "_Buy", 1);
        PlayerPrefs.SetString("last_mount_" + currentMount.mountName, currentMount.mountedWeapon.prefabName);
    }

    private void RefreshCredits(int val) {
        PlayerStats.UpdateCredits(val);

        // A delta of 0, as Show uses, only refreshes the label.
        textCredits.text = "$ " + PlayerStats.GetCredits();
    }

    public void Show() {
        RefreshCredits(0);

        gameObject.SetActive(true);

        // remove old
        if (currentMech != null) {
            // Destroying the old preview first means repeated Show calls, for example through
            // Reset, do not stack previews.
            Destroy(currentMech.gameObject);
        }

        // spawn new
        currentMech = ((GameObject)GameObject.Instantiate(Resources.Load<GameObject>(PlayerPrefs.GetString("MechClass")), new Vector3(250.7f, 59.2f, 113.4f), Quaternion.identity)).GetComponent<MechController>();

        currentMech.enabled = false;
        currentMech.GetComponentInChildren<MechDisplay>().Hide();
        // The preview gets the same inert setup as the class previews and is turned to a fixed yaw
        // of 230 degrees.
        currentMech.rigidbody.isKinematic = true;

        currentMech.transform.rotation = Quaternion.Euler(new Vector3(0, 230, 0));

        buttonWepLeft.interactable = FindMount("Mount_Weapon_L", true) != null;
        buttonWepRight.interactable = FindMount("Mount_Weapon_R", true) != null;
        buttonWepShLeft.interactable = FindMount("Mount_Rockets_L", true) != null;
        buttonWepShRight.interactable = FindMount("Mount_Rockets_R", true) != null;

        // load auto equip
        MechWeaponController mechWepController = currentMech.gameObject.GetComponent<MechWeaponController>();
        // Both arm mounts start with the level-1 cannon, and a saved last_mount_ entry for any
        // mount then overrides it.
        mechWepController.SetMountWeapon("Mount_Weapon_L", "Weapon_cannon_lvl1", true);
        mechWepController.SetMountWeapon("Mount_Weapon_R", "Weapon_cannon_lvl1", true);

        if (PlayerPrefs.GetString("last_mount_Mount_Weapon_L").Length > 0) {
            mechWepController.SetMountWeapon("Mount_Weapon_L", PlayerPrefs.GetString("last_mount_Mount_Weapon_L"), true);
        }

        if (PlayerPrefs.GetString("last_mount_Mount_Weapon_R").Length > 0) {
            mechWepController.SetMountWeapon("Mount_Weapon_R", PlayerPrefs.GetString("last_mount_Mount_Weapon_R"), true);
        }

        if (PlayerPrefs.GetString("last_mount_Mount_Rockets_L").Length > 0) {
            mechWepController.SetMountWeapon("Mount_Rockets_L", PlayerPrefs.GetString("last_mount_Mount_Rockets_L"), true);
        }

        if (PlayerPrefs.GetString("last_mount_Mount_Rockets_R").Length > 0) {
            mechWepController.SetMountWeapon("Mount_Rockets_R", PlayerPrefs.GetString("last_mount_Mount_Rockets_R"), true);
        }

        // Selecting the left mount also sets currentMount, which Update reads on every frame.
        WeaponLeft();
    }
}

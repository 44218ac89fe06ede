/*
 * Runs the main menu. It shows a saved or random player name, and Play saves the trimmed name and
 * loads the lobby. Holding Escape swaps to a quit panel. A rate button appears only after enough
 * launches and days.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuMain : MonoBehaviour {
	public Button btnRate;
	public InputField inputPlayerName;
	public GoogleAnalyticsV3 googleAn;
	public GameObject panelMenu;
	public GameObject panelQuit;

	// Use this for initialization
	void Awake () {
		HandleRateButton ();	

		// A first-time player gets a name like "Pilot_1234", with the number between 0 and 9999.
		inputPlayerName.text = PlayerPrefs.GetString("PlayerName", "Pilot_" + Random.Range(0,10000));

		googleAn.LogScreen ("MainMenu");
	}

	public void QuitYes(){
		Application.Quit();
	}
	
	public void QuitNo(){
		panelMenu.gameObject.SetActive(true);
		panelQuit.gameObject.SetActive(false);
	}

	void Update(){
		if (Input.GetKey (KeyCode.Escape)) {
			panelMenu.gameObject.SetActive(false);
			panelQuit.gameObject.SetActive(true);
		}
	}

	/*
	 * rate app button
	 */
	private void HandleRateButton(){
		// Each launch adds one to a counter. The button shows at 7 or more launches and at least 3
		// whole days since the first saved date; for example, 8 launches on day 2 keep it hidden.
		PlayerPrefs.SetInt ("app_startup", PlayerPrefs.GetInt ("app_startup") + 1);
		
		if (!PlayerPrefs.HasKey ("app_first_start")) {
			PlayerPrefs.SetString("app_first_start", System.DateTime.Now.Date.ToString());
		}
		
		System.DateTime dateTimeFrom = System.DateTime.Parse (PlayerPrefs.GetString("app_first_start"));
		
		double days = (System.DateTime.Now - dateTimeFrom).Days;
		
		if (PlayerPrefs.GetInt ("app_startup") >= 7 && days >= 3) {
			btnRate.gameObject.SetActive(true);
		}
		else{
			btnRate.gameObject.SetActive(false);
		}
	}

	/*
	 * join lobby
	 * */
	public void Play(){
		string playerName = inputPlayerName.text.Trim ();
		if (playerName.Length <= 0)		
			return;
		
		PlayerPrefs.SetString ("PlayerName", playerName);
		
		Application.LoadLevel ("Lobby");
	}

	public void MoreGames(){
		Application.OpenURL ("https://play.google.com/store/apps/developer?id=Sample+Studio");
	}

	public void RateApp(){
		Application.OpenURL ("market://details?id=com.pelvarel.BattleMechWar");
	}
	}

// Stand-ins for the AdMob plug-in and Google Analytics: ad and analytics services are not rebuilt;
// they print what the phone would show or send.
using UnityEngine;

public class AdmobAd {
	internal static AdmobAd instance;
	string interstitialId;
	bool testMode;
	bool loaded;

	public static AdmobAd Instance() { return instance ?? (instance = new AdmobAd()); }

	public void Init(string bannerId, string interstitialId) { this.interstitialId = interstitialId; }
	public void SetTestMode(bool testMode) { this.testMode = testMode; }
	public void LoadInterstitialAd(bool hidden) { loaded = true; }

	// a loaded interstitial is shown once; another must be loaded before the next
	public void ShowInterstitialAd() {
		if (!loaded) return;
		loaded = false;
		Debug.Log("AdMob: interstitial " + interstitialId + " shown (test mode: " + testMode + ")");
	}
}

public class GoogleAnalyticsV3 : MonoBehaviour {
	public void LogScreen(string title) { Debug.Log("Analytics: screen " + title); }
}

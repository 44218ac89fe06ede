/*
 * Wraps the AdmobAd singleton in static calls and stores a timestamp in PlayerPrefs under
 * "_ad_time"; Init keeps the screen awake and runs ADXXX_Setup before it sets test mode.
 */
using UnityEngine;

public class ADXXX_Base : MonoBehaviour {
	public static void Show() {
		AdmobAd.Instance().ShowInterstitialAd();
    }

    public static void Init() {
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        ADXXX_Setup.Setup();
        AdmobAd.Instance().SetTestMode(ADXXX_Setup.AD_TEST);
    }

    public static void Preload() {
        AdmobAd.Instance().LoadInterstitialAd(true);
    }

    // used to keep track of time
    public static void SaveTime() {
        PlayerPrefs.SetString("_ad_time", System.DateTime.Now.ToBinary().ToString());
    }
    
    public static int LoadTime() {
        if (!PlayerPrefs.HasKey("_ad_time")) {
            return 0;
        }
        
        System.DateTime loaded = System.DateTime.FromBinary(System.Convert.ToInt64(PlayerPrefs.GetString("_ad_time")));
        // Gives the seconds since the saved time; the cast truncates, so 90.7 seconds gives 90.
        return (int)(System.DateTime.Now - loaded).TotalSeconds;
    }
}

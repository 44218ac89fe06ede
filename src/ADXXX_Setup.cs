/*
 * Chooses a banner and an interstitial ad unit ID and hands both to AdmobAd.
 */
using UnityEngine;

public class ADXXX_Setup : MonoBehaviour {
    public static bool AD_TEST = false;

    public static void Setup() {
        string[] banner_key = new string[] { "ca-app-pub-XXXXXXXXXXXXXXXX/BANNER_AD_UNIT_ID" };
        string[] interstit_key = new string[] { "ca-app-pub-XXXXXXXXXXXXXXXX/INTERSTITIAL_AD_UNIT_ID" };

		// The integer Random.Range excludes its upper bound, so each index stays valid.
		AdmobAd.Instance().Init(banner_key[Random.Range(0, banner_key.Length)], interstit_key[Random.Range(0, interstit_key.Length)]);
    }
}

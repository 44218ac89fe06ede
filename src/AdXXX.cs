using UnityEngine;

public class AdXXX : MonoBehaviour {
    /// <summary>
    /// Integer Random.Range excludes 6, so the interval is 180, 240 or 300 seconds.
    /// </summary>
    private static int AD_INTERVAL = Random.Range(3, 6) * 60;
    private static bool TRY_PRELOAD = false;

    // init ad manager
    public static void Init(bool initPreload = true) {
        ADXXX_Base.Init();
        // Backdating the saved time by a day lets the first unskipped Show pass the interval
        // check.
        PlayerPrefs.SetString("_ad_time", System.DateTime.Now.AddDays(-1).ToBinary().ToString());
        PlayerPrefs.SetInt("_ad_preload", 0);

        // skip first ad for better user experience
        PlayerPrefs.SetInt("_ad_first", 1);

        if (initPreload) {
            TRY_PRELOAD = true;
            Preload();
        }
    }

    // if ads cached, do nothing
    // load otherwise
    public static void Preload() {
        if (PlayerPrefs.GetInt("_ad_preload") > 0) {
            return;
        }

        ADXXX_Base.Preload();
        PlayerPrefs.SetInt("_ad_preload", 1);
    }

    // show ad once the interval since the last one has passed
    public static void Show(bool showFirst = true) {
        // Only calls with showFirst false clear the skip flag; calls with showFirst true leave it
        // set.
        if (!showFirst && PlayerPrefs.GetInt("_ad_first") == 1) {
            Debug.Log("Skipping first ad");
            PlayerPrefs.SetInt("_ad_first", 0);
            return;
        }

        // preload if needed
        if (TRY_PRELOAD) {
            Preload();
        }

        // Clearing the preload flag after showing lets the next Show request a fresh interstitial.
        if (ADXXX_Base.LoadTime() >= AD_INTERVAL)
        {
            // save time
            ADXXX_Base.SaveTime();

            // show on loaded
            ADXXX_Base.Show();

            // let preload again
            PlayerPrefs.SetInt("_ad_preload", 0);

            // update interval
            AD_INTERVAL = Random.Range(3, 6) * 60;
        }
    }
}

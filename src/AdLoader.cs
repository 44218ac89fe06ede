/*
 * Keeps the device screen awake, then loads the "Splash" scene on start.
 */
using UnityEngine;

public class AdLoader : MonoBehaviour {
    void Start() {
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        Application.LoadLevel("Splash");
    }
}

/*
 * Keeps the player's credit count in PlayerPrefs under the "credits" key, stored shifted by a
 * constant offset that each read subtracts again.
 */
using UnityEngine;


    public class PlayerStats : MonoBehaviour {
	    private const int MAGIC_NUMBER = 123456;
	
	    public static int GetCredits() {
		    // A missing key defaults to the offset itself, so it reads back as zero credits.
		    int temp = PlayerPrefs.GetInt ("credits", MAGIC_NUMBER);
		    return temp - MAGIC_NUMBER;
	    }
	
	    public static void SetCredits(int newValue) {
		    PlayerPrefs.SetInt ("credits", newValue + MAGIC_NUMBER);
	    }
	
	    public static void UpdateCredits(int val) {
		    PlayerPrefs.SetInt ("credits", (GetCredits () + val + MAGIC_NUMBER));
	    }
    }

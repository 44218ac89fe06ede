/*
 * Keeps a fixed pool of 15 shells, created at Start, and reuses them round-robin, so the 16th
 * ejection recycles the first shell wherever it is.
 */
using UnityEngine;

public class ShellEjector : MonoBehaviour {
	public GameObject shellPrefab;
	int MaxVisualShells=15;
	int currentShell=0;
	Shell[] shells;

	// Use this for initialization
	void Start () {
		shells=new Shell[MaxVisualShells];
		for (var i=0;i<shells.Length;i++){
			shells[i]=((GameObject)Instantiate(shellPrefab)).GetComponent<Shell>();
			shells[i].gameObject.SetActive(false);
		}
	}
	
	public void EjectShell(MechWeapon weapon){
		shells[currentShell].Reset(weapon,transform.position);
		currentShell++;
		if (currentShell>=MaxVisualShells){
			currentShell=0;
		}
	}
}

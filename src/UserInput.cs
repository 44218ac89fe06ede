/*
 * Feeds the local player's touch controls into the mech controller each frame. The stick axes set
 * movement and turning, a horizontal drag across the SCREEN zone sets aiming, and the Jump button
 * triggers a jump.
 */
using UnityEngine;

[RequireComponent(typeof(MechController))]
public class UserInput : MonoBehaviour {
    TouchController touchCtrl;
    TouchZone touchZoneScreen;
	MechController mechController;

	// Use this for initialization
	void Start () {
		mechController=GetComponent<MechController>();
		touchCtrl=(TouchController)FindObjectOfType(typeof(TouchController));
        touchZoneScreen=touchCtrl.GetZone("SCREEN");
	}
	// Update is called once per frame
	void Update () {
		// Only the locally owned mech reads input.
		if (!mechController.photonView.isMine)return;
		if (mechController==null || touchCtrl==null || !touchCtrl.enabled)return;
		mechController.inputMove=CFInput.GetAxis("Vertical");
		mechController.inputRotate=CFInput.GetAxis("Horizontal");
        // The normalized horizontal drag is scaled by 150.
        mechController.inputAim=touchZoneScreen.GetUniDragDelta(TouchCoordSys.NormalizedScreen, true).x*150;
		if (CFInput.GetButtonDown("Jump")){
			mechController.Jump();
		}
	}


}

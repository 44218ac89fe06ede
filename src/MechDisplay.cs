/*
 * Shows a world-space name and distance label above another player's mech, facing the main camera,
 * while the camera follows a mech. MechController hides the label for the local player's mech and
 * on death.
 */
using UnityEngine;

public class MechDisplay : MonoBehaviour 
{
	public TextMesh border;
	public TextMesh dist;
	public TextMesh playerName;

	MechController mechController;
	UserCam userCam;

	public bool isActive = true;

	void Start()
	{
		mechController = GetComponentInParent<MechController> ();
		userCam = Camera.main.GetComponent<UserCam> ();
		if (mechController.photonView.owner != null) {
			playerName.text = mechController.photonView.owner.name;
		}
	}

	void Update()
	{
		if (!isActive)
			return;
		if (userCam == null || userCam.targetMech == null)
			return;
		transform.LookAt (Camera.main.transform);

		// Distance is measured between this label and the mech the camera follows.
		int distance = CalculateDistance(transform.position, userCam.targetMech.transform.position);
		dist.text = distance.ToString() + " m";
	}

	public static int CalculateDistance(Vector3 targetPos, Vector3 calcPos)
	{
		// Subtracts 11 units and clamps at zero: 15.4 rounds to 4 m, and anything up to 11.5 shows
		// 0 m.
		int distance = Mathf.RoundToInt(Vector3.Distance(targetPos, calcPos) - 11);
        if (distance <= 0)
				return 0;
		return distance;
	}

	public void Hide()
	{
		// Clearing isActive also stops the Update loop from facing the camera and refreshing the
		// text.
		isActive = false;
		border.gameObject.SetActive (false);
		dist.gameObject.SetActive (false);
		playerName.gameObject.SetActive (false);
	}
}

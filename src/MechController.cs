/*
 * Runs each mech's per-frame behaviour: damage effects, target picking, leg and upper-body
 * movement, jumping, death and respawn, and Photon network sync. The owning client picks a target
 * and sets the aim point, then sends position, rotations, aim and raw inputs through
 * OnPhotonSerializeView. Other clients read these values back and run the same movement code from
 * the received inputs. Init must run after the components are looked up in Awake and again on
 * respawn, because it restores the speed factor and layer that Die and leg damage change.
 */
using UnityEngine;
using System.Collections;

public class MechController : Photon.MonoBehaviour
{
	public float inputMove;
	public float inputRotate;
	public float inputAim;
	public int inputFire;
	public Vector3 aimingPosition;
	public MechController targetMech;

	public GameObject upperMech;
	public GameObject lowerMech;

	public DamageHandler damageLegs;
	public DamageHandler damageCockpit;
	public string displayName;
	public string description;

	public float SpeedFactor;

	public AudioClip moveClip;
	public AudioClip jumpClip;

	public float bestTargetingAngle;
	bool isGrounded;
	EffectHelper effectHelper;
	MechDisplay mechDisplay;

	private int HashAnimMovement = Animator.StringToHash ("Move");
	private int HashFallBack = Animator.StringToHash ("Fall_back");
	private int HashFallForward = Animator.StringToHash ("Fall_forward");

	//for anim on move
	private float MovementSpeed = 5.94f;
	private float ChangeDirSpeed = 150.0f;
	private float AimRotSpeed = 100.0f;
	private float ToleratedRotDiff = 30.0f;


	//movement and turn
	MechWeaponController mechWeaponController;
	Animator animator;
	bool isAlive = true;
	/// <summary>
	/// Working speed multiplier. It starts as SpeedFactor in Init, drops to 40% once leg health is
	/// at or below 25%, and becomes 0 when the legs are destroyed.
	/// </summary>
	private float currentSpeedFactor;
	/// <summary>
	/// Rotation the upper body eases back to while moving; it is updated by aiming input, network
	/// reads and Init.
	/// </summary>
	private Quaternion desiredRot;
	private Vector3 rotateVec = Vector3.zero;

	void Awake()
	{
		effectHelper = EffectHelper.FindInstance ();
		mechWeaponController = GetComponent<MechWeaponController> ();
		mechDisplay = GetComponentInChildren<MechDisplay> ();
		animator = GetComponent<Animator> ();
		// Init reads animator and upperMech, so it must run after the GetComponent lookups above.
		Init ();
		if (photonView.isMine)
		{
			// The local player's own mech hides its name and distance labels.
			mechDisplay.Hide ();
		}
	}

	void Update()
	{
		// Fire shows at 10% cockpit health or below, and smoke from just above 10% up to 20%; this
		// runs before the alive check, so wrecks keep burning.
		if (damageCockpit.Percent() <= 0.1f)
		{
			effectHelper.EmitFire (upperMech.transform.position, 1);
		}
		else if (damageCockpit.Percent() <= 0.2f)
		{
			effectHelper.EmitSmoke (upperMech.transform.position, 1);
		}

		if (!isAlive)			
			return;

		if (photonView.isMine)
		{
			// Grounded means there is any collider within 2.5 units straight below the pivot; Jump
			// depends on this.
			isGrounded = Physics.Raycast (transform.position, -Vector3.up, 2.5f);
			MechController[] mechs = GameObject.FindObjectsOfType<MechController> ();
			targetMech = null;
			float bestScore = float.MinValue;


			float score = float.MinValue;

			for (int i=0; i<mechs.Length; i++)
			{
				if (mechs[i].GetInstanceID() == this.GetInstanceID())
					continue;
				if (mechs[i].damageCockpit.IsDestroyed())
					continue;

				Vector3 dir = mechs[i].transform.position - upperMech.transform.position;
				dir.y = 0;
				dir.Normalize ();
				float dot = Vector3.Dot (upperMech.transform.forward, dir);
				// Because dir is normalized just above, its squared length is 1 (or 0 if both
				// mechs are at the same spot), so the score works out to the dot product. The mech
				// most nearly in front of the upper body wins, and with >= a tie goes to the later
				// mech in the array.
				score = dir.sqrMagnitude * dot;
				if (score >= bestScore) {
					bestTargetingAngle = dot;
					bestScore = score;
					targetMech = mechs [i];
				}
			}

			if (targetMech != null)
			{
				aimingPosition = targetMech.transform.position + 3 * Vector3.up;
			}
			else
			{
				// With no living target, the aim point is 50 units straight ahead of the upper
				// body.
				aimingPosition = upperMech.transform.position + upperMech.transform.forward * 50.0f;
			}

		}

		if (damageCockpit.IsDestroyed())
		{
			Die ();
			return;
		}

		float move = inputMove;

		if (damageLegs.Percent() <= 0.25f)
		{
			currentSpeedFactor = SpeedFactor * 0.4f;
		}
		if (damageLegs.IsDestroyed())
		{
			currentSpeedFactor = 0.0f;
		}

		move *= currentSpeedFactor;

		animator.SetFloat (HashAnimMovement, Mathf.Abs(move));
		animator.speed = 1;

		if (inputAim != 0.0f)
		{
			rotateVec.y = AimRotSpeed * Time.deltaTime * inputAim;
			upperMech.transform.Rotate (rotateVec);
			desiredRot = upperMech.transform.rotation;
		}
		// While idle, everything is frozen except vertical position, so the mech can still fall or
		// jump without being pushed sideways.
		rigidbody.constraints = RigidbodyConstraints.FreezeAll ^ RigidbodyConstraints.FreezePositionY;

		if (inputRotate != 0.0f || move != 0.0f)
		{
			rigidbody.constraints = RigidbodyConstraints.FreezeRotation;
			// Input is read in the upper body's frame: with move 1 and rotate 0 the legs head
			// where the torso faces, and with move 0 and rotate 1 they head to the torso's right.
			Vector3 targetDirection = new Vector3 (inputRotate, 0.0f, move);

			Vector3 newDir = upperMech.transform.TransformDirection(targetDirection);
			newDir.y = 0;
			newDir.Normalize ();
			Quaternion dirRot = Quaternion.LookRotation(newDir, Vector3.up);

			// slowly rotate the lower body 
			transform.rotation = Quaternion.RotateTowards(transform.rotation, dirRot, ChangeDirSpeed * Time.deltaTime);

			//match with head rotation 
			upperMech.transform.rotation = Quaternion.RotateTowards(upperMech.transform.rotation, desiredRot, ChangeDirSpeed * Time.deltaTime);

			// move already includes currentSpeedFactor, so that factor applies to it twice while
			// rotate input gets it once. For example, SpeedFactor 1 with inputs 0.5 and 0.5 gives
			// min(1, 1) = 1, which is 5.94 units per second.
			float targetSpeed = Mathf.Min (Mathf.Abs (move) + Mathf.Abs (inputRotate), 1.0f) * currentSpeedFactor;

			animator.speed = targetSpeed;

			// The legs only advance once they are within 30 degrees of the wanted heading; until
			// then they just turn at 150 degrees per second.
			if (Mathf.Abs (Mathf.DeltaAngle (transform.rotation.eulerAngles.y, dirRot.eulerAngles.y)) < ToleratedRotDiff) {
				//move the rigid body, rotation of the mech determines the direction
				rigidbody.MovePosition (rigidbody.position + transform.forward * targetSpeed * MovementSpeed * Time.deltaTime);
			}
		}
	}

	public string GetInfoText()
	{
		return displayName + "\n\n" 
			+ description +"\n\n" 
			+ "Mech hitpoints: " + damageCockpit.Total()+ "\nLegs hitpoints: " + damageLegs.Total() + "\nSpeed Index: " + SpeedFactor + "\nWeapon Slots: " + mechWeaponController.NumberOfMounts();
	}

	public void PlayFootDown()
	{
		audio.volume = 0.5f;
		audio.clip = moveClip;
		audio.Play ();
	}

	void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info) 
	{
		//base transform position
		if (stream.isWriting && photonView.isMine) 
		{
			stream.SendNext (rigidbody.position);
			stream.SendNext (rigidbody.rotation);
			stream.SendNext (upperMech.transform.rotation);
			stream.SendNext (aimingPosition);
			stream.SendNext (inputMove);
			stream.SendNext (inputRotate);
			stream.SendNext (inputAim);
		} 
		else if (stream.isReading && !photonView.isMine) 
		{
			Vector3 transPos = (Vector3) stream.ReceiveNext ();
			Quaternion rigTrans = (Quaternion) stream.ReceiveNext ();
			Quaternion upTrans = (Quaternion) stream.ReceiveNext ();
			Vector3 aimPosNetwork = (Vector3)stream.ReceiveNext();
			// Remote copies close a share of the gap each update instead of snapping to the
			// received position; the upper body uses a faster factor.
			rigidbody.position = Vector3.Lerp(rigidbody.position, transPos, 10*Time.deltaTime);
			rigidbody.rotation = Quaternion.Lerp(rigidbody.rotation, rigTrans, 10*Time.deltaTime);
			upperMech.transform.rotation = Quaternion.Lerp(upperMech.transform.rotation, upTrans, 50*Time.deltaTime);
			aimingPosition = aimPosNetwork;
			inputMove = (float) stream.ReceiveNext ();
			inputRotate = (float) stream.ReceiveNext ();
			inputAim = (float) stream.ReceiveNext ();
			// Keeps movement from rotating a remote upper body away from the rotation just
			// received.
			desiredRot = upperMech.transform.rotation;
		}
	}

	public void Jump()
	{
		if (damageLegs.IsDestroyed())
			return;
		if (isGrounded)
		{
			// Others get the jump by RPC and the owner runs it directly, so every copy of this
			// mech gets the impulse.
			photonView.RPC ("DoJump", PhotonTargets.Others, photonView.viewID);
			DoJump (photonView.viewID);
		}
	}

	[PunRPC]
	void DoJump(int viewId)
	{
		// Skips calls whose view id does not match this mech's PhotonView.
		if (photonView.viewID != viewId)
			return;

		// Impulse scaled by mass, giving an upward velocity change of 20 whatever the mass.
		rigidbody.AddForce (Vector3.up * 20.0f * rigidbody.mass, ForceMode.Impulse);
	}

	void SetLayer(int newLayer, Transform trans)
	{
		trans.gameObject.layer = newLayer;
		foreach (Transform child in trans)
		{
			child.gameObject.layer = newLayer;
			if (child.childCount > 0)
			{
				// The recursive call sets the child again and then walks its children, so every
				// level of the hierarchy gets the layer.
				SetLayer (newLayer, child.transform);
			}
		}
	}

	[PunRPC]
	public void EquipWeapon(int viewId, string mountName, string weaponName, int allocWepViewId, int allocDmgViewId)
	{
		if (photonView.viewID != viewId)
			return;

		//only set for mount, set to weapon
		MechWeapon weapon = mechWeaponController.SetMountWeapon (mountName, weaponName, true);
		// Uses the PhotonView ids passed in for the new weapon and its damage handler.
		weapon.GetComponent<PhotonView> ().viewID = allocWepViewId;
		weapon.GetComponentInChildren<DamageHandler> ().GetComponent<PhotonView> ().viewID = allocDmgViewId;
	}

	//called from object pool on get OR respawn
	public void Init()
	{
		animator.speed = 1.0f;
		desiredRot = upperMech.transform.rotation;
		rigidbody.isKinematic = false;
		SetLayer (LayerMask.NameToLayer ("Mech"), transform);
		currentSpeedFactor = SpeedFactor;
	}

	IEnumerator Respawn()
	{
		// Runs only on the owner. After the death animation it returns the camera and menu to the
		// class-select state, then destroys the networked object 5 seconds later.
		yield return new WaitForSeconds (3.25f);
		Camera.main.GetComponent<UserCam>().targetMech = null;
		Logic logic = Camera.main.GetComponent<Logic>();
		logic.menuMechClass.Show();
		Camera.main.transform.position = logic.startupPos;
		Camera.main.transform.rotation = logic.startupRot;
		logic.panelGame.SetActive(false);
		yield return new WaitForSeconds(5.0f);
		PhotonNetwork.Destroy (gameObject);
	}

	public void Die()
	{
		if (!isAlive)
			return;
		mechDisplay.Hide();
		// Zeroing both health pools makes later damage checks see this mech as destroyed.
		damageCockpit.currentHealth = 0;
		damageLegs.currentHealth = 0;
		effectHelper.EmitMechExplosion(transform.position, 1);

		isAlive = false;
		animator.speed = 0.8f;

		// Random.Range with int bounds excludes the upper bound, so each fall animation has an
		// even chance.
		if (Random.Range(0,2) == 0) 
		{
			animator.CrossFade(HashFallBack, 0.3f);
		} 
		else 
		{
			animator.CrossFade(HashFallForward, 0.3f);
		}
		rigidbody.isKinematic = false;
		// The DeadMech layer is applied to the whole hierarchy; Init switches it back to Mech.
		SetLayer (LayerMask.NameToLayer ("DeadMech"), transform);
		if (photonView.isMine) 
		{
			StartCoroutine ("Respawn");
		}
	}
}

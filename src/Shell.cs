/*
 * Animates one pooled, ejected cartridge. Reset places and shows it at a weapon, and Update then
 * drifts it along that weapon's right axis, captured at reset, while tumbling it randomly and
 * dropping it. It stops moving below height 1 and is hidden once 8 seconds have passed.
 */
using UnityEngine;

public class Shell : MonoBehaviour {
	Vector3 weaponTransformRight;
	MechWeapon weapon;
	float timeLeft;
	float MaxLiveTime=8f;
	Vector3 rotVec=Vector3.zero;
	bool isAlive=true;

	// Use this for initialization
	void Start () {
		rotVec.x=Time.deltaTime*Random.value*450f;
		rotVec.y=Time.deltaTime*Random.value*450f;
		rotVec.z=Time.deltaTime*Random.value*450f;
	}
	
	// Update is called once per frame
	void Update () {
		if (timeLeft>=MaxLiveTime){
			renderer.enabled=false;
			isAlive=false;
			return;
		}
		timeLeft+=Time.deltaTime;
		// A landed shell stays visible and motionless until the timer above hides it.
		if (!isAlive)return;
		Vector3 pos;
		if (weapon.isLeftOrientated){
			pos=transform.position-weaponTransformRight*2.5f*Random.value* Time.deltaTime;
		}else{
			pos=transform.position+weaponTransformRight*2.5f*Random.value* Time.deltaTime;
		}
		rotVec.x=Time.deltaTime*Random.value*450f;
		rotVec.y=Time.deltaTime*Random.value*450f;
		rotVec.z=Time.deltaTime*Random.value*450f;
		transform.Rotate(rotVec);
		pos.y-=Time.deltaTime*-Physics.gravity.y*0.65f;
		// For the first 0.9 s a fading lift is added, so the shell arcs upward before falling. At
		// timeLeft 0.4 it adds 0.5*13 units per second.
		if (timeLeft<0.9f){
			pos.y+=(0.9f-timeLeft)*13f*Time.deltaTime;
		}
		transform.position=pos;
		if (pos.y<=1f){
			isAlive=false;
		}
	}

	public void Reset(MechWeapon weapon,Vector3 pos){
		this.weapon=weapon;
		timeLeft=0f;
		renderer.enabled=true;
		transform.position=pos;
		transform.Rotate(rotVec);
		weaponTransformRight=weapon.transform.right;
		isAlive=true;
		gameObject.SetActive(true);
	}

}

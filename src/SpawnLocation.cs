/*
 * Marks a spawn point and reports its position and its distance to another point.
 */
using UnityEngine;

public class SpawnLocation : MonoBehaviour {

	public Vector3 GetPos(){
		return transform.position;
	}

	public float Dist(Vector3 otherPos){
		return Vector3.Distance(transform.position,otherPos);
	}
}

/*
 * Collects the spawn points among its children at Start and picks one of them for each new spawn.
 */
using UnityEngine;

public class SpawnManager : MonoBehaviour {
	SpawnLocation[] locations;
	int lastSpawn=0;

	// Use this for initialization
	void Start () {
		locations=GetComponentsInChildren<SpawnLocation>();
	}
	
	public SpawnLocation GetSpawn(){
		MechController[] mechs=(MechController[])FindObjectsOfType(typeof(MechController));
		SpawnLocation spawn=locations[0];
		float dist=float.MaxValue;
		for (var i=0;i<locations.Length;i++){
			for (var j=0;j<mechs.Length;j++){
				float newDist=locations[i].Dist(mechs[j].transform.position);
				// Picks the location nearest to any mech while still more than 25 units from it.
				// If no pair qualifies, locations[0] is returned.
				if (newDist<dist && newDist>25){
					spawn=locations[i];
					dist=newDist;
				}
			}
		}
		return spawn;
	}
}

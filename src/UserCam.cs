/*
 * Drives the player's third-person camera and HUD for one mech. Each LateUpdate copies the mech's
 * health into sliders and places the camera behind its upper body. Every 60th frame, UpdateStats
 * refreshes the score, the rank, and the enemy range, health and arrow from Photon player
 * properties. OnGUI draws a red crosshair only when the mech has a target and a targeting angle of
 * at least 0.6.
 */
using UnityEngine;
using UnityEngine.UI;


[RequireComponent(typeof(Camera))]
public class UserCam : MonoBehaviour {
	public MechController targetMech;

	public Texture crosshair;

	public Slider health;
	public Slider healthLegs;
	public Slider healthEnemy;
	public Text txtScore;
	public Text txtRank;
	public Text txtEnemyRange;
	public RawImage arrowImage;
	public Text txtAlone;

	// Use this for initialization
	void Start () {
	}
	void LateUpdate () {
		if (targetMech==null)return;
		health.value=targetMech.damageCockpit.Percent();
		healthLegs.value=targetMech.damageLegs.Percent();
		// Stats refresh once per 60 frames, about once a second at 60 fps.
		if (Time.frameCount%60==0){
			UpdateStats();
		}
		transform.position=targetMech.upperMech.transform.position;
		transform.rotation=targetMech.upperMech.transform.rotation;
		// Places the camera 8 units back along its forward axis and 2.75 units up.
		transform.position-=transform.forward*8f-transform.up*2.75f;
	}

	void UpdateStats(){
		int score=(int)PhotonNetwork.player.customProperties["score"];
		txtScore.text=score+"";
		int thisRank=1;
		int playerCount=PhotonNetwork.playerList.Length;
		for (var i=0;i<playerCount;i++){
			int score2=(int)PhotonNetwork.playerList[i].customProperties["score"];
			// Rank is one plus the number of players with a strictly higher score, so ties share a
			// rank: with scores 30, 20 and 20, a score of 20 ranks 2.
			if (score2>score){
				thisRank++;
			}
		}
		txtAlone.enabled=playerCount<=1;
		txtRank.text=thisRank+" / "+PhotonNetwork.playerList.Length;

		if (targetMech!=null && targetMech.targetMech!=null){
			txtEnemyRange.text=MechDisplay.CalculateDistance(targetMech.targetMech.transform.position,targetMech.transform.position)+" m";
			healthEnemy.value=targetMech.targetMech.damageCockpit.Percent();
			arrowImage.enabled=true;
			healthEnemy.gameObject.SetActive(true);
			Vector3 dir=targetMech.transform.position-targetMech.targetMech.transform.position;
			dir.y=0;
			// A zero horizontal direction gives no angle, so the arrow keeps its last rotation.
			if (dir!=Vector3.zero){
				float angle=Mathf.Atan2(dir.z, dir.x) * Mathf.Rad2Deg+90;

				Vector3 axis=targetMech.upperMech.transform.forward;
				Vector3 zAngle=targetMech.upperMech.transform.rotation.eulerAngles;
				zAngle.z=zAngle.y;

				arrowImage.transform.rotation=Quaternion.AngleAxis(angle, axis)*Quaternion.Euler(zAngle);
				zAngle=arrowImage.transform.rotation.eulerAngles;
				zAngle.y=0;
				arrowImage.transform.rotation=Quaternion.Euler(zAngle);
			}
		}else{
			healthEnemy.gameObject.SetActive(false);
			txtEnemyRange.text="---";
			arrowImage.enabled=false;

		}
	}

	void OnGUI(){
		if (targetMech==null || targetMech.targetMech==null)return;
		if (targetMech.bestTargetingAngle<0.6f)return;

		int size=80;
		Vector3 screenPos=Camera.main.WorldToScreenPoint(targetMech.aimingPosition);
		float yPercent=screenPos.y/Screen.height;
		// The crosshair stays horizontally centred, and its height is clamped to between 24% and
		// 80% of the screen. GUI y grows downward, which is why Screen.height minus screenPos.y is
		// used.
		if (yPercent>(1f-0.2f)){
			screenPos.y=(1f-0.2f)*Screen.height;
		}else if (yPercent<0.24f){
			screenPos.y=0.24f*Screen.height;
		}
		GUI.color=Color.red;
		GUI.DrawTexture(new Rect(Screen.width/2f-size/2f,Screen.height-screenPos.y-size/2f,size,size),crosshair);
	}
}

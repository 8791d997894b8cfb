/*
 * When the player enters while objectNear is farther than the absolute distanceX from this
 * trigger, objectNear is moved to this trigger's position offset by distanceX and distanceY, and
 * the boss for the level in CasualDataEntity.levelTo is notified.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayerTriggerPortal : MonoBehaviour {

	public GameObject objectNear;
	public float distanceX, distanceY;
	
	private GameManager gm;
	private static Dictionary<string, int> ct;

	void Start () {

	}


	void OnTriggerEnter(Collider col){
			if(col.tag == "Player" && Vector3.Distance(objectNear.transform.position, transform.position) > Mathf.Abs(distanceX))
			switch(CasualDataEntity.levelTo){
				case "Level1_4":
					objectNear.transform.position = new Vector3(transform.position.x-distanceX,transform.position.y-distanceY, objectNear.transform.position.z);
					RobotBoss robot = GameObject.Find("Robot").GetComponent<RobotBoss>();
					robot.restartPortal();
					break;
				case "Level3_4":
					objectNear.transform.position = new Vector3(transform.position.x-distanceX,transform.position.y-distanceY, objectNear.transform.position.z);
					BearBoss bear = (objectNear).GetComponent<BearBoss>();
					bear.stay();
					break;
			}
	}
}

/*
 * Player entry starts the final fly, vertical when verticalFall is set.
 */
using UnityEngine;

public class PlayerTriggerFinalFly : MonoBehaviour {
	public bool verticalFall;
	void OnTriggerEnter(Collider col){
		if(col.tag == "Player"){
			if(!verticalFall)
				Movement.Instance.finalFly();
			else
				Movement.Instance.finalFlyVertical();
		}
	}
}

/*
 * Player entry starts a fly with the configured velocity and gravity, or a big jump either toward
 * target over time or, without a target, from this trigger's position and angle after moving the
 * player onto it.
 */
using UnityEngine;

public class PlayerTriggerFly : MonoBehaviour {
	
	public float velocity = -0.9f; 
	public float gravity;
	public float time = 1f;

	public bool bigJump;
	public bool right;
	public float gravityTime;
	public GameObject target;


	bool isFlying;

	void OnTriggerEnter(Collider col){
		if(col.tag == "Player" & !isFlying){
			isFlying = true;
			// isFlying ignores repeat entries for one second.
			Invoke("restartFly",1f);
			if(!bigJump){
				Movement.Instance.fly(velocity,gravity,right, gravityTime);
			}else{
				if(target != null){
					Movement.Instance.bigJumpTarget(target, time);
				}else{
					col.gameObject.transform.position = new Vector3(gameObject.transform.position.x,gameObject.transform.position.y,0);
					Movement.Instance.bigJump(transform.position,transform.eulerAngles.z);
				}
					
			}
		}
	}

	void restartFly(){
		isFlying = false;
	}
}

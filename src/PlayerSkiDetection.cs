/*
 * Each physics step drives the player at a fixed speed along its current direction, rightward
 * while its z-rotation is under 100 or over 270 degrees and leftward otherwise, which also marks
 * it as on a ramp. Collisions then end skiing or snap the rotation to the surface.
 */
using UnityEngine;

public class PlayerSkiDetection : MonoBehaviour {
	private bool inRamp = false;

	void FixedUpdate(){
		if(transform.eulerAngles.z < 100 || transform.eulerAngles.z > 270){
			rigidbody.velocity = new Vector3(Mathf.Abs(rigidbody.velocity.normalized.x),rigidbody.velocity.normalized.y,0)*64000*Time.fixedDeltaTime;
		}else{
			setRamp ();
			rigidbody.velocity = new Vector3(-Mathf.Abs(rigidbody.velocity.normalized.x),rigidbody.velocity.normalized.y,0)*64000*Time.fixedDeltaTime;
		}
	}

	void setRamp(){
		Physics.IgnoreLayerCollision(2,2,false);
		Physics.IgnoreLayerCollision(2,16,true);
		inRamp = true;
	}

	void OnCollisionEnter(Collision other){
		if(transform.eulerAngles.z > 290 && inRamp){
			Movement.Instance.stopSki();
		}
		// Within 10 degrees of the touched object the player copies its z-rotation; for example
		// 355 against 3 gives a delta of 8 and snaps.
		if(Mathf.Abs(Mathf.DeltaAngle(transform.eulerAngles.z, other.transform.eulerAngles.z)) < 10){
			transform.eulerAngles = new Vector3(0,0,other.transform.eulerAngles.z); 
		}
	}
}

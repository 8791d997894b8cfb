/*
 * Launcher trigger: on the player's first entry, it moves the player to a fixed offset from the
 * trigger, hands the cannon angle and force to Movement, and plays the animation and sound. It
 * ignores further entries until restarCannon runs 1.5 s later.
 */
using UnityEngine;

public class PlayerCannonTrigger : MonoBehaviour {

	public tk2dSpriteAnimator cannon;
	public tk2dSprite cannonSprite;
	public bool dark;
	public AudioSource sound;
	public float jumpForce = 2.1f;
	private bool enter;

	void Start(){
		if(dark){
			cannonSprite.color = Color.black;
		}
	}

	void OnTriggerEnter(Collider other) {
		if(other.tag == "Player" && !enter){
			enter = true;
			// Offset example: a trigger at (10,10) with scale (2,4) puts the player at (11,6),
			// half the x scale right and one full y scale down.
			other.transform.position = new Vector3(transform.position.x + (transform.localScale.x/2),
			                                       transform.position.y - (transform.localScale.y),
			                                       other.transform.position.z);
			Movement.Instance.cannon(transform.parent.eulerAngles.z,jumpForce);
			cannon.Play();
			Invoke("restarCannon",1.5f);
			sound.Play();
		}
	}

	private void restarCannon(){
		enter = false;
	}
}

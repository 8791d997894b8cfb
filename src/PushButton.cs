/*
 * A block landing on the button is centred on its x and parented to it, its children moved to
 * layer 2 and the block itself to layer 0. The button then sinks 100 units per second until 260
 * below its start, marks itself pressed and asks the PlayerPushButton two parents up to open the
 * door.
 */
using UnityEngine;
public enum ButtonState{
	release,
	hold,
	press
}

public class PushButton : MonoBehaviour {

	public AudioSource sound;

	public ButtonState state;
	private PlayerPushButton buttons;
	bool isPushed;

	bool isPlaying;
	Vector3 defaultPosition;
	void Start () {
		defaultPosition = transform.position;
		state = ButtonState.release;
		buttons = gameObject.transform.parent.gameObject.transform.parent.gameObject.GetComponent(
			typeof(PlayerPushButton)) as PlayerPushButton;
	}
	
	void Update () {
		if(isPushed){
			if(transform.position.y > defaultPosition.y-260){

				transform.Translate(Vector3.down*100*Time.deltaTime);
			}else{
				openDoor();
			}

		}
	}

	void openDoor(){

		state = ButtonState.press;
		SetLayerRecursively(gameObject, 0);
		// openDoor repeats every frame until PlayerPushButton reports the door open.
		if(buttons.openDoor()){
			enabled = false;
		}
	}


	void OnCollisionEnter(Collision collision){
		// A collider without PlayerTriggerPushObjects leaves temp null, the call throws, and the
		// empty catch lets the rest of the method run.
		try{
			PlayerTriggerPushObjects temp = 
				collision.gameObject.GetComponent(
					typeof(PlayerTriggerPushObjects)) 
					as PlayerTriggerPushObjects;
			
			temp.deactivateCube();
			
		}catch{
			
		}

		SetLayerRecursively(collision.gameObject, 2);
		collision.gameObject.layer = 0;
		collision.transform.position = new Vector3(transform.position.x,collision.transform.position.y,collision.transform.position.z);
		collision.transform.parent = transform;
		isPushed = true;
		if(!isPlaying){
			isPlaying = true;
			sound.Play();
		}
	}


	void SetLayerRecursively(GameObject other, int newLayer){   
		other.layer = newLayer;

		foreach (Transform child in other.transform){
			if (null == child){
				continue;
			}
			SetLayerRecursively(child.gameObject, newLayer);
		}
	}
}

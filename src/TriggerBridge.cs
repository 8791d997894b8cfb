/*
 * Player entry breaks the bridge: every joint Rigidbody becomes non-kinematic so physics takes
 * over, the player falls vertically when verticalFall is set, the sound plays and the parent
 * hierarchy moves to layer 2. After 1.4 seconds the whole parent hierarchy is deactivated.
 */
using UnityEngine;

public class TriggerBridge : MonoBehaviour {
	public Rigidbody[] joints;
	public bool verticalFall;
	public AudioSource sound;
	
	void OnTriggerEnter(Collider col){
		if(col.tag == "Player"){
			breakBridge();
		}
	}

	void breakBridge(){
		foreach (Rigidbody rb in joints) {
			rb.isKinematic =false;
		}
		if(verticalFall)
			Movement.Instance.verticalFall();
		Invoke("deactiveBridge",1.4f);
		sound.Play();

		SetLayerRecursively(gameObject.transform.parent.gameObject,2);
	}

	void deactiveBridge(){
		SetLayerRecursively(gameObject.transform.parent.gameObject,false);
	}

	void SetLayerRecursively(GameObject other, bool active){   
		
		other.SetActive(active);
		
		foreach (Transform child in other.transform){
			if (null == child){
				continue;
			}
			SetLayerRecursively(child.gameObject, active);
		}
	}
	
	void SetLayerRecursively(GameObject other, int layer){   
		
		other.layer = layer;
		
		foreach (Transform child in other.transform){
			if (null == child){
				continue;
			}
			SetLayerRecursively(child.gameObject, layer);
		}
	}


}

/*
 * While enabled, the platform sinks at velocity units per second; movePlataform schedules a reset
 * 20 seconds later that disables this script and returns the platform to its starting local
 * position.
 */
using UnityEngine;

public class PlayerTriggerFallPlataform : MonoBehaviour {
	public GameObject plataform;
	public float velocity;
	Vector3 initialPosition;
	// Use this for initialization
	void Start () {
		initialPosition = plataform.transform.localPosition;
	}
	
	void FixedUpdate () {
		plataform.transform.Translate(Vector3.down*velocity*Time.fixedDeltaTime);
	}

	public void movePlataform(){
		Invoke("restorePlataform",20f);
	}

	void restorePlataform(){
		enabled = false;
		CancelInvoke("restorePlataform");
		plataform.transform.localPosition = initialPosition;
	}
}

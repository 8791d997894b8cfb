/*
 * movePlataform runs a timed sequence: after 0.2 seconds the box shakes by a per-step offset that
 * changes 0.1 and 0.4 seconds later while the climb objects hide, then it falls, rotating toward
 * angle or, when down is set, sliding until 300 units below this object's start. Three seconds
 * after the last shake change the platform resets its rotation and tag, shows the climb objects
 * and disables itself.
 */
using UnityEngine;

public class PlayerTriggerPendulumPlataform : MonoBehaviour {
	public GameObject box;
	public float fallVelocity = 0.7f;
	public float angle;
	
	private bool fall;
	private bool shake;
	
	float elapsedTime = 0.9f;
	Vector3 vectorDirection = Vector3.down*9;
	Vector3 defaultPosition = Vector3.zero;

	public bool down;
	bool start;

	public GameObject climb1, climb2;
	public AudioSource sound;
	
	// Use this for initialization
	void Start () {
		defaultPosition = gameObject.transform.position;
	}


	void FixedUpdate () {
		if(shake){
			box.transform.Translate(vectorDirection);
		}
		if(fall){
			if(!down){
				box.transform.Rotate(Vector3.forward*-fallVelocity*Time.deltaTime);
				
				// Rotation is by -fallVelocity, so a negative fallVelocity raises the z-angle and
				// the stop test flips to greater-than.
				if(fallVelocity < 0){
					if(box.transform.eulerAngles.z > angle){
						stop();
					}
				}else{
					if(box.transform.eulerAngles.z < angle){
						stop();
					}
				}
			}else{
				box.transform.Translate(Vector3.down*fallVelocity);
				if(box.transform.position.y < defaultPosition.y-300){
					stop();
				}
			}
		}
	}
	
	void falling(){
		if(!fall){
			shake = false;
			fall = true;
			gameObject.tag ="Untagged";
		}
	}
	
	void stop(){
		fall = false;
		if(sound.clip)
			sound.Stop();
		if(down){
			box.transform.position = defaultPosition;
		}
	}

	void restarPlataform(){
		box.transform.eulerAngles = new Vector3(0,0,0);
		box.gameObject.tag = "Pendulum";
		start = false;
		fall = false;
		shake = false;
		enabled = false;
		climb1.SetActive(true);
		climb2.SetActive(true);
	}

	public void movePlataform(){
		// start blocks retriggering until restarPlataform clears it.
		if(!start){
			if(sound.clip)
				sound.Play();
			CancelInvoke();
			start = true;
			enabled = true;
			Invoke("movePlataformDelegate",0.2f);
		}
	}

	void movePlataformDelegate(){
		shake = true;
		elapsedTime = elapsedTime + Time.time;
		Invoke("plataforDelegate",0.1f);	
	}

	void plataforDelegate(){
		vectorDirection =  Vector3.up*2;
		Invoke("plataforDelegate2",0.4f);
		climb1.SetActive(false);
		climb2.SetActive(false);	
	}


	void plataforDelegate2(){
		vectorDirection =  Vector3.down*4;
		Invoke("falling",0.1f);
		Invoke("restarPlataform",3f);	
	}
}

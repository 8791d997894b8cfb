/*
 * Waits delay seconds, then slides the object back and forth by distance, playing sound from its
 * completion callback.
 */
using UnityEngine;

public class Lance : MonoBehaviour {

	public Vector3 distance;
	public float speed;
	public float time;
	public float delay = 0f;
	public AudioSource sound;
	private bool up = true;
	// Use this for initialization
	void Start () {
		Invoke("StartDelegate", delay);
	}
	
	void StartDelegate(){
		iTween.MoveAdd(gameObject, iTween.Hash("amount", distance, "time", time, "looptype", iTween.LoopType.pingPong, "easetype", iTween.EaseType.linear, "oncomplete", "playsound"));
	}

	void playsound(){

		// Flipping up first means sound plays on the first call and on every second call after
		// that.
		up = !up;
		if (!up){
			sound.Play();
		}

	}
}

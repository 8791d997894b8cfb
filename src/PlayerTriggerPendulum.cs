/*
 * Catching the player parents it to this trigger, makes the pendulum collider solid and swings the
 * rotor from startAngle toward endAngle in Update; reaching the end stops the swing and drops the
 * player, and the collider becomes a trigger again a second later. A five-second timer, restarted
 * by each catch, returns the rotor to startAngle and resets the timer.
 */
using UnityEngine;

public class PlayerTriggerPendulum : MonoBehaviour {

	public BoxCollider trigger1;
	public BoxCollider trigger2;
	public Transform rotor;
	public Camera gameCamera;
	
	private Vector3 fPivot;
	
	public BoxCollider PendulumCollider;

	private bool dragging = false;
	private bool start = true;
	
	private float startAngle;
	private float endAngle = 90;
	private float fTimer;
	
	private Vector3 v3T = Vector3.zero;
	public AudioSource sound;
	private float speed = 1.5f;
	public bool right = true;

	void Start () {
		sound.loop = true;
		sound.volume = 0.4f;
		fPivot = gameCamera.WorldToScreenPoint(rotor.position);
		start = true;
		if(!right){
			startAngle = endAngle;
			endAngle = 0;
		}
	}

	void OnTriggerEnter(Collider col){
		if(col.tag == "Player"){
			CancelInvoke();
			col.transform.position = new Vector3(transform.position.x, transform.position.y,col.transform.position.z);
			col.gameObject.transform.parent = transform;
			Movement.Instance.swingPendulum();
			PendulumCollider.isTrigger = false;
			dragging = true;
			// start flips on each catch, so the end test in Update alternates between the two
			// angles.
			start = !start;
			sound.Play();
			Invoke("restartAll",5);
		}
	}

	void Update () {
		if(dragging){

			// Eases from 0 to 1 and back: at fTimer 0 the sine of -pi/2 gives 0, and at fTimer
			// pi/1.5, about 2.09 seconds, it gives 1.
			float x = (Mathf.Sin(fTimer*speed-Mathf.PI/2)+1)/2;


			v3T.Set(0, 0,Mathf.Lerp(startAngle, endAngle, x));
			rotor.eulerAngles = v3T;

			if(right){
				if((!start && Mathf.Round(v3T.z) >= endAngle-1) || (start && Mathf.Round(v3T.z)<=startAngle+1)){
					stop();
				}
			}else{

				if((!start && Mathf.Round(v3T.z) <= endAngle+1) || (start && Mathf.Round(v3T.z)>=startAngle-1)){
					stop();
				}
			}

			fTimer += Time.deltaTime;
		}
	}

	void stop(){
		sound.Stop();
		dragging = false;
		Movement.Instance.verticalFall();
		Invoke ("restartJoint",1f);
	}

	void restartJoint(){
		sound.Stop();
		PendulumCollider.isTrigger = true;
	}

	void restartAll(){
		sound.Stop();
		PendulumCollider.isTrigger = true;
		rotor.eulerAngles = Vector3.forward*startAngle;
		start = true;
		fTimer = 0;
	}
}

/*
 * Car pickup trigger. A normal car deactivates itself, starts the driving state in its direction,
 * and reactivates after restartTime. A final car starts hidden, with alpha 0 and its animation
 * elements parked 1000 units below. On entry it shows the car, plays the smoke and calls
 * Movement.finalCar, then hides itself again after restartTime. enter blocks repeated entries
 * until the matching restart method runs.
 */
using UnityEngine;

public class PlayerCar : MonoBehaviour {
	public bool final;
	public SwipeDirection direction;
	private bool enter;
	public tk2dSprite car;
	public tk2dSpriteAnimator smoke;
	public GameObject animationElements;
	private Vector3 defaultPosition;
	private float restartTime = 2.5f;
	
	void Start(){
		if(final){
			// The catch swallows any failure, for example unassigned references, so Start
			// continues.
			try{
				car.color = new Color(car.color.r,car.color.g,car.color.b,0);
				defaultPosition = animationElements.transform.position;
				animationElements.transform.position = new Vector3(transform.position.x,
				                                                   transform.position.y -1000,
				                                                   transform.position.z);
			}catch{}
		}
	}
	void OnTriggerEnter(Collider col) {
		if(col.tag == "Player" && !enter){
			enter = true;
			if(final){
				stopCar();
				Invoke("restartLastCar",restartTime);
			} else {
				gameObject.SetActive(false);
				Movement.Instance.startCar(direction);
				Invoke("restartCar",restartTime);
			}
		}
	}
	private void restartLastCar(){
		enter = false;
		// Esconder el coche
		CancelInvoke();
		car.color = new Color(car.color.r,car.color.g,car.color.b,0);
		// The current position is saved again before parking, so the next stopCar returns the
		// elements there.
		defaultPosition = animationElements.transform.position;
		animationElements.transform.position = new Vector3(transform.position.x,
		                                                   transform.position.y -1000,
		                                                   transform.position.z);
	}
	private void restartCar(){
		gameObject.SetActive(true);
		enter = false;
	}
	private void stopCar(){
		try{
			// Mover el coche a la pos del trigger mesh
			animationElements.transform.position = transform.position;
			// Hacer el coche visible
			car.color = new Color(car.color.r,car.color.g,car.color.b,1);
			// Poner en la posicion original
			animationElements.transform.position = defaultPosition;
			// Animar la bajada
			smoke.Play();
		}
		catch{}
		// Outside the try, so finalCar runs even if the visual steps throw.
		Movement.Instance.finalCar();
	}

	private void destroyCar(){
		DestroyObject(gameObject);
	}
}

/*
 * Player entry on a plain pad starts skiing in direction, hides the ski sprite and re-arms after
 * two seconds; a change pad switches skis; a final pad ends skiing with smoke and a visible ski,
 * then hides the ski again ten seconds later.
 */
using UnityEngine;

public class PlayerTriggerSki : MonoBehaviour {
	public bool final;
	public bool black;
	public bool change;
	public bool start = false;
	public SwipeDirection direction;
	public tk2dSprite ski;
	public tk2dSpriteAnimator smoke;

	void Start () {
		if(final || change){
			ski.color = new Color(ski.color.r,ski.color.g,ski.color.b,0);
		}
		if(black){
			ski.color = Color.black;
		}
	}

	void OnTriggerEnter(Collider col){
		if(col.tag == "Player"){
			// start stays true on a final pad, so entry ends skiing only once, though any
			// collision still calls stopSki.
			if(final && !start){
				start = true;
				stopSki();
				Invoke("restartSki2",10f);
			}else{
				if(change){
					changeSki();
				}else{
					if(!start){
						start = true;
						Movement.Instance.startSki(direction);
						ski.color = new Color(ski.color.r,ski.color.g,ski.color.b,0);
						Invoke("restartSki",2f);
						enabled = false;
					}
				}
			}
		}
	}

	void restartSki(){
		ski.color = new Color(ski.color.r,ski.color.g,ski.color.b,1);	
		start = false;
	}
	void restartSki2(){
		ski.color = new Color(ski.color.r,ski.color.g,ski.color.b,0);	
	}
	
	void OnCollisionEnter(Collision col){

		if(final){
			stopSki();

		}
	}

	void changeSki(){
		Movement.Instance.changeSki();
	}
	
	void stopSki(){
		smoke.Play();
		if(!black){
			ski.color = new Color(ski.color.r,ski.color.g,ski.color.b,1);
		}else{
			ski.color = Color.black;
		}
		Movement.Instance.finalSki();
	}

	void destroyCar(){
		DestroyObject(gameObject);
	}

}

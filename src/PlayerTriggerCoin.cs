/*
 * When the player enters the coin's trigger, the coin plays its sound, registers with the game
 * manager and disables its collider. Each physics step then fades and shrinks the sprite while
 * moving the coin's parent toward a point near the top centre of the HUD camera's view, and a
 * particle burst plays on arrival.
 */
using UnityEngine;

public class PlayerTriggerCoin : MonoBehaviour {
	public tk2dSpriteAnimator coinAnimation;
	public tk2dSprite coinSprite;

	public ParticleSystem glow;
	public GameObject glowExplosion;

	public AudioSource coinSound;

	int coinAnimationSpeed;

	Color spriteColor;

	public ParticleTrigger pt;
	public int particleExplosion;
	bool shrink = false;
	GameObject coin;
	HUD hud;


	void Start () {
		hud = HUD.Instance;
	}

	void OnTriggerEnter(Collider other){
		// The shrink flag blocks a second pickup while the coin is still flying.
		if(other.tag == "Player" && !shrink){

			gameObject.layer = 3;
			shrink = true;

			coinSound.Play();

			Quaternion temp2 = Quaternion.identity;
			temp2.eulerAngles = new Vector3(180, 0, 0);

			coinAnimation.SetFrame(40);
			spriteColor = coinSprite.color;
			coin = gameObject.transform.parent.gameObject;
			// Counted at its place before it flies: RemoveCoin matches collected coins by place.
			GameManager.Instance.CoinDone(transform);
			gameObject.GetComponent<BoxCollider>().enabled = false;
		}
	}
	void FixedUpdate () {
		if(shrink){
			spriteColor.a -= 0.005f;
			coinSprite.color = spriteColor;
			coinSprite.scale -= Vector3.one;

			Vector3 target = hud.cameraZoom.ScreenToWorldPoint(new Vector3((Screen.width/2),Screen.height-Screen.height/9,0));

			float dis = Vector3.Distance(coin.transform.position,target);
			
			coin.transform.position = Vector3.MoveTowards(coin.transform.position, target, 20);

			// dis is measured before the move; once within 20 units MoveTowards lands on the
			// target, so the next step sees 0 and stops.
			if(dis < 10){
				stop();
			}
		}
	}

	void stop(){
		pt.setParticle(particleExplosion,coin.transform.position);
		
		shrink = false;
	}
}

/*
 * Breakable wall that hides its wall visuals and shows a ruins sprite when struck. With
 * detectPlayer, its box collider becomes a trigger, and objects on layer 29 break it. With
 * detectBoss, trigger contacts from layer 15 break it. Solid collisions from layers 19 or 15 break
 * it when explote is set. Otherwise those collisions only show the ruins and move the wall to
 * layer 29. restoreAll returns every visual, the collider and the layer to their starting values.
 */
using UnityEngine;

public class PlayerBrokenWall : MonoBehaviour {

	public bool explote = true;
	public tk2dSprite ruins;
	public tk2dSprite wall;
	public tk2dStaticSpriteBatcher wall2;
	public GameObject wallOptional;
	public bool detectPlayer;
	public bool detectBoss;
	public int ParticleNumber;
	public AudioSource sound;
	private BoxCollider box;
	private int defaultLayer;


	private void Start(){
		// Box and defaultLayer are saved for restoreAll. The collider is expected to exist,
		// because later code uses it without a null check.
		box = ((BoxCollider)gameObject.GetComponent (typeof(BoxCollider)));
		defaultLayer = gameObject.layer;
		// Ruins start invisible with alpha 0, except for player-detecting walls, which keep their
		// ruins sprite as authored.
		if(ruins && !detectPlayer){
			ruins.color = new Color (ruins.color.r, ruins.color.g, ruins.color.b, 0);
		}
		if(detectPlayer){
			box.isTrigger = true;
		}
	}
	private void OnTriggerEnter(Collider other) {
		if(other.gameObject.layer == 15 && detectBoss){
			ParticlesManager.Instance .setAnimation(ParticleNumber,transform.position);
			// Turning the box off stops further trigger contacts.
			box.enabled = false;
			if(wall){
				wall.color = new Color (wall.color.r, wall.color.g, wall.color.b, 0);
			}
			if(ruins!= null){
				ruins.color = new Color (ruins.color.r, ruins.color.g, ruins.color.b, 1);
			}
		}
		if(other.gameObject.layer == 29 && detectPlayer){
			ParticlesManager.Instance .setAnimation(ParticleNumber,transform.position);
			box.enabled = false;
			if(wall){
				wall.color = new Color (wall.color.r, wall.color.g, wall.color.b, 0);
			}
			if(ruins!= null){
				ruins.color = new Color (ruins.color.r, ruins.color.g, ruins.color.b, 1);
			}
		}
		if(other.gameObject.layer == 29 && detectPlayer){
			ParticlesManager.Instance.setAnimation (ParticleNumber,transform.position);
			box.enabled = false;
			if(wall){
				wall.color = new Color (wall.color.r, wall.color.g, wall.color.b, 0);
			} else if(wall2){
				wall2.gameObject.renderer.enabled = false;
			}
			if(ruins!= null){
				ruins.color = new Color (ruins.color.r, ruins.color.g, ruins.color.b, 1);
			}
		}
	}
	private void OnCollisionEnter(Collision other) {
		if(other.gameObject.layer == 19 || other.gameObject.layer == 15 ){
			// Particles play on every such contact, whether or not the wall breaks.
			ParticlesManager.Instance .setAnimation(ParticleNumber,transform.position);
			if(explote){
				box.enabled = false;
				if(wall){
					wall.color = new Color (wall.color.r, wall.color.g, wall.color.b, 0);
				}
				if(wallOptional){
					wallOptional.renderer.enabled = false;
				}
				if(wall2){
					wall2.gameObject.renderer.enabled = false;
				}
				if(ruins){
					ruins.color = new Color(ruins.color.r,ruins.color.g,ruins.color.b,1);
				}
			} else {
				damage ();
			}
		}
	}
	private void damage(){
		if(ruins){
			ruins.color = new Color(ruins.color.r,ruins.color.g,ruins.color.b,1);
		}
		// The wall stays solid but moves to layer 29. restoreAll puts back defaultLayer.
		gameObject.layer = 29;
	}

	public void restoreAll(){
		// Box is null until Start has run, hence the check.
		if(box){
			box.enabled = true;
		}
		gameObject.layer = defaultLayer;
		if(wall){
			wall.color = new Color (wall.color.r, wall.color.g, wall.color.b, 1);
		}
		if(wallOptional){
			wallOptional.renderer.enabled = true;
		}
		if(wall2){
			wall2.gameObject.renderer.enabled = true;
		}
		if(ruins){
			ruins.color = new Color (ruins.color.r, ruins.color.g, ruins.color.b, 0);
		}
	}
}

/*
 * Checkpoint trigger: on the player's first entry, it saves this position as both the stored
 * checkpoint and the controller's spawn point, then plays the sound, the confetti and the sheep
 * animation. Tweens then play: the cage rises 400; the sheep rises 200 over 0.8 s and drops back
 * 200 starting at 0.8 s; the text moves down 200 at 0.9 s and grows to 1.5 before shrinking to
 * zero from 0.7 s. check stays true afterward, so only the first entry counts.
 */
using UnityEngine;

public class PlayerCheckPoint : MonoBehaviour {

	public tk2dSpriteAnimator sheepAnimation;
	public tk2dSprite sheepSprite;
	public tk2dSprite cage;
	public tk2dTextMesh checkpointText;
	public ParticleSystem conffeti;
	private bool check;
	private PlayerController player;
	public AudioSource soundEffect;

	void Start(){
		// Cached once. Trigger handling assumes the controller exists before any contact.
		player = PlayerController.Instance;
	}

	void OnTriggerEnter(Collider col) {
		if(col.tag == "Player" && !check){
			check = true;
			soundEffect.Play();
			CasualDataEntity.checkpointPosition = gameObject.transform.position;
			player.spawnPoint = gameObject.transform.position;
			iTween.MoveAdd(cage.gameObject,Vector3.up * 400,.6f);
			iTween.MoveAdd(sheepSprite.gameObject, iTween.Hash(
				                                   "amount", Vector3.up * 200,
				                                   "time",0.8f,
				                                   "easetype", iTween.EaseType.easeOutExpo));
			iTween.MoveAdd(sheepSprite.gameObject, iTween.Hash(
				                                   "amount", Vector3.down * 200,
				                                   "time", 0.3f,
				                                   "delay",0.8f));
			iTween.MoveAdd(checkpointText.gameObject, iTween.Hash(
				                                   "amount", Vector3.down * 200,
				                                   "time", 0.3f,
				                                   "delay",0.9f));
			iTween.ScaleTo(checkpointText.gameObject, Vector3.one * 1.5f, .5f);
			iTween.ScaleTo(checkpointText.gameObject, iTween.Hash(
				                                   "scale", Vector3.zero,
				                                   "time", 0.15f,
				                                   "delay",0.7f));
			sheepAnimation.Play("sheepjump");
			conffeti.Play();
		}				   
	}
	void OnTriggerExit(Collider col) {
		// Disables the component once the player leaves. check still blocks any repeat.
		enabled = false;
	}
}

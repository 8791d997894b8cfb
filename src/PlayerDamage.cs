/*
 * Drives the player's knock-back after taking a hit, plus the stop and death states that follow.
 * move picks a push direction, plays the hit and spark clips, and turns off two layer-collision
 * pairs. Update then applies that push each frame. After 2.5 seconds hitDelegateUp2 turns those
 * collisions back on and re-enables movement. Animation-complete callbacks return the player to
 * running or idling. stop and die cancel pending invokes and drop the object with iTween.
 */
using UnityEngine;

public class PlayerDamage : IMovementBehavior<PlayerDamage> {

	private bool isGrounded;
	public float hitDistance = 3f;
	public float duration = 0.25f;
	private Vector3 vectorDirection = Vector3.zero;

	/// <summary>
	/// isGrounded is sampled once in move, so a hit taken in the air gets no sideways push, and the
	/// push stops as soon as the player is dead.
	/// </summary>
	void Update () {
		if (isGrounded && !player.isDeath) {
			player.davidController.Move (vectorDirection * Time.deltaTime);
		}
	}
	public override void move () {
		soundsManager.idle ();
		setEffectPosition (0);

		Physics.IgnoreLayerCollision (29, 27, true);
		Physics.IgnoreLayerCollision (29, 20, true);
		// Up and None push against the current facing, so facing right gives left. A Right swipe
		// pushes left and a Left swipe pushes right. Any other direction keeps the previous
		// vectorDirection.
		switch (player.direction) {
		case SwipeDirection.Up:
		case SwipeDirection.None:
			if (playerVectorDirection () == Vector3.right) {
				vectorDirection = Vector3.left;
			} else {
				vectorDirection = Vector3.right;
			}
			break;
		case SwipeDirection.Right:
			vectorDirection = Vector3.left;
			break;
		case SwipeDirection.Left:
			vectorDirection = Vector3.right;
			break;
		}
		if (player.davidController.isGrounded) {
			isGrounded = true;
		} else {
			isGrounded = false;
		}
		// The push is two thirds of player speed; for example, speed 6 gives 4 units per second.
		vectorDirection = vectorDirection * player.speed / 1.5f;
		player.davidAnimation.Play (animationManager.dieAnimation);
		player.davidAnimation.AnimationCompleted = hitDelegate;

		player.lastDirection = SwipeDirection.None;

		player.effectAnimation.transform.position = new Vector3 (player.transform.position.x, player.effectAnimation.transform.position.y + ((player.davidController.height / 2) * player.transform.localScale.y), player.effectAnimation.transform.position.z);
		player.effectAnimation.Play (animationManager.sparkAnimation);
		player.effectAnimation.AnimationCompleted = hitEffectDelegate;
		// stop, die and idle call CancelInvoke, which drops this pending restore if it has not run
		// yet.
		Invoke ("hitDelegateUp2", 2.5f);
		soundsManager.hitDamage ();
	}

	public override void jump () {
		// An Up swipe during the hit is replaced by opDirection of the last direction, whatever
		// that helper returns for it.
		if (player.direction == SwipeDirection.Up) {
			player.direction = player.controller.opDirection (player.lastDirection);
		}
	}

	/// <summary>
	/// Fires when the hit clip ends; a held direction resumes running, otherwise the player idles.
	/// </summary>
	void hitDelegate (tk2dSpriteAnimator sprite, tk2dSpriteAnimationClip clipId) {
		Physics.IgnoreLayerCollision (29, 30, false);
		player.canMove = true;
		if (player.direction != SwipeDirection.None) {
			Movement.Instance.restoreRun ();
		} else {
			Movement.Instance.idle ();
		}

	}

	void hitDelegateUp () {
		vectorDirection = Vector3.left;
		vectorDirection.x = vectorDirection.x * player.speed;

		player.lastDirection = SwipeDirection.None;

		player.davidAnimation.Play (animationManager.dieAnimation);
		player.davidAnimation.AnimationCompleted = hitDelegate;

		player.effectAnimation.transform.position = new Vector3 (player.transform.position.x, player.effectAnimation.transform.position.y + ((player.davidController.height / 2) * player.transform.localScale.y), player.effectAnimation.transform.position.z);
		player.effectAnimation.Play (animationManager.sparkAnimation);
	}

	void hitDelegateUp2 () {
		Physics.IgnoreLayerCollision (29, 27, false);
		Physics.IgnoreLayerCollision (29, 20, false);
		player.canMove = true;
	}

	void hitEffectDelegate (tk2dSpriteAnimator sprite, tk2dSpriteAnimationClip clipId) {
		// Once the spark clip finishes, it is parked below the player at half the scaled
		// controller height.
		player.effectAnimation.transform.position = new Vector3 (player.transform.position.x, player.transform.position.y - ((player.davidController.height / 2) * player.transform.localScale.y), player.effectAnimation.transform.position.z);
	}

	public override void stop () {
		CancelInvoke ();
		Movement.Instance.verticalFall ();
		setEffectPosition (0);
		iTween.MoveAdd (gameObject, Vector3.down * 300, 1.5f);
	}

	public override void die () {
		player.gameObject.layer = 1;
		player.feetCollider.gameObject.layer = 1;
		CancelInvoke ();
		iTween.Stop (player.gameObject);
		if (player.davidController.enabled) {
			player.davidController.SimpleMove (Vector3.zero);	
		}
		player.isDeath = true;
		player.canMove = false;
		player.enabled = false;
		soundsManager.idle ();
		soundsManager.setVolume (0);
		// A grounded death plays die2 in place. An airborne one stops the camera target, plays the
		// fall clip and drops 350 units over one second.
		if (player.davidController.isGrounded) {
			player.davidAnimation.Play (animationManager.die2Animation);
		} else {
			HUD.Instance.stopTargetCamera();
			player.davidAnimation.Play (animationManager.fallAnimation);
			iTween.MoveAdd (gameObject, Vector3.down * 350, 1f);
		}
	}

	public override void idle () {
		CancelInvoke ();
		player.davidAnimation.Play (animationManager.die2Animation);
		// The die2 clip chains into die3 through idleDelegate when it completes.
		player.davidAnimation.AnimationCompleted = idleDelegate;

		player.effectAnimation.transform.position = new Vector3 (player.transform.position.x, player.effectAnimation.transform.position.y + ((player.davidController.height / 2) * player.transform.localScale.y), player.effectAnimation.transform.position.z);
		player.effectAnimation.Play (animationManager.sparkAnimation);
		player.effectAnimation.AnimationCompleted = hitEffectDelegate;
	}

	void idleDelegate (tk2dSpriteAnimator sprite, tk2dSpriteAnimationClip clipId) {
		player.davidAnimation.Play (animationManager.die3Animation);
	}
}

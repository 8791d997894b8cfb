/*
 * Launches the player from a cannon. changeAngle takes the cannon's angle, adds 90 degrees and
 * calls move. move builds the launch velocity, faces and tilts the sprite along it, and starts the
 * jump clips. Update adds 4000 units per second squared of gravity while the component is enabled.
 * The first controller hit on any layer other than 21 disables it and hands control to Movement's
 * special jump.
 */
using UnityEngine;

public class PlayerCannon : IMovementBehavior<PlayerCannon> {
	private Vector3 direction;
	private float angle;
	public float jumpForce = 2;

	void Update() {
		direction.y = direction.y - 4000 * Time.deltaTime;
		player.davidController.Move(direction * (Time.deltaTime));
	}

    public override void move() {
		
		// For example, an angle of 135 gives direction (-0.707, 0.707), so the branch below faces
		// left.
		direction = new Vector3(Mathf.Cos(Mathf.Deg2Rad * angle), Mathf.Sin(Mathf.Deg2Rad * angle), 0);
		setEffectPosition(0f);
		
		if(direction.x < 0) {
			
			changePlayerDirection(SwipeDirection.Left);
			player.direction = SwipeDirection.Left;
			// The z tilt is the angle's offset from vertical. It is negated when facing left so
			// the sprite leans along the flight path.
			player.gameObject.transform.eulerAngles = new Vector3(player.transform.eulerAngles.x, player.transform.eulerAngles.y, -(angle-90f));
		}
		else {
			player.direction = SwipeDirection.Right;
			changePlayerDirection(SwipeDirection.Right);
			player.gameObject.transform.eulerAngles = new Vector3(player.transform.eulerAngles.x, player.transform.eulerAngles.y, (angle-90f));
		}
		player.lastDirection = player.controller.opDirection(player.direction);
		// Speed is jumpSpeed times the cannon's jumpForce; jumpSpeed 100 with force 2 gives a
		// magnitude of 200.
		direction = direction.normalized * (player.jumpSpeed * jumpForce);
		player.davidAnimation.Stop();
		// This clip is replaced at once by the double jump clip below, and only that second clip
		// gets a completion callback.
		player.davidAnimation.Play(animationManager.cannonverticalAnimation);
		// Turns collisions back on for these two layer pairs before the flight.
		Physics.IgnoreLayerCollision( 22, 29 ,false);
  		Physics.IgnoreLayerCollision( 28, 29 ,false);
		
		player.davidAnimation.Play(animationManager.doublejumpAnimation);
		player.davidAnimation.AnimationCompleted = longFallDelegate;
		
		soundsManager.idle();
	}
	
	 private void longFallDelegate(tk2dSpriteAnimator sprite, tk2dSpriteAnimationClip clipId) { 
		player.davidAnimation.Play(animationManager.longFallAnimation);
		Movement.Instance.finalCannon();
	}
	
	void OnControllerColliderHit(ControllerColliderHit hit) {
		if(enabled && hit.gameObject.layer != 21) {
			enabled = false;
			Movement.Instance.specialJump();
		}
	}
	
	public override void changeAngle(float cannonAngle, float cannonJumpForce) {
		CancelInvoke();
		jumpForce = cannonJumpForce;
		angle = cannonAngle;
		// The 90 degree shift makes a cannonAngle of 0 point straight up: 90 degrees gives
		// direction (0, 1).
		angle = angle + 90;
		move();
	}
}

/*
 * Wall-slide behavior. move turns the player away from the previous direction, plays the wall
 * animation, and sets the swipe angle to 80. Update then runs while this behavior is enabled and
 * not jumping. It raycasts from the bottom of the controller toward the wall, sinks the player
 * while the wall is there, and drops into a fall once it is gone. Landing returns the player to
 * running. jump leaves the wall through Movement.wallFall, or falls when direction equals
 * lastDirection. Each exit calls back into Movement, which resets the flags and so stops Update.
 */
using UnityEngine;

public class PlayerWallSlide : IMovementBehavior<PlayerWallSlide> {

	private Vector3 jumpCollision = Vector3.right;
	private float jumpVelocity;
	private float fallVelocity = 130;
	private bool slide;
	private bool isJumping;
	private SwipeDirection actualDirection;

	private void Update(){
		if(!isJumping){
			// The ray starts half the controller's y scale below its position, at z offset 0.
			// Example: at y=100 with scale 40, it starts at y=80 and reaches 70 units sideways.
			if(Physics.Raycast(player.davidController.transform.position - new Vector3(0,player.davidController.transform.localScale.y/2),jumpCollision,70)){
				// The player sinks at 130 units per second, about 2.17 units per frame at 60 fps.
				player.davidController.Move(Vector3.down * fallVelocity * Time.deltaTime);
			} else {
				fallRun();
			}
			// Exact equality, so this holds only when below is the sole collision flag.
			if(player.davidController.collisionFlags == CollisionFlags.CollidedBelow){
				run2();
			}
		}
	}

	public override void move() {
		player.davidController.Move(Vector3.zero);
		slide = true;
		player.direction = player.controller.opDirection(player.lastDirection);
		setEffectPosition(0);
		resetDirection();
		if(player.direction == SwipeDirection.Right){
			// The ray points along the new facing direction.
			jumpCollision = Vector3.right;
		} else {
			jumpCollision = Vector3.left;
		}
		player.davidAnimation.Play(animationManager.wallAnimation);
		isJumping = false;
		player.lastDirection = player.controller.opDirection(player.direction);
		SwipeController.Instance.changeAngle(80);
		Invoke("slideWall", 2.5f);
		soundsManager.slide();
	}

	private void slideWall(){
		// When slide is still true after the 2.5 s delay, this does nothing.
		if(!slide){
			CancelInvoke();return;
		}
	}
	
	public override void jump() {
		slide = false;
		// When direction equals lastDirection, jump becomes a plain fall off the wall.
		if(player.direction == player.lastDirection){fallRun();return;}
		// isJumping also stops Update's slide logic, so repeated presses start only one wall jump.
		if(!isJumping){
			SwipeController.Instance.changeAngle(30);
			changePlayerDirection(player.direction);
			isJumping = true;
			player.davidAnimation.Play(animationManager.wallJumpAnimation);
			Movement.Instance.wallFall();
			soundsManager.wallJump();
		}
	}
	private void fall(){
		SwipeController.Instance.changeAngle(30);
		player.davidAnimation.Play(animationManager.fallAnimation);
		Movement.Instance.verticalFall();
		soundsManager.normalFall();
	}
	private void fallRun(){
		// Swipe angle goes back to 30 from the 80 set in move.
		SwipeController.Instance.changeAngle(30);
		player.lastDirection = player.controller.opDirection(player.direction);
		player.davidAnimation.Play(animationManager.fallAnimation);
		Movement.Instance.verticalFall();
	}
	private void run2(){
		SwipeController.Instance.changeAngle(30);
		// Restores the pre-slide direction before handing control back to running.
		player.direction = player.lastDirection;
		player.lastDirection = player.controller.opDirection(player.direction);
		Movement.Instance.restoreRun();
	}
}

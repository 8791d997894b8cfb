/*
 * Runs a three-stage ledge climb driven by animation completion callbacks. move disables the
 * character controller and plays the first clip. climb2 lifts the player 55 units, and climb3
 * lifts another 55 and shifts sideways by gainMovement. finalClimb re-enables the controller and
 * resumes running. If the first clip has not completed within 0.2 seconds, restartMovement asks
 * Movement to climb again.
 */
using UnityEngine;

public class PlayerClimb : IMovementBehavior<PlayerClimb> {
	private bool isClimb;
	private float gainMovement = 50;
	
	public override void move() {
		setEffectPosition(0f);
		player.canMove = false;
		CancelInvoke();
		Movement.Instance.stopeRun();
		
		player.davidController.enabled = false;
		// Climbing reverses the last direction: a lastDirection of Right faces Left and shifts
		// -100 on x at the top. Any other lastDirection than Right or Left keeps the previous
		// gainMovement, which starts at 50.
		if(player.lastDirection == SwipeDirection.Right) {
			player.direction = SwipeDirection.Left;
			gainMovement = -100;
		}
		else if(player.lastDirection == SwipeDirection.Left) {
			player.direction = SwipeDirection.Right;
			gainMovement = 100;
		}
		// Reset on every climb so the 0.2 second retry stays live until climb2 runs.
		isClimb = false;
		player.davidAnimation.Play(animationManager.climbAnimation);
		player.davidAnimation.AnimationCompleted = climb2;
		Invoke("restartMovement", 0.2f);
		
		
		soundsManager.climb();
	}
	
	private void restartMovement() {
		if(!isClimb) {
			Movement.Instance.climb();
		}
		
	}
	
	private void climb2(tk2dSpriteAnimator sprite, tk2dSpriteAnimationClip clipId) {
		// Stops the pending retry; together with isClimb this keeps restartMovement from
		// restarting a climb already past its first stage.
		CancelInvoke("restartMovement");
		
		isClimb = true;
		
		player.transform.position = new Vector3(player.transform.position.x, player.transform.position.y+55, player.transform.position.z);
		player.davidAnimation.Play(animationManager.climb2Animation);
		player.davidAnimation.AnimationCompleted = climb3;
	}
	
	private void climb3(tk2dSpriteAnimator sprite, tk2dSpriteAnimationClip clipId) {
		player.transform.position = new Vector3(player.transform.position.x+gainMovement, player.transform.position.y+55, player.transform.position.z);
		player.davidAnimation.Play(animationManager.climbFinalAnimation);
		player.davidAnimation.AnimationCompleted =finalClimb;
	}
	
	private void finalClimb(tk2dSpriteAnimator sprite, tk2dSpriteAnimationClip clipId) {
		Movement.Instance.resetMovements();
		player.canMove = true;
		// The controller is enabled again before the zero Move so that the call acts on an active
		// controller.
		player.davidController.enabled = true;
		
		player.davidController.Move(Vector3.zero);
		
		player.davidAnimation.Play(animationManager.runAnimation);
		setEffectPosition(1f);
		
		Movement.Instance.restoreRun4();
	}
}

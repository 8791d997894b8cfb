/*
 * Performs the airborne attack: it plays the attack sound and clip, starts a special jump through
 * Movement, fires one pooled bullet in the facing direction and locks player movement. The
 * isAttacking flag blocks repeat attacks until restoreAttack clears it. restoreAttack is scheduled
 * 0.5 seconds after either the clip completes or the controller hits something. enablePlayer runs
 * 0.3 seconds in to begin a swing fall.
 */
using UnityEngine;

public class AirAttack : IPlayerAttack<AirAttack> {
	private bool isAttacking;
	
	public override void attack() {
		if(!isAttacking) {
			// Drops any invoke still pending on this component before the new ones are scheduled.
			CancelInvoke();
	
			soundsManager.attack();
			Movement.Instance.resetMovements();
			Movement.Instance.specialJump();
			player.canMove = false;
			player.davidAnimation.Play(animationManager.airAttackAnimation);
			player.davidAnimation.AnimationCompleted = finishAttack;
			setEffectPosition(0f);
			// Only a y rotation of exactly 0 shoots right; any other value, such as 180, shoots
			// left, with a force of player.speed times 120.
			if(player.transform.eulerAngles.y == 0) {
				bulletManager.StartShoot(player.transform.position, Vector3.right, Vector3.right * (player.speed * 120f));
			}
			else {
				bulletManager.StartShoot(player.transform.position, Vector3.left, Vector3.left * (player.speed * 120f));
			}
			
			Invoke("enablePlayer", 0.3f);
			
			isAttacking = true;
		}
	}
	
	private void enablePlayer() {
		Movement.Instance.swingFall();
		if(player.transform.eulerAngles.y == 0) {
			player.direction = SwipeDirection.Right;
			// lastDirection is always set opposite to direction, the same pairing
			// changePlayerLastDirection uses.
			player.lastDirection = SwipeDirection.Left;
		}
		else {
			player.direction = SwipeDirection.Left;
			player.lastDirection = SwipeDirection.Right;
		}
	}
	
	private void finishAttack(tk2dSpriteAnimator sprite, tk2dSpriteAnimationClip clipId) {
		Invoke("restoreAttack", 0.5f);
	}
	
	void OnControllerColliderHit(ControllerColliderHit hit) {
		if(isAttacking) {
			// Movement is restored at once, but the attack flag only clears 0.5 seconds later;
			// each further hit schedules another restoreAttack.
			Invoke("restoreAttack", 0.5f);
			player.canMove = true;
		}
	}
	
	private void restoreAttack() {
		// Cancels every pending invoke, including a not yet run enablePlayer and duplicate
		// restoreAttack calls.
		CancelInvoke();
		isAttacking = false;
		player.canMove = true;
				if(player.transform.eulerAngles.y == 0) {
			player.direction = SwipeDirection.Right;
			player.lastDirection = SwipeDirection.Left;
		}
		else {
			player.direction = SwipeDirection.Left;
			player.lastDirection = SwipeDirection.Right;
		}
	}
}

/*
 * Ground attack: plays the attack sound and clip, fires one pooled bullet along the player's
 * current direction, and returns to the run clip when the attack clip completes.
 */
using UnityEngine;

public class SimpleAttack : IPlayerAttack<SimpleAttack> {
	public override void attack() {
		soundsManager.attack();
		player.davidAnimation.Play(animationManager.attackAnimation);
		player.davidAnimation.AnimationCompleted = finishAttack;
		
		// Every direction other than Right, including None or Up, shoots left.
		if(player.direction == SwipeDirection.Right) {
			bulletManager.StartShoot(player.transform.position, Vector3.right, Vector3.right * (player.speed * 120f));
		}
		else {
			bulletManager.StartShoot(player.transform.position, Vector3.left, Vector3.left * (player.speed * 120f));
		}
		// Compares the last swipe's angle, not the threshold, and then sets the threshold
		// touchAngle to 30.
		if(SwipeController.Instance.getAngle() != 30) {
			SwipeController.Instance.changeAngle(30);
		}
	}
		
	private void finishAttack(tk2dSpriteAnimator sprite, tk2dSpriteAnimationClip clipId) {
		player.davidAnimation.Play(animationManager.runAnimation);
	}
}

/*
 * Drives a large jump. move launches the player along the angle set earlier by changeAngle, and
 * Update then applies gravity and moves the controller each frame. moveTo instead tweens linearly
 * to a target through iTween. longFall freezes the player on a paused climb frame with the
 * controller disabled. runFall restores control and hands over to a swing fall.
 */
using UnityEngine;

public class PlayerBigJump : IMovementBehavior<PlayerBigJump> {
	private Vector3 vectorDirection;
	private bool isJumping;
	private Vector3 defaultRotorPosition;
	
	void Update() {
		if(isJumping) {
			// Subtracts 1600 units per second squared from the vertical velocity before moving,
			// which gives a parabolic path.
			vectorDirection.y = vectorDirection.y - 1600 * Time.deltaTime;
			player.davidController.Move(vectorDirection * (Time.deltaTime));
		}
	}
	
	public override void moveTo(GameObject newTarget, float time) {
		player.davidController.SimpleMove(Vector3.zero);
		player.canMove = false;
		player.davidAnimation.Play(animationManager.bigJumpAnimation);
		
		// The destination is the target's x, its y lowered by the controller height, and z 0.
		Vector3 newPosition = new Vector3(newTarget.transform.position.x, newTarget.transform.position.y - player.davidController.height, 0);
		iTween.MoveTo(player.gameObject, iTween.Hash("name", "bigjump", "position", newPosition, "time", time, "easetype", iTween.EaseType.linear));
	}
	
	public override void move() {
		player.canMove = false;
		isJumping = true;
		player.davidAnimation.Play(animationManager.bigJumpAnimation);
		// Call changeAngle first; it stores a unit vector, e.g. 60 degrees gives (0.5, 0.866).
		// That vector is then scaled to twice player.speed. If it was never set, the vector is
		// zero and only gravity acts.
		vectorDirection = vectorDirection.normalized * (player.speed * 2);
	}
	
	public override void changeAngle(Vector3 direction, float angle) {
		vectorDirection = new Vector3(Mathf.Cos(Mathf.Deg2Rad * angle), Mathf.Sin(Mathf.Deg2Rad * angle), 0);
	}
	
    public override void longFall() {
		CancelInvoke();
		// Faces right again while keeping the current z tilt.
		player.transform.eulerAngles = new Vector3(0, 0, player.transform.eulerAngles.z);
		player.davidController.enabled = false;
		player.davidAnimation.Play(animationManager.climbAnimation);
		player.davidAnimation.Paused = true;
	}
	
    public override void runFall() {
		player.davidController.enabled = true;
		transform.parent = null;
		player.canMove = true;
		player.davidAnimation.Paused = false;
		resetDirection();
		player.davidController.SimpleMove(Vector3.zero);
		player.davidAnimation.Paused = false;
		
		Movement.Instance.swingFall();
	}
}

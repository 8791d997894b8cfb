/*
 * Slides the player along a rope at the angle given by changeAngle, from move until a hit on layer
 * 11 or a jump. It swaps which of layers 11 and 22 the player's layer 29 collides with, and uses
 * delayed Invoke calls to replay the clip and to re-enable the rope layer.
 */
using UnityEngine;

public class PlayerRope : IMovementBehavior<PlayerRope> {

    private float angle;
    private Vector3 direction;
    private Vector3 jumpDirection;
    private bool isSliding;

    private void Update () {
        if (isSliding)
            player.davidController.Move(direction * Time.deltaTime);
    }

    public override void move() {
        Physics.IgnoreLayerCollision(29, 11, false);
        player.canMove = true;
        Physics.IgnoreLayerCollision (29, 22, true);
        player.davidAnimation.Paused = true;
        setEffectPosition(0);
        // Degrees become a unit vector: 150 gives about (-0.87, 0.5), so x < 0 faces left; the
        // vector is then scaled to jumpSpeed/2.
        direction = new Vector3(Mathf.Cos(Mathf.Deg2Rad * angle),
                                Mathf.Sin(Mathf.Deg2Rad * angle),
                                0);
        
        if (direction.x < 0) {
            changePlayerDirection(SwipeDirection.Left);
            player.direction = SwipeDirection.Left;
        } else {
            player.direction = SwipeDirection.Right;
            changePlayerDirection(SwipeDirection.Right);
        }

        player.lastDirection = player.controller.opDirection(player.direction);
        direction = direction * player.jumpSpeed / 2;
        isSliding = true;
        player.davidAnimation.Play(animationManager.ropeAnimation);
        Invoke("prepareRope", 0.2f);
        soundsManager.rope();
    }

    private void OnControllerColliderHit(ControllerColliderHit hit) {
        if (enabled) {
            // Layer 11 ends the slide and puts both collision settings back before a vertical
            // fall.
            if (hit.gameObject.layer == 11) {
                player.davidAnimation.Paused = false;
                isSliding = false;
                Physics.IgnoreLayerCollision(29, 11, true);
                Physics.IgnoreLayerCollision(29, 22, false);
                Movement.Instance.verticalFall();
                soundsManager.normalFall();
            }
        }
    }

    public override void jump () {
        Physics.IgnoreLayerCollision (29, 11, true);
        CancelInvoke("prepareRope");
        player.davidAnimation.Paused = false;
        isSliding = false;
        enabled = false;
        // Layer 22, whose hit starts rope handling in PlayerJumping, stays ignored for 0.2 s after
        // leaving.
        Invoke ("restoreRope", 0.2f);
        soundsManager.idle();
    }

    private void prepareRope () {
        player.davidAnimation.Play (animationManager.ropeAnimation);
        setEffectPosition (0);
    }

    private void restoreRope () {
        Physics.IgnoreLayerCollision (29, 22, false);
    }

    /// <summary>
    /// Stores the angle that the next move reads.
    /// </summary>
    public override void changeAngle (float ropeAngle, float newSlope) {
        angle = ropeAngle;
    }
}

/*
 * Runs a timed ground slide. move() starts it only when grounded and not already sliding, records
 * the direction and sets a horizontal velocity, which Update moves by, with gravity, while
 * player.isSliding is set. The slide lasts as long as two animation clips chained through
 * AnimationCompleted. The end of the second clip restores the layer collision and the stored
 * direction, then runs or stops. Collisions can end the slide early with a fall or stop, and
 * jump() hands control back to running.
 */
using UnityEngine;

public class PlayerSliding : IMovementBehavior<PlayerSliding>
{

    #region #VARIABLES

    Vector3 vectorDirection;
    /// <summary>
    /// Direction at slide start, restored to the player when the slide ends and used to pick
    /// lastDirection on a jump.
    /// </summary>
    SwipeDirection direction;
    float gravity = 2000;
    #endregion
    #region #UNITY METHODS

    void Update()
    {
        // Gravity and movement apply only during the slide; otherwise the player is not moved
        // here.
        if (player.isSliding)
        {
            vectorDirection.y -= gravity * Time.deltaTime;
            player.davidController.Move(vectorDirection * Time.deltaTime);
        }
    }

    #endregion

    #region #INHERIT METHODS

    /// <summary>
    /// Same as move() but always slides right, without the grounded check.
    /// </summary>
    public override void jumpTutorial()
    {
        player.isSliding = true;
        direction = SwipeDirection.Right;
        // Collisions between layers 30 and 29 are off until the slide ends or a jump.
        Physics.IgnoreLayerCollision(30, 29, true);
        player.davidAnimation.Play(animationManager.initialSlideAnimation);
        player.davidAnimation.AnimationCompleted = slidingDelegate;

        soundsManager.slide();

        vectorDirection = playerVectorDirection() * player.speed;
    }

    public override void move()
    {
        // Airborne or already sliding: goes back to running instead.
        if (!player.davidController.isGrounded || player.isSliding)
        {
            Movement.instance.restoreRun3();
            return;
        }

        // Without a direction there is nothing to slide toward, so the player stops.
        if (player.direction == SwipeDirection.None)
        {
            Movement.Instance.stop();
            return;
        }

        player.isSliding = true;
        direction = player.direction;
        Physics.IgnoreLayerCollision(30, 29, true);
        player.davidAnimation.Play(animationManager.initialSlideAnimation);
        player.davidAnimation.AnimationCompleted = slidingDelegate;

        soundsManager.slide();

        vectorDirection = playerVectorDirection() * player.speed;
    }

    void slidingDelegate(tk2dSpriteAnimator sprite, tk2dSpriteAnimationClip clipId)
    {
        player.davidAnimation.Play(animationManager.finalSlideAnimation);
        // The end of the final clip ends the slide.
        player.davidAnimation.AnimationCompleted = slidingDelegateFinish;
    }

    void slidingDelegateFinish(tk2dSpriteAnimator sprite, tk2dSpriteAnimationClip clipId)
    {
        Physics.IgnoreLayerCollision(30, 29, false);
        player.direction = direction;
        player.isSliding = false;

        // Runs if still on ground, otherwise stops.
        if (player.davidController.isGrounded)
        {
            Movement.Instance.run();
            player.davidAnimation.Play(animationManager.runAnimation);
        }
        else
        {
            Movement.Instance.stop();
        }
    }

    public override void jump()
    {
        Movement.Instance.restoreRun();
        player.isSliding = false;
        Physics.IgnoreLayerCollision(30, 29, false);
        this.enabled = false;
        Movement.Instance.jump();
        // The player ends up facing the opposite of the slide direction.
        player.direction = SwipeDirection.Up;
        player.lastDirection = player.controller.opDirection(direction);
    }

    void OnControllerColliderHit(ControllerColliderHit hit)
    {
        if (this.enabled)
        {
            switch (hit.gameObject.layer)
            {
                case 28:
                    // Only a landing from above drops the player 40 units past the object along
                    // the facing.
                    if (hit.moveDirection == Vector3.down)
                    {
                        player.isSliding = false;
                        player.transform.position = new Vector3(hit.gameObject.transform.position.x + 40 * playerVectorDirection().x, player.transform.position.y, player.transform.position.z);
                        Movement.Instance.normalFalling();
                    }
                    break;
                case 31:
                    // Side hits on layer 31 end the slide and stop.
                    if (hit.moveDirection == Vector3.left || hit.moveDirection == Vector3.right)
                    {
                        player.isSliding = false;
                        Movement.Instance.stop();
                    }
                    break;
                case 16:
                case 17:

                    // Tilts the player to the surface's z angle, negated when the yaw is not 0.
                    if (player.transform.eulerAngles.y == 0f)
                        player.transform.eulerAngles = new Vector3(player.transform.eulerAngles.x, player.transform.eulerAngles.y, hit.gameObject.transform.eulerAngles.z);
                    else
                        player.transform.eulerAngles = new Vector3(player.transform.eulerAngles.x, player.transform.eulerAngles.y, -hit.gameObject.transform.eulerAngles.z);

                    break;
            }
        }
    }

    #endregion
}

/*
 * Moves the player on the ground through the controller each frame. Update adds vertical speed
 * from several stacked gravity terms, moves the controller by vectorDirection, pins z to 0 and
 * detects jump landings. OnControllerColliderHit reacts to the layer and tag of whatever is
 * touched: it starts slides, climbs, pushes, falls and handrails, rides platforms, and often hands
 * control to Movement.Instance. The public overrides set velocity, animation and shared flags for
 * running, turning, jumping, falling and resetting. Several steps are scheduled with Invoke, and
 * the reset methods clear them with CancelInvoke.
 */
using UnityEngine;
using System;

public class PlayerRunning : IMovementBehavior<PlayerRunning>
{
    #region #VARIABLES

    /// <summary>
    /// Velocity in units per second, scaled by Time.deltaTime in Update; the methods below mostly
    /// set x, while Update keeps pulling y down.
    /// </summary>
    private Vector3 vectorDirection;
    /// <summary>
    /// isJumping is set by jump() and cleared by ground() on the first grounded frame; inAir lasts
    /// only until the next Update, which turns it into isFalling.
    /// </summary>
    private bool isJumping = false;
    private bool inAir = false;
    private bool isFalling = false;
    /// <summary>
    /// isSliding is set by slope hits and consumed by startSliding; isClimbing is set on layer 16;
    /// both are cleared on ground contact or a jump.
    /// </summary>
    private bool isSliding = false;
    private bool isClimbing = false;
    /// <summary>
    /// Base downward acceleration; Update subtracts it again, doubled, while falling and again
    /// while sliding.
    /// </summary>
    private float gravity = 2200f;
    /// <summary>
    /// Cleared while riding a platform, which cuts the base gravity term to a third.
    /// </summary>
    private bool applyGravity = true;
    /// <summary>
    /// Speed on each axis of the diagonal slide set in Sliding, e.g. (-1100, -1100, 0) when heading
    /// left.
    /// </summary>
    private float slideFallVelocity = 1100f;
    #endregion
    #region #UNITY METHODS

    void Update()
    {
        // A dead player disables this behavior, stopping all further updates and collision
        // handling here.
        if (player.isDeath)
        {
            this.enabled = false;
            return;
        }

        // falling() clears inAir, so this runs once, on the first frame after jump() or
        // jumpTutorial().
        if (inAir) falling();
        // Terms stack: falling with applyGravity set removes 2200*2 + 2200 = 6600 per second, so
        // 132 in a 0.02 s frame; on a platform alone it is 2200/3, about 733 per second.
        if (isFalling)
            vectorDirection.y -= gravity * 2 * Time.deltaTime;

        if (isSliding)
            vectorDirection.y -= gravity * 2 * Time.deltaTime;

        if (applyGravity)
            vectorDirection.y -= gravity * Time.deltaTime;
        else
            vectorDirection.y -= (gravity / 3f) * Time.deltaTime;

        // No movement while the controller is disabled, but the vertical speed above still
        // accumulates.
        if (player.davidController.enabled)
            player.davidController.Move(vectorDirection * Time.deltaTime);

        // Holds the character on the z = 0 plane after whatever Move did.
        if (player.transform.position.z != 0)
        {
            player.transform.position = new Vector3(player.transform.position.x, player.transform.position.y, 0);
        }

        // Checked after Move so isGrounded reflects this frame's movement; ground() clears
        // isJumping, so it runs once per landing.
        if (isJumping && player.davidController.isGrounded) ground();
    }

    void OnControllerColliderHit(ControllerColliderHit hit)
    {
        // Hits are ignored while this behavior is disabled.
        if (this.enabled)
        {
            //LAYER OBSTACLE RIGHT
            if (hit.gameObject.layer == 18 && !isJumping)
            {
                // Only side hits on layer 18 push, and only when not jumping.
                if (hit.moveDirection == Vector3.right || hit.moveDirection == Vector3.left)
                {
                    // The player's own velocity is zeroed and the object is told its push
                    // direction from facing: only Right gives right, any other direction gives
                    // left.
                    PlayerTriggerPushObjects script = hit.gameObject.GetComponent(typeof(PlayerTriggerPushObjects)) as PlayerTriggerPushObjects;
                    vectorDirection = Vector3.zero;

                    if (player.direction == SwipeDirection.Right) script.touchedObject(Vector3.right);
                    else script.touchedObject(Vector3.left);

                    Movement.Instance.push(hit.collider.gameObject);
                    // Returning skips the generic side-hit and layer handling below.
                    return;
                }
            }


            // Any side hit shows the effect and re-enables input; layers 30 and 31 also stop the
            // player in place.
            if (hit.moveDirection == Vector3.left || hit.moveDirection == Vector3.right)
            {
                setEffectPosition(1);

                if (hit.collider.gameObject.layer == 31 || hit.collider.gameObject.layer == 30)
                    this.stop();

                player.canMove = true;
            }

            switch (hit.gameObject.layer)
            {
                //LAYER FALL
                case 28:
                    // Only a landing from above triggers the fall.
                    if (hit.moveDirection == Vector3.down)
                    {
                        Movement.Instance.restoreRun();
                        // Moves the player to 40 units past the object's x along
                        // playerVectorDirection().x; with the object at x 100 and that value -1, x
                        // becomes 60.
                        player.transform.position = new Vector3(hit.gameObject.transform.position.x + 40 * playerVectorDirection().x, player.transform.position.y, player.transform.position.z);
                        normalFalling();
                    }
                    break;
                //LAYER DEATH
                case 22:
                    // Disabling here stops Update and further hits from this behavior.
                    this.enabled = false;
                    isJumping = false;
                    break;
                case 17:
                    // Slide test: with yaw 0 the surface z must exceed 300 (e.g. 330), otherwise
                    // it must lie between 0 and 45.
                    if (!isSliding && ((hit.gameObject.transform.eulerAngles.z > 300 && player.transform.eulerAngles.y == 0f) || (hit.gameObject.transform.eulerAngles.z > 0 && hit.gameObject.transform.eulerAngles.z < 45 && player.transform.eulerAngles.y != 0f)))
                    {
                        isSliding = true;
                        // Delayed 0.1 s; startSliding re-checks isSliding, so a ground hit that
                        // clears it in between cancels the slide.
                        Invoke("startSliding", 0.1f);
                    }
                    else if (isSliding) isClimbing = false;

                    // Tilts the player to the surface's z angle, negated when the yaw is not 0.
                    if (player.transform.eulerAngles.y == 0f)
                        player.transform.eulerAngles = new Vector3(player.transform.eulerAngles.x, player.transform.eulerAngles.y, hit.gameObject.transform.eulerAngles.z);
                    else
                        player.transform.eulerAngles = new Vector3(player.transform.eulerAngles.x, player.transform.eulerAngles.y, -hit.gameObject.transform.eulerAngles.z);

                    // Landing on the slope while falling resumes running.
                    if (hit.moveDirection == Vector3.down && isFalling)
                        runFall();

                    break;

                case 24:
                    // The collider tag picks the handrail side; anything but "handRight" counts as
                    // left.
                    if (hit.collider.tag == "handRight")
                        Movement.Instance.handrail(HandSway.right, hit.transform.position);
                    else
                        Movement.Instance.handrail(HandSway.left, hit.transform.position);
                    break;

                case 31:
                    // A "Finish" object blocks further input.
                    if(hit.gameObject.tag == "Finish")
                        player.canMove = false;
                    break;

                case 16:

                    if (player.transform.eulerAngles.y == 0f)
                        player.transform.eulerAngles = new Vector3(player.transform.eulerAngles.x, player.transform.eulerAngles.y, hit.gameObject.transform.eulerAngles.z);
                    else
                        player.transform.eulerAngles = new Vector3(player.transform.eulerAngles.x, player.transform.eulerAngles.y, -hit.gameObject.transform.eulerAngles.z);

                    // Same slope test as layer 17, but surfaces tagged "Speed" never start a
                    // slide, and failing the test clears isSliding.
                    if (!isSliding && ((hit.gameObject.transform.eulerAngles.z > 300 && player.transform.eulerAngles.y == 0f) || (hit.gameObject.transform.eulerAngles.z > 0 && hit.gameObject.transform.eulerAngles.z < 45 && player.transform.eulerAngles.y != 0f)))
                    {
                        if (hit.gameObject.tag != "Speed")
                        {
                            isSliding = true;
                            Invoke("startSliding", 0.1f);
                        }
                    }
                    else
                        isSliding = false;

                    // Set on every touch of this layer; cleared again by ground contact or a jump.
                    isClimbing = true;


                    if (hit.moveDirection == Vector3.down && isFalling)
                        runFall();
                    break;


                //LAYER GROUND
                case 0:
                    switch (hit.gameObject.tag)
                    {
                        case "Pendulum":
                            // Already riding: return leaves the whole handler, skipping the slide
                            // reset and landing checks below.
                            if (transform.parent != null) return;
                            applyGravity = false;
                            // Parenting to the collider makes the player move with it, with base
                            // gravity reduced while riding.
                            transform.parent = hit.collider.transform;
                            PlayerTriggerPendulumPlataform scriptPendulum = hit.gameObject.GetComponentInChildren(typeof(PlayerTriggerPendulumPlataform)) as PlayerTriggerPendulumPlataform;
                            scriptPendulum.movePlataform();
                            // Cancelling then re-invoking restarts the 0.3 s countdown on each
                            // contact, so restartPlataform unparents only after 0.3 s without
                            // touching the platform.
                            CancelInvoke("restartPlataform");
                            Invoke("restartPlataform", 0.3f); // THIS REMOVE PARENT
                            break;

                        case "Plataform":
                            if (transform.parent != null) return;
                            applyGravity = false;
                            transform.parent = hit.collider.transform;
                            CancelInvoke("restartPlataform");
                            Invoke("restartPlataform", 0.3f); // THIS REMOVE PARENT
                            break;
                        case "Plataform2":
                            if (transform.parent != null) return;

                            // No unparent timer here: the player stays parented until default
                            // ground, a jump, running, a stop or a fall clears it.
                            PlayerTriggerFallPlataform scriptFall = hit.gameObject.GetComponent(typeof(PlayerTriggerFallPlataform)) as PlayerTriggerFallPlataform;
                            scriptFall.enabled = true;
                            scriptFall.movePlataform();

                            applyGravity = false;
                            transform.parent = hit.collider.transform;
                            break;
                        case "Aux":
                            // Side hits against "Aux" ground stop the player.
                            if (hit.moveDirection == Vector3.left || hit.moveDirection == Vector3.right)
                                this.stop();
                            break;
                        default:
                            // Plain ground ends any platform ride and restores full gravity.
                            if (transform.parent != null)
                            {
                                applyGravity = true;
                                transform.parent = null;
                            }
                            break;
                    }


                    // Reaching ground ends slide and climb and levels the tilt.
                    if (isSliding || isClimbing)
                    {
                        isSliding = false;
                        isClimbing = false;
                        player.transform.eulerAngles = new Vector3(player.transform.eulerAngles.x, player.transform.eulerAngles.y, 0f);
                    }

                    // A landing mid-fall resumes running only when a direction is set.
                    if (hit.moveDirection == Vector3.down && player.direction != SwipeDirection.None && isFalling)
                    {
                        runFall();
                    }

                    // Hitting something above hides the effect.
                    if (hit.moveDirection == Vector3.up)
                        setEffectPosition(0f);

                    break;
            }
        }
    }

    #endregion

    
    /// <summary>
    /// Clears the airborne flags and disables this behavior.
    /// </summary>
    public override void stopRun()
    {
        inAir = false;
        isJumping = false;
        isFalling = false;
        this.enabled = false;
    }

    #region #METHODS

    /// <summary>
    /// Invoked 0.3 s after the last platform contact; does nothing if the player was already
    /// unparented.
    /// </summary>
    void restartPlataform()
    {
        if (gameObject.transform.parent != null)
        {
            gameObject.transform.parent = null;
            applyGravity = true;
        }
    }
    /// <summary>
    /// When the initial slide clip ends, Sliding sets the diagonal slide velocity.
    /// </summary>
    void startSliding()
    {
        if (isSliding)
        {
            CancelInvoke("startSliding");
            player.davidAnimation.Play(animationManager.initialSlideAnimation);
            player.davidAnimation.AnimationCompleted = Sliding;
        }
    }

    /// <summary>
    /// A changed direction goes through the turn-around animation first, and running() runs when it
    /// completes.
    /// </summary>
    public override void move()
    {
        if (player.lastDirection != player.direction)
        {
            stoping();
        }
        else
        {
            running();
        }
        player.isPushing = false;
        setEffectPosition(1f);
    }

    /// <summary>
    /// Restores the direction before running, with no turn-around.
    /// </summary>
    public override void noFall()
    {
        resetDirection();
        running();
        player.isPushing = false;
        setEffectPosition(1f);
    }

    /// <summary>
    /// Starts a jump; inAir makes the next Update switch into the falling state.
    /// </summary>
    public override void jump()
    {
        isJumping = true;
        vectorDirection.y = player.jumpSpeed;

        // Keeps momentum above normal speed: with speed 300, airControl 0.8 and velocity x 450, x
        // becomes 360; at velocity x 200 it becomes playerVectorDirection().x * 240.
        if (Mathf.Abs(player.davidController.velocity.x) > player.speed)
            vectorDirection.x = player.davidController.velocity.x * player.airControl;
        else
            vectorDirection.x = playerVectorDirection().x * player.speed * player.airControl;

        // Jumping from a standstill goes straight up.
        if (player.lastDirection == SwipeDirection.None) vectorDirection.x = 0;
        applyGravity = true;
        // Restores collisions between layers 28 and 29, which normalFalling turns off.
        Physics.IgnoreLayerCollision(28, 29, false);
        inAir = true;

        if (gameObject.transform.parent != null)
        {
            this.transform.parent = null;
        }
        // Jumping off a slide or climb turns the player to the opposite of lastDirection.
        if (isSliding || isClimbing)
        {
            isSliding = false;
            isClimbing = false;
            changePlayerDirection(player.controller.opDirection(player.lastDirection));
        }
    }

    /// <summary>
    /// Same as jump() except that horizontal speed is always +speed * airControl, whatever the
    /// facing or current velocity.
    /// </summary>
    public override void jumpTutorial()
    {
        isJumping = true;
        vectorDirection.y = player.jumpSpeed;
        vectorDirection.x = player.speed * player.airControl;

        applyGravity = true;
        Physics.IgnoreLayerCollision(28, 29, false);
        inAir = true;

        if (gameObject.transform.parent != null)
        {
            this.transform.parent = null;
        }
        if (isSliding || isClimbing)
        {
            isSliding = false;
            isClimbing = false;
            changePlayerDirection(player.controller.opDirection(player.lastDirection));
        }
    }

    /// <summary>
    /// Invoked 0.4 s after normalFalling to end its collision skip.
    /// </summary>
    void restartClimb()
    {
        Physics.IgnoreLayerCollision(28, 29, false);
    }

    /// <summary>
    /// Drops the player off a ledge: blocks input until runFall and ignores layers 28/29 for 0.4 s.
    /// </summary>
    public override void normalFalling()
    {
        soundsManager.normalFall();
        setEffectPosition(0f);
        player.davidAnimation.Play(animationManager.fallAnimation);
        player.davidAnimation.AnimationCompleted = fallingDelegate;
        Physics.IgnoreLayerCollision(28, 29, true);
        Physics.IgnoreLayerCollision(30, 29, false);
        Invoke("restartClimb", 0.4f);
        // Keeps current velocity with x halved and gives a small hop: with jumpSpeed 600, y
        // becomes 100.
        vectorDirection = player.davidController.velocity;
        vectorDirection.x = vectorDirection.x / 2f;
        vectorDirection.y = player.jumpSpeed / 6;
        player.canMove = false;
        isFalling = true;
        // Making lastDirection differ means the next move() takes the turn-around path.
        if (player.direction == player.lastDirection) player.lastDirection = player.controller.opDirection(player.direction);

        if (player.gameObject.transform.parent != null)
        {
            this.transform.parent = null;
        }
        Movement.Instance.normalfall();
    }

    void stoping()
    {
        // FlipCamera gets 0 for right and 1 for left; DontRequireReceiver keeps a missing handler
        // from raising an error.
        if (player.direction == SwipeDirection.Right)
            SendMessage("FlipCamera", 0, SendMessageOptions.DontRequireReceiver);
        else if (player.direction == SwipeDirection.Left)
            SendMessage("FlipCamera", 1, SendMessageOptions.DontRequireReceiver);

        // Stands still during the stop clip; stopDelegate resumes running when it completes.
        vectorDirection = Vector3.zero;
        changePlayerDirection(player.direction);
        player.davidAnimation.Play(animationManager.stopAnimation);
        player.davidAnimation.AnimationCompleted = stopDelegate;
    }

    void stopDelegate(tk2dSpriteAnimator sprite, tk2dSpriteAnimationClip clipId)
    {
        running();
    }

    /// <summary>
    /// Replaces the whole velocity, so y resets to 0; with a direction other than Left or Right,
    /// vectorDirection is left unchanged.
    /// </summary>
    void running()
    {
        if (player.direction == SwipeDirection.Left)
        {
            vectorDirection = Vector3.left * player.speed;
        }

        if (player.direction == SwipeDirection.Right)
        {
            vectorDirection = Vector3.right * player.speed;
        }

        player.isSliding = false;
        player.davidAnimation.Play(animationManager.runAnimation);
        changePlayerDirection(player.direction);
        setEffectPosition(1f);

        // Leaving a platform restores full gravity.
        if (player.gameObject.transform.parent != null)
        {
            this.transform.parent = null;
            applyGravity = true;
        }

        if (player.davidController.isGrounded)
        {
            StartCoroutine(soundsManager.running());
        }
    }

    /// <summary>
    /// Like running(), but takes the direction from playerSwipeDirection(), keeps the current
    /// animation, shows the effect only when grounded and always starts the running sound.
    /// </summary>
    public override void resetRun()
    {
        player.direction = this.playerSwipeDirection();

        if (player.direction == SwipeDirection.Left)
        {
            vectorDirection = Vector3.left * player.speed;
        }

        if (player.direction == SwipeDirection.Right)
        {
            vectorDirection = Vector3.right * player.speed;
        }

        player.isSliding = false;
        changePlayerDirection(player.direction);
        if (player.davidController.isGrounded)
        {
            setEffectPosition(1f);
        }

        if (player.gameObject.transform.parent != null)
        {
            this.transform.parent = null;
            applyGravity = true;
        }
        StartCoroutine(soundsManager.running());
    }

    /// <summary>
    /// Keeps the current vertical speed so a stop in the air still falls.
    /// </summary>
    public override void stop()
    {
        player.davidAnimation.Play(animationManager.idleAnimation);
        player.direction = SwipeDirection.None;
        player.lastDirection = SwipeDirection.None;
        vectorDirection = new Vector3(0, player.davidController.velocity.y, 0);
        if (player.gameObject.transform.parent != null)
        {
            this.transform.parent = null;
            applyGravity = true;
        }
        soundsManager.idle();
    }

    /// <summary>
    /// Cancels every pending Invoke and clears all motion flags and rotation before a spawn.
    /// </summary>
    public override void spawnJump()
    {
        CancelInvoke();
        player.davidAnimation.Play(animationManager.idleAnimation);
        changePlayerLastDirection(SwipeDirection.None);
        player.direction = SwipeDirection.None;
        player.lastDirection = SwipeDirection.None;
        vectorDirection = new Vector3(0, player.davidController.velocity.y, 0);
        player.gameObject.transform.eulerAngles = Vector3.zero;
        setEffectPosition(0f);
        isClimbing = false;
        isSliding = false;
        isFalling = false;
        isJumping = false;
    }

    /// <summary>
    /// Like spawnJump, but keeps the yaw and blocks input.
    /// </summary>
    public override void finish()
    {
        CancelInvoke();
        player.davidAnimation.Play(animationManager.idleAnimation);
        changePlayerLastDirection(SwipeDirection.None);
        player.direction = SwipeDirection.None;
        player.lastDirection = SwipeDirection.None;
        vectorDirection = new Vector3(0, player.davidController.velocity.y, 0);
        player.gameObject.transform.eulerAngles = new Vector3(0, player.gameObject.transform.eulerAngles.y, 0);
        setEffectPosition(0f);
        isClimbing = false;
        isSliding = false;
        isFalling = false;
        isJumping = false;
        player.canMove = false;
    }

    /// <summary>
    /// The controller is disabled while direction, velocity and rotation are reset, then
    /// re-enabled.
    /// </summary>
    public override void idle()
    {
        player.davidController.enabled = false;
        CancelInvoke();
        player.davidAnimation.Play(animationManager.idleAnimation);
        changePlayerLastDirection(SwipeDirection.None);
        player.direction = SwipeDirection.None;
        player.lastDirection = SwipeDirection.None;
        vectorDirection = new Vector3(0, player.davidController.velocity.y, 0);
        player.gameObject.transform.eulerAngles = Vector3.zero;
        player.davidController.enabled = true;
        setEffectPosition(0f);
        // Input is re-enabled 2 s later by idleDelegate.
        Invoke("idleDelegate", 2f);
        soundsManager.idle();
    }

    void idleDelegate()
    {
        player.canMove = true;
    }

    /// <summary>
    /// Ends a fall: input back on, the fall flag cleared and running resumed.
    /// </summary>
    public override void runFall()
    {
        player.canMove = true;
        isFalling = false;
        running();
        Movement.Instance.stopNormalFall();
        soundsManager.ground();
        StartCoroutine(soundsManager.running());
    }

    /// <summary>
    /// Runs when the initial slide clip completes; a direction other than Left or Right keeps the
    /// previous velocity.
    /// </summary>
    void Sliding(tk2dSpriteAnimator sprite, tk2dSpriteAnimationClip clipId)
    {
        if (player.direction == SwipeDirection.Left)
        {
            vectorDirection = (Vector3.left + Vector3.down) * slideFallVelocity;
        }

        if (player.direction == SwipeDirection.Right)
        {
            vectorDirection = (Vector3.right + Vector3.down) * slideFallVelocity;
        }

        player.davidAnimation.Play(animationManager.slideAnimation);
        soundsManager.slideLong();
    }

    /// <summary>
    /// Jump landing: keeps vertical speed but restores horizontal speed from the facing.
    /// </summary>
    void ground()
    {
        isJumping = false;
        player.effectAnimation.Play(animationManager.smokeAnimation);
        resetDirection();
        vectorDirection = new Vector3(playerVectorDirection().x * player.speed, vectorDirection.y, 0f);
        soundsManager.ground();
    }

    void groundDelegate()
    {
        Movement.Instance.run();
    }

    /// <summary>
    /// Sets the horizontal speed from the facing and keeps the vertical speed.
    /// </summary>
    public override void run()
    {
        if (player.davidController.isGrounded)
        {
            StartCoroutine(soundsManager.running());
        }

        vectorDirection = new Vector3(playerVectorDirection().x * player.speed, vectorDirection.y, 0);
    }

    void falling()
    {
        setEffectPosition(0f);
        // Switches to the fall clip only if the jump start clip is still playing.
        if (player.davidAnimation.CurrentClip.name.Equals(animationManager.initialjumpAnimation))
        {
            player.davidAnimation.Play(animationManager.fallAnimation);
            player.davidAnimation.AnimationCompleted = fallingDelegate;
        }

        isFalling = true;
        inAir = false;
    }

    /// <summary>
    /// The final fall clip plays only if a landing has already cleared isFalling.
    /// </summary>
    void fallingDelegate(tk2dSpriteAnimator sprite, tk2dSpriteAnimationClip clipId)
    {
        if (!isFalling)
        {
            player.davidAnimation.Play(animationManager.finalFallAnimation);
        }
    }

    #endregion

    #region #STOP INVOKES REPEATINGS FPR TOUCH CONTROLS

    /// <summary>
    /// Cancels every pending Invoke on this behavior.
    /// </summary>
    public override void stopInvokes()
    {
        CancelInvoke();
    }

    #endregion
}

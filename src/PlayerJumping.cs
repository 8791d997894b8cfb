/*
 * Drives the player's airborne phases and landings on a CharacterController. Entry methods such as
 * jump, verticalFall, swingFall, wallFall, longFall and runFall set a group of shared flags and a
 * velocity vector. Update applies manual gravity and movement only while isNormalJump is false,
 * and calls fall once the controller touches ground with collisionDetected still false.
 * OnControllerColliderHit reads the hit's layer, tag and move direction and hands control to
 * Movement.Instance for ropes, climbing, wall slides, handrails and stops. Animation-completion
 * delegates chain the clips and, after a long-fall landing, restore running.
 */
using UnityEngine;

public class PlayerJumping : IMovementBehavior<PlayerJumping> {
    /// <summary>
    /// Set by jump; Update calls falling once and falling clears it, so the fall clip starts a
    /// single time.
    /// </summary>
    private bool inAir;
    private bool isFalling;
    /// <summary>
    /// While true, a ground contact in Update does not call fall; fall entries clear it, while the
    /// spawn, finish, cannon and rope paths set it.
    /// </summary>
    private bool collisionDetected;
    /// <summary>
    /// Chooses the landing path in fall: true plays the long-landing clip and restores running when
    /// it ends, false resumes running at once.
    /// </summary>
    private bool isLongFall;
    /// <summary>
    /// Spawn and finish arm a one-shot reaction to the next controller hit; each flag clears itself
    /// in OnControllerColliderHit.
    /// </summary>
    private bool isSpawn;
    private bool isFinish;
    private float gravity = 1500;
    private Vector3 vectorDirection = Vector3.zero;
    /// <summary>
    /// While true, Update applies no gravity and no Move of its own.
    /// </summary>
    private bool isNormalJump = true;
    /// <summary>
    /// Gates the layer switch in OnControllerColliderHit; a hand or platform grab clears it so that
    /// later hits are not reinterpreted.
    /// </summary>
    private bool isJumping = true;

    /// <summary>
    /// Manual fall integration. With isFalling, y loses gravity*2 plus gravity per second, so
    /// 4500*dt; at dt 0.02 that is 90 units/s less each frame. Move scales by deltaTime again, so
    /// vectorDirection is a velocity.
    /// </summary>
    private void Update () {
        if (! isNormalJump) {
            if (inAir) {
                falling();
            }

            if (isFalling) {
                vectorDirection.y -= gravity * 2 * Time.deltaTime;
            }

            vectorDirection.y -= gravity * Time.deltaTime;
            player.davidController.Move(vectorDirection * Time.deltaTime);
        }

        // Exact equality means only a contact solely below counts, so a floor hit that also
        // touches a side is not a landing. collisionDetected makes fall run once per landing.
        if (player.davidController.collisionFlags == CollisionFlags.Below && ! collisionDetected) {
            fall();
        }
    }

    /// <summary>
    /// Switches to manual mode with plain gravity and no pending fall clip, keeping the current
    /// vectorDirection.
    /// </summary>
    public override void stopRun () {
        isNormalJump = false;
        inAir = false;
        isFalling = false;
    }

    private void OnControllerColliderHit(ControllerColliderHit hit)
    {
        // Spawn ends on the first hit against layer 0, 16 or 17, stopping movement and giving
        // control back.
        if (isSpawn) {
            if (hit.gameObject.layer == 0 ||
                hit.gameObject.layer == 16 ||
                hit.gameObject.layer == 17) {
                Movement.Instance.forceStop();
                isSpawn = false;
                player.canMove = true;
            }
        }

        // Finish reacts to a hit on any layer and locks movement.
        if (isFinish) {
            Movement.Instance.finishDelegate();
            isFinish = false;
            player.canMove = false;
        }
            

        // Layer 22 is handled before, and regardless of, isJumping: the behavior disables itself,
        // marks the contact as handled, snaps to the hit point and passes the hit's z rotation to
        // the rope state.
        if (hit.gameObject.layer == 22) {
            enabled = false;
            collisionDetected = true;
            player.transform.position = hit.point;
            // With height 40, y becomes hit y - 20 + 14, so the player ends 6 units below the hit
            // point.
            player.transform.position = new Vector3(player.transform.position.x, player.transform.position.y - player.davidController.height / 2 + 14, player.transform.position.z);
            Movement.Instance.rope(hit.transform.eulerAngles.z, 1);
            return;
        }

        if (enabled) {
            if (isJumping) {
                switch (hit.gameObject.layer) {
                    case 28:
                        // Hits from landing on top are ignored; only side or upward contacts grab.
                        if (hit.moveDirection != Vector3.down) {
                            // Rounded, 360 as 0, so facing compares exactly against 0 or 180 degrees.
                            int currentPlayerAngle = Mathf.RoundToInt(player.transform.eulerAngles.y) % 360;
                            setEffectPosition(0);

                            if (hit.gameObject.tag == "Plataform") {
                                transform.parent = hit.collider.transform;
                                isJumping = false;
                                player.transform.position = new Vector3(hit.transform.position.x, hit.transform.position.y, player.transform.position.z);
                                Movement.Instance.climb();
                            }

                            // A hand is grabbed only when the facing matches: handRight at 0
                            // degrees, handLeft at 180. The direction turns to the hand's side and
                            // lastDirection to the opposite one.
                            if (hit.gameObject.tag == "handRight" && currentPlayerAngle == 0) {
                                isJumping = false;
                                player.transform.position = new Vector3(hit.transform.position.x, hit.transform.position.y, player.transform.position.z);
                                player.direction = SwipeDirection.Right;
                                changePlayerDirection(player.direction);
                                changePlayerLastDirection(SwipeDirection.Left);
                                Movement.Instance.climb();
                            } else if (hit.gameObject.tag == "handLeft" && currentPlayerAngle == 180) {
                                isJumping = false;
                                player.transform.position = new Vector3(hit.transform.position.x, hit.transform.position.y, player.transform.position.z);
                                player.direction = SwipeDirection.Left;
                                changePlayerDirection(player.direction);
                                changePlayerLastDirection(SwipeDirection.Right);
                                Movement.Instance.climb();
                            }
                        }
                        break;
                    case 31:
                    case 18:
                        // Unity's Vector3 == compares approximately, so only near-horizontal moves
                        // start a wall slide; marking the contact keeps Update from also landing.
                        if (hit.moveDirection == Vector3.left || hit.moveDirection == Vector3.right) {
                            collisionDetected = true;
                            Movement.Instance.wallSlide();
                        } else {
                            if (hit.gameObject.tag == "Finish") {
                                player.canMove = false;
                                Movement.Instance.idle();
                            }

                            if (hit.moveDirection != Vector3.down && hit.gameObject.layer == 18) {
                                Movement.Instance.resetMovements();
                            }
                        }
                        break;
                    case 24:
                        // Landing from above always sways right; sideways contacts take the side
                        // from the tag, defaulting to left.
                        if (hit.moveDirection == Vector3.down) {
                            Movement.Instance.handrail(HandSway.right, hit.transform.position);
                        } else if (hit.collider.tag == "handRight") {
                            Movement.Instance.handrail(HandSway.right, hit.transform.position);
                        } else {
                            Movement.Instance.handrail(HandSway.left, hit.transform.position);
                        }
                        break;
                    case 0:
                        // Any contact except one made while moving up disables this behavior.
                        // Landing sets effect position 1; a side hit sets 0 and starts a vertical
                        // fall.
                        if (hit.moveDirection != Vector3.up) {
                            enabled = false;
                        }

                        if (hit.moveDirection == Vector3.down) {
                            setEffectPosition(1);
                        } else if (hit.moveDirection != Vector3.up) {
                            setEffectPosition(0);
                            Movement.Instance.verticalFall();
                        }
                        break;
                    default:
                        setEffectPosition(0);
                        break;
                }
            }   
        }
    }
    /// <summary>
    /// isNormalJump stops Update's manual motion, layers 29 and 28 collide again, and inAir queues
    /// the fall clip for when manual mode resumes.
    /// </summary>
    public override void jump() {
        soundsManager.jump();
        isFinish = false;
        setEffectPosition(0);
        Physics.IgnoreLayerCollision (29, 28, false);
        isNormalJump = true;
        isJumping = true;
        player.davidAnimation.Play(animationManager.initialjumpAnimation);
        inAir = true;
    }

    /// <summary>
    /// Drops straight down under tripled gravity, detached from any parent; collisionDetected false
    /// lets the next ground contact call fall, and isLongFall false makes that a normal landing.
    /// </summary>
    public override void verticalFall() {
        setEffectPosition(0);
        player.transform.parent = null;
        player.davidAnimation.Play(animationManager.finalFallAnimation);
        isLongFall = false;
        inAir = false;
        isFalling = true;
        vectorDirection = Vector3.down;
        collisionDetected = false;
        isNormalJump = false;
        isJumping = true;
    }

    /// <summary>
    /// With collisionDetected true and isJumping false, neither fall nor the layer switch reacts;
    /// only the isSpawn branch ends this fall.
    /// </summary>
    public override void spawnJump() {
        player.transform.parent = null;
        player.davidAnimation.Play(animationManager.finalFallAnimation);
        isLongFall = false;
        inAir = false;
        isFalling = false;
        collisionDetected = true;
        isNormalJump = false;
        isJumping = false;
        vectorDirection = Vector3.down;
        isSpawn = true;
    }

    /// <summary>
    /// Same fall setup as spawnJump, but the next hit of any kind runs the finish delegate.
    /// </summary>
    public override void finish() {
        player.transform.parent = null;
        player.davidAnimation.Play(animationManager.finalFallAnimation);
        isLongFall = false;
        inAir = false;
        isFalling = false;
        collisionDetected = true;
        isNormalJump = false;
        isJumping = false;
        vectorDirection = Vector3.down;
        isFinish = true;
        soundsManager.idle();
    }

    /// <summary>
    /// Launches away from lastDirection: Right with speed 10 and airControl 0.5 gives x = -5, with
    /// y = jumpSpeed/5. Any other lastDirection leaves vectorDirection as it was.
    /// </summary>
    public override void swingFall() {
        switch (player.lastDirection) {
            case SwipeDirection.Right:
                vectorDirection = new Vector3(Vector3.left.x * player.speed * player.airControl,
                    player.jumpSpeed / 5,
                    0);
                break;
            case SwipeDirection.Left:
                vectorDirection = new Vector3(Vector3.right.x * player.speed * player.airControl,
                    player.jumpSpeed / 5,
                    0);
                break;
        }

        isLongFall = true;
        inAir = false;
        isFalling = true;
        isJumping = true;
        isNormalJump = false;
        collisionDetected = false;
    }

    /// <summary>
    /// Kicks away from lastDirection's vector with y = jumpSpeed/1.35; the landing then takes the
    /// long path.
    /// </summary>
    public override void wallFall() {
        player.davidAnimation.Play(animationManager.finalFallAnimation);

        vectorDirection = new Vector3(-playerVectorDirection(player.lastDirection).x * player.speed * player.airControl,
            player.jumpSpeed / 1.35f,
            0);

        player.davidAnimation.Play(animationManager.doublejumpAnimation);
        player.davidAnimation.AnimationCompleted = longFallDelegate;
        isLongFall = true;
        inAir = false;
        isFalling = true;
        isNormalJump = false;
        collisionDetected = false;
    }

    /// <summary>
    /// Carries twice the controller's horizontal velocity into a manual fall that starts with zero
    /// vertical speed.
    /// </summary>
    public override void longFall() {
        player.davidAnimation.Play(animationManager.doublejumpAnimation);
        player.davidAnimation.AnimationCompleted = longFallDelegate;
        vectorDirection = new Vector3(player.davidController.velocity.x * 2, 0, 0);
        isNormalJump = false;
        Movement.Instance.specialJump();
        isLongFall = true;
        inAir = false;
        isFalling = true;
        isJumping = true;
        isNormalJump = false;
        collisionDetected = false;
    }

    public override void simpleJump() {
        isJumping = true;
        collisionDetected = false;
        isLongFall = false;
    }

    /// <summary>
    /// Update then moves nothing and fires no landing.
    /// </summary>
    public override void cannonFall() {
        player.davidAnimation.Play(animationManager.doublejumpAnimation);
        player.davidAnimation.AnimationCompleted = longFallDelegate;
        isNormalJump = true;
        Movement.Instance.specialJump();
        isLongFall = false;
        collisionDetected = true;
    }

    public override void noFall() {
        isNormalJump = true;
        isJumping = true;
        collisionDetected = true;
    }

    /// <summary>
    /// Leaves isNormalJump as it is, so this motion applies only when manual mode is already on.
    /// </summary>
    public override void runFall() {
        player.davidAnimation.Play(animationManager.finalFallAnimation);
        vectorDirection = new Vector3(player.davidController.velocity.x, 0, 0);
        isLongFall = true;
        inAir = false;
        isFalling = true;
    }

    private void falling() {
        player.davidAnimation.Play(animationManager.fallAnimation);
        player.davidAnimation.AnimationCompleted = fallingDelegate;
        isFalling = true;
        inAir = false;
    }

    private void fallingDelegate(tk2dSpriteAnimator sprite, tk2dSpriteAnimationClip clipId) {
        player.davidAnimation.Play(animationManager.finalFallAnimation);
    }

    /// <summary>
    /// Marks the contact first so Update does not repeat it. With no lastDirection the player
    /// stops; otherwise it moves right by one frame of run speed and running resumes.
    /// </summary>
    private void fall() {
        collisionDetected = true;
        player.effectAnimation.Play(animationManager.smokeAnimation);
        player.direction = player.controller.opDirection(player.lastDirection);

        if (!isLongFall) {
            if (player.lastDirection == SwipeDirection.None) {
                Movement.Instance.stop();
                return;
            }

            player.davidController.Move(Vector3.right * player.speed * Time.deltaTime);
            Movement.Instance.restoreRun();
        } else {
            simplelongFall();
        }
    }

    /// <summary>
    /// collisionDetected stays true until restartLongFallDelegate runs after the clip, so no second
    /// landing fires in the meantime.
    /// </summary>
    private void simplelongFall() {

        player.davidAnimation.Play(animationManager.finalLongFallAnimation);
        player.davidAnimation.AnimationCompleted = restartLongFallDelegate;
        player.effectAnimation.Play(animationManager.smokeAnimation);
        collisionDetected = true;
    }

    private void restartLongFallDelegate(tk2dSpriteAnimator sprite, tk2dSpriteAnimationClip clipId) {
        collisionDetected = false;
        isLongFall = false;
        Movement.Instance.restoreRun();
    }

    private void longFallDelegate(tk2dSpriteAnimator sprite, tk2dSpriteAnimationClip clipId) {
        player.davidAnimation.Play(animationManager.longFallAnimation);
    }
}

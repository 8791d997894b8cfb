/*
 * Moves the player along ski surfaces. move() shrinks the sprite, stores the sprite and effect
 * local positions, sets a steep starting velocity and turns on moving, and from then on Update
 * adds gravity and moves the controller each frame. Each collider hit re-aims velocity along the
 * surface's z angle and may snap the player's rotation to it. Update watches the player's z
 * rotation to detect a loop; move360, rail, changeDirection and stop toggle layer collisions, and
 * jump() and stop() undo the ski state using the positions stored by move().
 */
using UnityEngine;

public class PlayerSki : IMovementBehavior<PlayerSki>
{

    #region #VARIABLES

    /// <summary>
    /// Velocity in units per second; collider hits overwrite it, while Update only lowers y.
    /// </summary>
    public Vector3 vectorDirection;
    Vector3 tempAnimationPosition;
    Vector3 tempEffectAnimationPosition;
    Rigidbody sphereRB;
    bool in360;
    bool moving;
    bool applyGravity = true;
    #endregion
    #region #UNITY METHODS

    void Update()
    {
        // moving is set by move() and cleared by jump().
        if (moving)
        {
            // Base 2500 per second always applies, doubled to 5000 while applyGravity is set.
            if (applyGravity)
            {
                vectorDirection.y -= 2500 * Time.deltaTime;
            }

            vectorDirection.y -= 2500 * Time.deltaTime;

            player.davidController.Move(vectorDirection * Time.deltaTime);

            // A z rotation strictly between 170 and 240 starts the loop handling once, until
            // changeDirection, stop or move clears in360.
            if (player.transform.eulerAngles.z > 170)
            {
                if (player.transform.eulerAngles.z < 240 && !in360)
                {
                    in360 = true;
                    move360();
                }
            }
            // Outside a loop, a z between 0 and 300 turns the extra gravity off until
            // changeDirection or move turns it back on.
            if (player.transform.eulerAngles.z > 0)
            {
                if (player.transform.eulerAngles.z < 300 && !in360)
                {
                    applyGravity = false;
                }
            }
        }
    }

    #endregion

    #region #INHERIT METHODS

    public override void changeDirection(SwipeDirection direction)
    {
        vectorDirection = playerVectorDirection(direction);
    }

    public override void stop()
    {
        // Restores the collision setup and re-attaches the sprite to the player at the local
        // position saved by move().
        Physics.IgnoreLayerCollision(16, 29, true);
        Physics.IgnoreLayerCollision(2, 29, false);
        in360 = false;
        player.transform.parent = null;

        player.davidController.enabled = true;
        player.davidAnimation.transform.parent = player.transform;

        player.davidAnimation.transform.localPosition = tempAnimationPosition;
        player.davidAnimation.transform.localEulerAngles = Vector3.zero;

        player.davidSprite.scale = player.defaultScaleAnimation;
    }

    public override void jump()
    {
        moving = false;
        CancelInvoke("rail");
        resetDirection();
        Physics.IgnoreLayerCollision(16, 29, false);
        Physics.IgnoreLayerCollision(2, 29, true);
        Physics.IgnoreLayerCollision(2, 2, true);
        this.enabled = false;

        player.effectAnimation.transform.localPosition = tempEffectAnimationPosition;
        player.effectAnimation.Play(animationManager.smokeAnimation);

        player.davidSprite.scale = player.defaultScaleAnimation;

        player.canMove = true;
        Movement.instance.restoreRun();
        Movement.Instance.jump();
    }

    public override void move()
    {
        Physics.IgnoreLayerCollision(16, 29, false);
        Physics.IgnoreLayerCollision(2, 29, true);
        Physics.IgnoreLayerCollision(2, 2, false);
        // Zero SimpleMove passes no motion to the controller before skiing starts.
        player.davidController.SimpleMove(Vector3.zero);

        player.canMove = false;
        player.davidAnimation.Play(animationManager.skiAnimation);

        player.davidSprite.scale = new Vector3(player.defaultScaleAnimation.x - 20, player.defaultScaleAnimation.y - 20, 0);
        setEffectPosition(0f);

        // Saved so stop() and jump() can put the sprite and effect back.
        tempAnimationPosition = player.davidAnimation.transform.localPosition;
        tempEffectAnimationPosition = player.effectAnimation.transform.localPosition;
        // Nearly vertical start: with speed 100 this is (130, -2600, 0).
        vectorDirection = new Vector3(1, -20, 0); ;
        vectorDirection *= player.speed * 1.3f;
        moving = true;
        applyGravity = true;
        in360 = false;
        soundsManager.skiSound();
    }

    void rail()
    {
        Physics.IgnoreLayerCollision(16, 29, true);
    }

    void move360()
    {
        // The loop re-enables these layer collisions and, 0.2 s later, rail turns off collisions
        // between layers 16 and 29.
        Physics.IgnoreLayerCollision(2, 29, false);
        Physics.IgnoreLayerCollision(2, 2, false);
        Invoke("rail", 0.2f);
    }

    public override void changeDirection()
    {
        // Cancels a pending rail and restores the collision setup from move().
        CancelInvoke("rail");
        Physics.IgnoreLayerCollision(2, 29, true);
        Physics.IgnoreLayerCollision(2, 2, true);
        Physics.IgnoreLayerCollision(16, 29, false);
        in360 = false;
        applyGravity = true;
    }

    public override void hit()
    {

    }

    void OnControllerColliderHit(ControllerColliderHit hit)
    {
        if (this.enabled)
        {
            if (hit.collider.transform.eulerAngles.z < 70)
            {
                vectorDirection = new Vector3(player.davidController.velocity.normalized.x, player.davidController.velocity.normalized.y, 0) * player.speed * 2;
            }

            // Aims along the surface, 0.9 degrees up: a flat surface gives about (1, 0.016, 0)
            // times speed * 3.8.
            float angle = hit.collider.transform.eulerAngles.z + 0.9f;
            vectorDirection = new Vector3(Mathf.Cos(angle * Mathf.Deg2Rad), Mathf.Sin(angle * Mathf.Deg2Rad), 0);
            vectorDirection *= player.speed * 3.8f;

            // Snaps when within 10 degrees, counting across 0/360: z 355 against a surface at 3
            // gives 8, so it snaps.
            if (Mathf.Abs(Mathf.DeltaAngle(player.transform.eulerAngles.z, hit.collider.transform.eulerAngles.z)) < 10)
            {
                player.transform.eulerAngles = new Vector3(0, 0, hit.collider.transform.eulerAngles.z);
            }
        }
    }

    #endregion

}

using UnityEngine;

/// <summary>
/// Flight mode: tilt steers through the accelerometer controller, and any ground, climb or slide
/// surface ends the flight.
/// </summary>
public class PlayerFly : IMovementBehavior<PlayerFly>
{

    //Method to call the fly movement (principal)
    public override void move()
    {
        //Desactivate the effect sprite
        setEffectPosition(0);

        //Block the user move
        player.canMove = false;

        //change the controller with out the possibility of the collider cross any wall, ramp or etc..
        player.changeController(inputController.Accelerometer);

        //normalize the rotation of the karate kid
        player.transform.eulerAngles = new Vector3(player.transform.eulerAngles.x, player.transform.eulerAngles.y, 0);

        //if the animation of the flight isn't playing
        if (!player.davidAnimation.CurrentClip.name.Equals(animationManager.flyAnimation))
        {
            //play the initial flight animation (the first two frames)
            player.davidAnimation.Play(animationManager.initialFlyAnimation);
            
            //set the final animation to the initial because is a loop betwen frames 3,4,5,6 (called final because)
            player.davidAnimation.AnimationCompleted = fly;
        }

        //cotrol of the limit in the slope
        player.davidController.slopeLimit = 0;
    }

    //method to apply gravity1
    override public void applyGravuty(float gravity, float velocity, bool side, float gravityTime)
    {
        //call the accelerometer controller
        AccelerometerController accC = GetComponent<AccelerometerController>();

        //if the change velocity applys
        try
        {
            // Any exception, including a missing AccelerometerController, is logged and does not
            // stop the game.
            accC.changeVelocity(velocity, gravity, side, gravityTime);
        }

        //if the change velocity dont applys (something is wrong)
        catch
        {
            Debug.LogError("Error changing the accelerometer velocity");
        }
    }

    //method for te restoration after the flight moment
    override public void jump()
    {
        //enable the movement
        player.canMove = true;

        //enable the change of the direction
        player.lastDirection = player.controller.opDirection(player.lastDirection);

        //get the swipe movement
        player.changeController(inputController.SwipeController);

        //dont matter, the player cant fall in any slope...modify with care
        player.davidController.slopeLimit = 180;
    }

    /*method to do the last and return the same to the final animation. Is necessary
     *because in this player can be touch or a baloon or grab the string near of it,
     *and the final animation will be change every touch bucause there's a new animation
     *returning to the basic player, so this one return your final specific animation*/
    void fly(tk2dSpriteAnimator sprite, tk2dSpriteAnimationClip clipId)
    {
        // Plays the loop clip after the intro clip ends, whatever flight animation was last
        // started.
        player.davidAnimation.Play(animationManager.flyDelegateAnimation);
    }

    /*In this method all the logic needs to be when the air are hiting a collision,
     *depending the player state, can lancha the animations and set a right vector
     *after the hit*/
    void OnControllerColliderHit(ControllerColliderHit hit)
    {
        if (this.enabled)
        switch (hit.gameObject.layer)
        {
               // Touching layers 16, 17 or 0 ends the flight: restores swipe control, then
               // running.
               case 16:
               case 17:
               case 0:
               jump();
               Movement.Instance.restoreRun();
               break;
        }
    }

    //Use by the contact with the platform, doesnt work anymore, but in case....
    override public void hit()
    {
        soundsManager.hitDamage();
    }

    //detect the balloon string
    void OnTriggerEnter(Collider other)
    {
        // The trigger is ignored unless flight is the active mode.
        if (this.enabled)
        {
            if (other.gameObject.tag.Equals("handLeft"))
            {
                changePlayerDirection(SwipeDirection.Left);
            }
            else if (other.gameObject.tag.Equals("handRight"))
            {
                changePlayerDirection(SwipeDirection.Right);
            }
        }
    }
}

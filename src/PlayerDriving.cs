using UnityEngine;
using System;

/// <summary>
/// Car movement mode: the car model is a child of the player, and this script is enabled only
/// between prepareCar and getOut or stop.
/// </summary>
public class PlayerDriving : IMovementBehavior<PlayerDriving> {

    //Private atributes
    Vector3 vectorDirection;
    /// <summary>
    /// Units per second squared; Update subtracts it every frame, and three times as much while
    /// inAir.
    /// </summary>
    float gravity = 2000;
    float velocity = 1000;
    /// <summary>
    /// Scales the combined forward-and-down vector while sliding, so the slide moves at about 1050
    /// units per second on each axis.
    /// </summary>
    float slideFallVelocity = 1050;
    bool isJumping;
    bool inAir;
    bool isClimbing, isSliding;
    bool isFinish;
    GameObject car;
    SwipeDirection direction;
    CarSounds sounds;
	
    void Start()
    {
        vectorDirection.x = 0;
    }

    void Update()
    {
        //stop if the player is death
        if (player.isDeath)
            return;
        
        /*If the player is in air, then falls faster, but because this movement
         *occurs constantly, is necessary to do other operation in the gravity even
         *if the player is not in air, to compensate and maintain the reality*/
        if (inAir)
            vectorDirection.y -= gravity * 2 * Time.deltaTime;

        //Here the compensation is done
        vectorDirection.y -= gravity * Time.deltaTime;

        //Apply the vector for this frame
        player.davidController.Move(vectorDirection * Time.deltaTime);

        // isJumping is also set by prepareCar and normalFalling2, so the first grounded frame
        // after entering the car or after a fall runs ground().
        if (isJumping && player.davidController.isGrounded)
            ground();

        // isFinish is set only by stop(); the car is removed on the first grounded frame after
        // that.
        if (isFinish && player.davidController.isGrounded)
            getOut();
        
        //falling method
        if (!Physics.Raycast(player.transform.position, -Vector3.up, 70) && !isJumping && !player.davidController.isGrounded)
            normalFalling2();
        
        //The z axel can't move!
        if (player.transform.position.z != 0)
            player.transform.position = new Vector3(player.transform.position.x, player.transform.position.y, 0);
    }

    /*In this method all the logic needs to be when the air are hiting a collision,
     *depending the player state, can laucha the animations and set a right vector
     *after the hit*/
    void OnControllerColliderHit(ControllerColliderHit hit)
    {
        // Unity still delivers collision callbacks to disabled scripts, so other movement modes
        // share these hits without this check.
        if(this.enabled)
        switch (hit.gameObject.layer)
        {
                // Plain ground clears the climb and slide flags; only leaving a slide resets the
                // vector to full forward speed.
                case 0:
                if (isClimbing || isSliding)
                {
                    if (isSliding)
                        vectorDirection = playerVectorDirection(direction) * velocity;
                    isSliding = false;
                    isClimbing = false;
                }
                // The x component is used for both axes, so moving right shifts by (+10, -10) and
                // moving left by (-10, +10).
                if (hit.gameObject.tag.Equals("Aux"))
                    player.transform.position = new Vector3(player.transform.position.x + 10 * playerVectorDirection(direction).x, player.transform.position.y - 10 * playerVectorDirection(direction).x, player.transform.position.z);
                break;

                // Climbing surface: tilts the player to the surface's z angle, mirrored when the
                // player faces left (y not 0).
                case 16:
                if (!isClimbing)
                    isClimbing = true;

                if (player.transform.eulerAngles.y == 0)
                    player.transform.eulerAngles = new Vector3(player.transform.eulerAngles.x, player.transform.eulerAngles.y, hit.gameObject.transform.eulerAngles.z);
                else
                    player.transform.eulerAngles = new Vector3(player.transform.eulerAngles.x, player.transform.eulerAngles.y, -hit.gameObject.transform.eulerAngles.z);

                break;

                // Slide surface: the vector points forward and down, for example (1, -1, 0) * 1050
                // = (1050, -1050, 0) when moving right.
                case 17:
                if (!isSliding)
                    isSliding = true;

                if (player.transform.eulerAngles.y == 0)
                    player.transform.eulerAngles = new Vector3(player.transform.eulerAngles.x, player.transform.eulerAngles.y, hit.gameObject.transform.eulerAngles.z);
                else
                    player.transform.eulerAngles = new Vector3(player.transform.eulerAngles.x, player.transform.eulerAngles.y,- hit.gameObject.transform.eulerAngles.z);
                
                vectorDirection = (playerVectorDirection(direction) + -Vector3.up)*slideFallVelocity;
 
                   break;

                // Moving the enemy to layer 0 lets it cause damage only once; later hits fall into
                // the ground case.
                case 29:// Player - enemy
                hit.gameObject.layer = 0;
           	    PlayerManager.Instance.DamageRecive();
                break;
        }
        
    }
	
    //Prepare the movement
    public override void move()
    {
        // Collisions between layers 28 and 29 stay ignored after this call until some other code
        // turns them back on.
        Physics.IgnoreLayerCollision(28, 29, true);
        //Execute all the movements and setup that needs the car
        prepareCar();

        //Change the player to driving state
		player.isDriving = true;

        //Activates the summoke effect
        player.effectAnimation.Play(animationManager.bigSmokeAnimation);

        //Set the direction to the player
        player.direction = direction;

        //I'ts not a route for leave the car
        isFinish = false;
     
        //Apply the right vector direction and the camera movement
        if (direction == SwipeDirection.Left) 
        {
            // Starts at full speed right away, with no acceleration.
            vectorDirection = Vector3.left * velocity;
            this.SendMessage("FlipCamera", 1, SendMessageOptions.DontRequireReceiver);
        }
        else
        {
            vectorDirection = Vector3.right * velocity;
            this.SendMessage("FlipCamera", 0, SendMessageOptions.DontRequireReceiver);
        }
        // Also turns the smoke effect back on; normalFalling2 and idle turn it off with 0.
        setEffectPosition(1);
    }
    
    //method of jumping in movement
    public override void jump() 
    {
        // Stops a second jump in the air; the flag is cleared only in ground().
        if (isJumping)
            return;

        isJumping = true;
        // The car keeps no momentum of its own; air speed comes from the controller's current x
        // speed times airControl.
        player.direction = direction;

        //set the horizontal vector for the first jump frame
        if (player.davidController.velocity.x != 0)
            vectorDirection.x = playerVectorDirection(direction).x * Mathf.Abs(player.davidController.velocity.x) * player.airControl;
        else
            vectorDirection.x = playerVectorDirection(direction).x * player.airControl;

        //set the fall hint for the jump
        vectorDirection.y = player.jumpSpeed+ 100;

        //A little rotation
        player.transform.eulerAngles = new Vector3(player.transform.eulerAngles.x, player.transform.eulerAngles.y, player.transform.eulerAngles.z + 20);

        //change state 
        inAir = true;

        //change direction state
        if (isClimbing || isSliding)
        {
            isSliding = false;
            isClimbing = false;
        }

        //sound
        if (sounds.jumpCar)
            soundsManager.carSound(sounds.jumpCar, false);
    }

    //change the direction at this script
    public override void changeDirection(SwipeDirection dir)
    {
        direction = dir;
    }

    /*method to prepare the car to initialize the movement. 
     *If not exist, instance 
     *change the position, re-calculate the parent, the direction, etc
     *All this to dont see
     *mucho buggs in the movement*/
    void prepareCar()
    {
        player.direction = direction;
        this.enabled = true;
        player.davidAnimation.Play(animationManager.carAnimation);
        changePlayerDirection(direction);
        if (car == null)
        {
            // The sprite is enlarged by 30 on x and y only when a new car is created; stop and
            // getOut restore defaultScaleAnimation.
            player.davidSprite.scale = new Vector3(player.defaultScaleAnimation.x + 30, player.defaultScaleAnimation.y + 30, 0);
            // The clone is named "CarAnimations(Clone)", which is the name stop and getOut search
            // for.
            car = Instantiate(Resources.Load("CarAnimations")) as GameObject;
            car.transform.parent = player.gameObject.transform;
            if(direction == SwipeDirection.Left)
                car.transform.eulerAngles = new Vector3(0, 180, 0);
            car.transform.position = new Vector3(player.davidAnimation.transform.position.x, player.davidAnimation.transform.position.y, -10);
            sounds = car.GetComponent<CarSounds>();
        }
        // Lets the first grounded frame run ground() and set the forward speed.
        isJumping = true;
    }

    //method that works when the player is grounded
    void ground()
    {
        player.direction = direction;
        vectorDirection.x = playerVectorDirection(direction).x * velocity;
        changePlayerDirection(player.direction);
        isJumping = false;
        inAir = false;

        if (sounds.fallCar)
            soundsManager.carSound(sounds.fallCar, false);
        
        // Plays the second landing sound 1.5 s later; idle cancels it with CancelInvoke.
        Invoke("groundDelegate", 1.5f);
    }

    void groundDelegate()
    {
        if (sounds.fallCar)
            soundsManager.carSound(sounds.fallCar, false);
    }

    //falling method
    void normalFalling2()
    {
        /*This method turn the movement and return to platformer movement without hurt the player
         *Maintaining the velocity, decreasing, etc at the beginning of the fall*/

        //Desactivates the smoke effect 
        setEffectPosition(0);

        //Detach the parent
        transform.parent = null;

        //Raccessult the previous vector
        vectorDirection = player.davidController.velocity;
        // Keeps half of the current horizontal speed, with a small upward push of a quarter of
        // jumpSpeed, so the change to falling looks smooth.
        vectorDirection.x = vectorDirection.x / 2;

        //Change the speed jump for the next little jump (just for smoothly)
        vectorDirection.y = player.jumpSpeed / 4;
        isJumping = true;

        //Unlock the game for the control compenstator do his jump
        player.canMove = true;

        // a little fix I think (dont remember)
        if (player.direction == player.lastDirection)
            player.lastDirection= player.controller.opDirection(player.direction);

    }

    //method to stop the movement and come back to the normal movement
    override public void stop()
    {
        // Looks the car up by name, since the car field may be out of date; without a car this
        // does nothing.
        car = GameObject.Find("CarAnimations(Clone)");
        if (car)
        {
            isFinish = true;
            vectorDirection.y = -2000;
            player.canMove = false;
            // Moves the car out of view first, because DestroyObject removes it only at the end of
            // the frame.
            car.transform.position = new Vector3(0, 0, -150);
            DestroyObject(car);
            player.davidSprite.scale = player.defaultScaleAnimation;
            player.isDriving = false;
            player.canMove = true;
            this.enabled = false;
            // restoreRun comes before jump, so the jump runs in the running mode.
            Movement.instance.restoreRun();
            this.enabled = false;
            Movement.Instance.jump();
        }
    }

    override public void idle()
    {
        CancelInvoke();
        setEffectPosition(0);
        // Sinks the whole object 400 units over 2 s.
        iTween.MoveAdd(this.gameObject, Vector3.down * 400, 2f);
    }

    override public void runFall()
    {
        getOut();
    }

    /// <summary>
    /// Leaves the car without a jump; it also resets the tilt to zero, which stop() does not.
    /// </summary>
    void getOut()
    {
        car = GameObject.Find("CarAnimations(Clone)");
        if (car != null){
            car.transform.position = Vector3.zero;
            isFinish = false;
            car.transform.position = new Vector3(0, 0, -150);
            DestroyObject(car);
            player.davidSprite.scale = player.defaultScaleAnimation;
            player.transform.eulerAngles = new Vector3(0,0,0);
            player.isDriving = false;
            player.canMove = true;
            this.enabled = false;
            
        }

       
    }
}

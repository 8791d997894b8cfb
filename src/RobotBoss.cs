/*
 * Drives a robot boss through a Rigidbody in FixedUpdate, using velocity-change forces plus its
 * own gravity, and moves between phases through tagged triggers and collisions. Flags decide what
 * each physics step does. isOver idles the robot. isWaiting, isWaitingDown, isWaiting2 and
 * isWaiting3, checked in that order, park it until the player reaches a spot. Then
 * startLevelDelegate, restartDown, startLevelDelegate2 or startLevelDelegate3 clears the flags and
 * sets speed and direction. A jump ends in resetVelocity, whose animation callback restartRun
 * clears stop again. Touching layer 0 while begin is set starts the level.
 */
using UnityEngine;

public class RobotBoss: BossController {
	
	private string runAnimation;
	private string jumpAnimation;
	private string initialJumpAnimation;
	private string dieAnimation;
	private string finalJumpAnimation;
	
	public tk2dSprite wheel;
	
	private float gravity = 1000;
	
	/// <summary>
	/// While true, FixedUpdate adds no drive force but still applies gravity; starting true keeps
	/// the robot still until the level begins.
	/// </summary>
	private bool stop = true;
	private bool isJumping;
	/// <summary>
	/// Set by the Fly trigger and cleared by Finish; while set, the drive force is 0.7 of speed and
	/// ignores where the player is.
	/// </summary>
	private bool isFalling;	
	/// <summary>
	/// Stays true until startLevelDelegate, so any layer 0 collision before then calls
	/// initialBossLevel.
	/// </summary>
	private bool begin = true;
	
	/// <summary>
	/// While set, FixedUpdate blinks the sprite between two colors.
	/// </summary>
	private bool hit;
	
	private float alpha;
	public float waitTime = 1.5f;
	
	/// <summary>
	/// Time.time at which the blink next toggles; it is pushed 0.0009 s ahead, so the blink flips
	/// on nearly every physics step.
	/// </summary>
	private float timeTwinkle = 0.0009f;
	
	/// <summary>
	/// The speed captured at Start; hide(false) and waitDelegate restore this value, not the speed
	/// in use just before.
	/// </summary>
	private float tempSpeed2;
	
	/// <summary>
	/// Local drive direction: x is 1 or -1 from the camera yaw, and y is set to -1 by
	/// startLevelDelegate3 and restartPortal.
	/// </summary>
	private Vector3 vectorDirection = Vector3.right;
	
	private PlayerController player;
	private PlayerCarWheel wheels;
	
	public GameObject triggers;	
	public Transform gameCamera;
	
	public ParticleSystem particleRocks;	
	public ParticleSystem particleDeath;
	
	private bool isWaiting;
	private bool isWaiting2;
	private bool isWaiting3;
	
	private bool isWaitingDown;
	
	private bool isOver;
	
	/// <summary>
	/// isWaiting ends when the player is 1800 units to the right; isWaitingDown uses a quarter of
	/// it, 450 units, vertically.
	/// </summary>
	private float distanceWait = 1800;
	
	private Color defaultColor;
	
	public AudioSource bossSound;
	public AudioClip soundFallFirst;
	public AudioClip soundFall;
	public AudioClip soundJump;
	public AudioClip soundRun;
	public AudioClip soundExplosion;
	

	
	// Use this for initialization
	void Start () {
		
		runAnimation = "run";
		dieAnimation = "die";
		jumpAnimation = "jump";	
		initialJumpAnimation = "initialjump";
		finalJumpAnimation = "finaljump";
		
		player = PlayerController.Instance;
		wheels = wheel.GetComponent(typeof(PlayerCarWheel))as PlayerCarWheel;
		
		Physics.IgnoreLayerCollision(29,15, false);
		Physics.IgnoreLayerCollision(0,15,false);
		Physics.IgnoreLayerCollision(2,15,false);
		
		tempSpeed2 = speed;
		
		isWaiting = false;
		isWaiting2 = false;
		isOver = false;
		this.enabled = true;		
		
		defaultColor = bossSprite.color;
		
		// Cleared here so the first FixedUpdate does not call stopAll at once.
		player.isDeath = false;
		
		begin = true;
		
		isJumping = false;
	}
	
	void stopAll()
	{
		// Disabling the component stops FixedUpdate; isOver keeps it idle if the component is
		// enabled again.
		this.enabled = false;
		isOver = true;
		rigibody.isKinematic = true;
		if(bossSound)bossSound.Pause();
	}	
	
	void restartDown()
	{
		rigibody.isKinematic = false;
		resetVelocity();
		speed = 150;
		bossAnimation.Play(runAnimation);
		bossAnimation.transform.localEulerAngles = Vector3.zero;
		
		isWaitingDown = false;
		
		// An exact yaw of 0 means right; any other yaw, such as 180, means left.
		if(gameCamera.transform.eulerAngles.y == 0)
		{
			vectorDirection.x = 1;
		}
		else
		{
			vectorDirection.x = -1;
		}
		
		isOver = false;
		begin = false;
		stop = false;
		isWaiting = false;
		isWaiting2 = false;
		isWaiting3 = false;
		
		isWaitingDown = false;
	}
	
	void FixedUpdate () 
	{	
		
		if(hit)
		{
			// alpha starts at 0, so the first toggle sets 0.8 with plain white and the next sets
			// 0.2 with the default color, alternating from there.
			if(timeTwinkle - Time.time < 0)
			{
				if(alpha == 0.8f)
				{
					alpha = 0.2f;
					
					bossSprite.color = new Color(defaultColor.r, defaultColor.g, defaultColor.b, alpha);
				}
				else
				{
					alpha = 0.8f;
					bossSprite.color = Color.white;
				}
				
				timeTwinkle = 0.0009f + Time.time;	
			}			
		}
		
		
		// The blink above runs before this return, so it keeps going after isOver is set.
		if(isOver)
		{
			return;	
		}
		
		
		if(player.isDeath)
		{
			stopAll();
		}
		
		
		
		// Only the first set wait flag is handled, because each branch returns.
		if(isWaiting)
		{
			if(player.transform.position.x > (transform.position.x+distanceWait))
			{
				startLevelDelegate();	
			}
			return;
		}
		
		if(isWaitingDown)
		{
			if(player.transform.position.y < (transform.position.y+distanceWait/4))
			{
				restartDown();
			}
			
			return;
		}
		
		if(isWaiting2)
		{
			// Released once the player is right of the robot and more than 5 units below it.
			if(player.transform.position.x > (transform.position.x))
			{
				if((transform.position.y - 5) > player.transform.position.y)
				{
					startLevelDelegate2();					
				}
			}
			return;				
		}
		
		if(isWaiting3)
		{
			// Unlike the other waits, this one keeps pulling the robot down while it waits.
			if((transform.position.y - 50) > player.transform.position.y)
			{
					startLevelDelegate3();
			}
			
			// Gravidade
			rigidbody.AddForce(new Vector3(0, -gravity * rigidbody.mass, 0));
			return;
		}
				
	
				
		if(!stop)
		{
			// Caps speed at x velocity 620. eulerAngles.z runs from 0 to 360, so a slight backward
			// tilt reads as about 350 and takes the else branch, which adds the speed/2+1 push.
			if(rigibody.velocity.x <= 620 && transform.eulerAngles.z < 50)
			{
					if(isFalling)	
					{
						// Example: with speed 100, 70 is added to the velocity each step;
						// VelocityChange ignores mass.
						rigidbody.AddRelativeForce(vectorDirection * (speed/2+speed/5), ForceMode.VelocityChange);
					}
					
					// The robot is driven only while it is left of the player in world x;
					// otherwise its wheels stop spinning and no drive force is added.
					if(transform.position.x < player.transform.position.x && !isFalling)
					{
						rigidbody.AddRelativeForce(vectorDirection * speed, ForceMode.VelocityChange);
						
						if(wheels.stop)
						{
							wheels.stop = false;
						}
					}
					else
					{
						wheels.stop = true;
					}					
			}
			else
			{
					if(transform.eulerAngles.z > 50)
					{
						rigidbody.AddRelativeForce(vectorDirection * (speed/2+1), ForceMode.VelocityChange);
					}
			}
		}
		
		// Gravidade
		rigidbody.AddForce(new Vector3(0, -gravity * rigidbody.mass, 0));
		shadow.transform.eulerAngles = new Vector3(0,0,-this.gameObject.transform.rotation.z);		
	}
	
	/// <summary>
	/// Empty override; all motion comes from FixedUpdate.
	/// </summary>
	public override void move()
	{
	}
	
	// Jump
	public override void jump()
	{
		// Sets velocity directly, with world x always positive; for example, speed 100 gives 500
		// forward.
		rigidbody.velocity = new Vector3(speed * 5, jumpSpeed, 0);
		
		// Wheel and shadow go transparent in the air; resetVelocity sets their alpha back to 1 on
		// landing.
		wheel.color = new Color(wheel.color.r,wheel.color.g, wheel.color.b, 0);
		shadow.color = new Color(wheel.color.r,wheel.color.g, wheel.color.b, 0);

		bossAnimation.Play(initialJumpAnimation);
		// When the initialjump clip ends, jumpDelegate switches to the jump clip.
		bossAnimation.AnimationCompleted = jumpDelegate;	
		transform.eulerAngles = new Vector3(0,0,transform.eulerAngles.z);
		
		isJumping = true;
		rigibody.useGravity = true;
		
		transform.eulerAngles = new Vector3(transform.eulerAngles.x,transform.eulerAngles.y,0);

		if(bossSound && soundJump)
		{
			bossSound.loop = false;
			bossSound.clip = soundJump;
			bossSound.Play();
		}
	}
	
	void jumpDelegate(tk2dSpriteAnimator sprite, tk2dSpriteAnimationClip clipI)
	{
		bossAnimation.Play(jumpAnimation);
	}
	
	
	void initialBossLevel()
	{
		wheels.stop = true;
		
		// The level starts after six seconds, or sooner if the player gets 1800 units ahead while
		// FixedUpdate waits on isWaiting.
		Invoke("startLevelDelegate", 6);
		
		particleRocks.Play();
		
		isWaiting = true;
		
		if(bossSound && soundFallFirst)
		{
			bossSound.loop = false;
			bossSound.clip = soundFallFirst;
			bossSound.Play();
		}
	}
	
	void startLevel()
	{		
		Invoke("startLevelDelegate", 3);
	}
	
	public void startLevelDelegate()
	{
		// Cancels the other pending start so startLevelDelegate does not run twice.
		CancelInvoke();
		bossAnimation.Paused = false;
		bossAnimation.Play();
		begin = false;
		
		stop = false;
		
		isWaiting = false;
	}
	
	public void startLevelDelegate2()
	{
		this.enabled = false;
		
		rigibody.constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePositionZ;
		
        rigibody.sleepVelocity = 0;   
        if (!rigibody.isKinematic)
        {
            rigibody.angularVelocity = Vector3.zero;
            rigibody.velocity = Vector3.zero;
        }
		
				
		bossSprite.color = defaultColor;
		
		stop = true;
		rigibody.isKinematic = true;
		
		CancelInvoke();
		// resetVelocity zeroes motion and queues restartRun as the callback of the finaljump clip.
		rigibody.isKinematic = false;
		resetVelocity();
		
		vectorDirection = new Vector3(vectorDirection.x, 0,0);
		bossAnimation.Paused = false;
		isOver = false;
		begin = false;
		stop = false;		
		isJumping = false;
		isWaiting = false;
		isWaiting2 = false;
		hit = false;
		speed = 100;
		bossAnimation.Play(runAnimation);
		bossAnimation.transform.localEulerAngles = Vector3.zero;
		// The camera yaw is set to zero first, so the check below sees 0 and sets x to 1.
		gameCamera.eulerAngles = Vector3.zero;
		if(gameCamera.transform.eulerAngles.y == 0)
		{
			vectorDirection.x = 1;
		}
		else
		{
			vectorDirection.x = -1;
		}
		this.enabled = true;
	}
	
	public void startLevelDelegate3()
	{
		CancelInvoke();
		
		rigibody.isKinematic = false;
		resetVelocity();
		
		// A y of -1 makes the relative drive force push downward as well.
		vectorDirection = new Vector3(vectorDirection.x, -1,0);
		bossAnimation.Paused = false;
		bossAnimation.Play();
		isOver = false;
		begin = false;
		stop = false;		
		isWaiting = false;
		isWaiting2 = false;
		isWaiting3 = false;
		isWaitingDown = false;
		speed = 90;
		bossAnimation.Play(runAnimation);
		bossAnimation.transform.localEulerAngles = Vector3.zero;
		if(gameCamera.transform.eulerAngles.y == 0)
		{
			vectorDirection.x = 1;
		}
		else
		{
			vectorDirection.x = -1;
		}
	}
	
	// Request for the last level
	void finalLevel()
	{
		iTween.RotateAdd(this.gameObject, new Vector3(0,0,80), 3.0f);
		bossAnimation.Play(dieAnimation);
		wheel.color = new Color(wheel.color.r,wheel.color.g,wheel.color.b, 0);
		shadow.color = new Color(wheel.color.r,wheel.color.g,wheel.color.b, 0);	
		
		particleDeath.Play();
		
		stop = true;
		// Freezing position and setting stop hold the robot while it rotates and blinks through
		// the death sequence.
		rigibody.constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePosition;
		wheels.stop = true;
		
		Invoke("finalLevelDelegate", 3);
		
		hit = true;
		
		ScreenFade.Fade(Color.white,0,1,1,2.2f,false);

		if(bossSound && soundExplosion)
		{
			bossSound.loop = false;
			bossSound.clip = soundExplosion;
			bossSound.Play();
		}
	}
	
	// Activa a fase final
	void finalLevelDelegate()
	{
		GameManager.Instance.ChangeCameraSpring(10F);

		ScreenFade.Fade(Color.white,1,0,0.5f,0,true);	
		particleDeath.Stop();
		GameManager.Instance.LevelFinish();
		
		hit = false;
		
		// Ends the blink and leaves the sprite fully transparent.
		bossSprite.color = new Color(defaultColor.r, defaultColor.g, defaultColor.b, 0);
	}
	
	
	// Triggers da fase do robo
	void OnTriggerEnter(Collider other)
	{
		// Jump
		if(other.gameObject.layer == 0)
		{
			// Damage and DamageAir keep their colliders enabled, so they act on every entry; Jump
			// fires only when no jump is in progress.
			switch(other.gameObject.tag)
			{
				case "Jump":
					if(!isJumping)
					{
						other.enabled = false;
						jump();
					}
				break;
				
				// Esconder o robo
				case "Damage":
					hide(true);	
				break;
				
				case "DamageAir":	
					hide(false);	
				break;
			}	
		}
		
		
		// PlayerCollider
		if(other.gameObject.layer == 29)
		{
			// Layer 29 contact damages through PlayerManager and re-enables collisions between the
			// listed layer pairs.
			PlayerManager.Instance.DamageBoss();
			
			Physics
				.IgnoreLayerCollision(27,29, false);
			Physics.IgnoreLayerCollision(23,29,false);			
			Physics.IgnoreLayerCollision(27,19,false);
			Physics.IgnoreLayerCollision(29,20,false);
			Physics.IgnoreLayerCollision(29,15,false);
		}
		
		// Maps Boss
		if(other.gameObject.layer == 2)
		{
			switch(other.gameObject.tag)
			{
			// Desce
			case "handRight":
				other.enabled = false;
				// Sets the yaw before stopDown; restartDown later reads direction from the camera,
				// not from this yaw.
				transform.eulerAngles = new Vector3(transform.eulerAngles.x,0,transform.eulerAngles.z);
				stopDown();	
			break;
			case "handLeft":
				other.enabled = false;
				transform.eulerAngles = new Vector3(transform.eulerAngles.x,180,transform.eulerAngles.z);
				stopDown();		
			break;
			
			// External level Exploision
			case "Explosion":
				other.enabled = false;
				finalLevel();
			break;
			
			// Etapa finalizada				
			case "Finish":
				other.enabled = false;
				isFalling = false;				
				transform.eulerAngles = Vector3.zero;
				shadow.transform.eulerAngles = Vector3.zero;
				BossCollider.transform.eulerAngles = Vector3.zero;
			break;
			
			case "Fly":
				other.enabled = false;
				isFalling = true;
				shadow.transform.eulerAngles = Vector3.zero;
				
				BossCollider.transform.eulerAngles = new Vector3(BossCollider.transform.eulerAngles.x,BossCollider.transform.eulerAngles.y,0);
			break;			
			
			case "Speed":
				other.enabled = false;
				reduceSpeed();
			break;
			
			// The collider stays enabled, so each entry sets speed to 360 again.
			case "SpeedMax":
				isJumping = false;
				speed = 360;
			break;
			
			case "Boss":
				other.enabled = false;
				wait();
			break;	
			
			// Colider para carros que descem
			case "Pause":
				other.enabled = false;
				stopExplosion();
				break;
				
			case "Pendulum":
				other.enabled = false;
				stopExplosion2();
				break;
			}
		}
	}
	
	void stopDown()
	{
		resetVelocity();
		
		// Has to follow resetVelocity, which clears isKinematic. The restartRun callback later
		// clears stop, but FixedUpdate returns at isWaitingDown before reading it.
		rigibody.isKinematic = true;
		stop = true;
		
		isWaitingDown = true;	
	}
	
	void stopExplosion()
	{
		resetVelocity();

		rigibody.isKinematic = true;
		stop = true;
		
		isJumping = false;
		
		// Same pattern as stopDown, but the robot is parked in isWaiting2.
		isWaiting2 = true;
		isWaiting3 = false;
		isWaitingDown = false;
		
		transform.eulerAngles = new Vector3(transform.eulerAngles.x,transform.eulerAngles.y,0);
		bossAnimation.transform.localEulerAngles = Vector3.zero;
		
	}	
	
	void stopExplosion2()
	{
		resetVelocity();

		rigibody.isKinematic = true;
		stop = true;
		
		isJumping = false;
		
		isWaiting2 = false;
		// Parks the robot in isWaiting3, which keeps pulling it down, and hides the shadow.
		isWaiting3 = true;
		isWaitingDown = false;
		
		transform.eulerAngles = new Vector3(transform.eulerAngles.x,transform.eulerAngles.y,0);
		bossAnimation.transform.localEulerAngles = Vector3.zero;
		
		shadow.color = new Color(shadow.color.r,shadow.color.g, shadow.color.b, 0);
	}	
	
	void reduceSpeed()
	{
		speed = 80;
	}	
	
	void OnCollisionEnter(Collision other)
	{
		if(other.gameObject.layer == 0)
		{
			// Repeats on each ground contact until begin is cleared, scheduling another start
			// timer each time; startLevelDelegate's CancelInvoke drops the extra ones.
			if(begin)
			{
				initialBossLevel();
			}	
			
			if(isJumping)
			{
				resetVelocity();
			}
		}
		
		if(other.gameObject.layer == 2)
		{
			// Matches the robot's tilt to the surface's z angle and turns off built-in gravity,
			// leaving only the manual gravity.
			transform.eulerAngles = new Vector3(transform.eulerAngles.x,transform.eulerAngles.y,other.gameObject.transform.eulerAngles.z);
			rigibody.useGravity = false;
			
			if(isJumping)
			{
				resetVelocity();	
			}
		}
	}
	
	// Esconder o robo
	void hide(bool hideState)
	{
		
		if(hideState)
		{
			// Shrinks the sprite, moves the robot to z 9, and adds 300 to speed; for example, 200
			// becomes 500. hide(false) then restores tempSpeed2, not 200, and each unmatched
			// hide(true) shrinks the sprite again.
			Physics.IgnoreLayerCollision(15,29,true);
			Physics.IgnoreLayerCollision(15,31,true);
			// Hiding shrinks both axes by 0.15 and moves the robot to z 9; unhiding restores both.
			bossSprite.scale = new Vector3(bossSprite.scale.x - 0.15f,bossSprite.scale.y - 0.15f,0);
			transform.position = new Vector3(transform.position.x,transform.position.y,9);
			speed+=300f;
		}
		else
		{
			Physics.IgnoreLayerCollision(15,29,false);
			Physics.IgnoreLayerCollision(15,31,false);
			bossSprite.scale = new Vector3(bossSprite.scale.x + 0.15f,bossSprite.scale.y + 0.15f,0);
			transform.position = new Vector3(transform.position.x,transform.position.y,0);
			speed = tempSpeed2;
		}
	}
	
	// Resetar os pulos
	void resetVelocity()
	{
			isJumping = false;
			// Turns off kinematic mode and clears both velocities; callers that want the robot
			// held set isKinematic again afterward.
			rigibody.isKinematic = false;
			rigibody.velocity = Vector3.zero;
			rigibody.angularVelocity = Vector3.zero;
			bossAnimation.Play(finalJumpAnimation);
			bossAnimation.AnimationCompleted = restartRun;
			wheel.color = new Color(wheel.color.r,wheel.color.g, wheel.color.b, 1);
			shadow.color = new Color(wheel.color.r,wheel.color.g, wheel.color.b, 1);
			
			if(bossSound && soundFall)
			{
				bossSound.loop = false;
				bossSound.clip = soundFall;
				bossSound.Play();
			}
	}
	
	void restartRun(tk2dSpriteAnimator sprite, tk2dSpriteAnimationClip clipI)
	{
		if(bossSound && soundRun)
		{
			bossSound.loop = true;
			bossSound.clip = soundRun;
			bossSound.Play();
		}
		
		bossAnimation.Play(runAnimation);
		// Re-enables the drive once the finaljump clip has finished.
		stop = false;
	}	
	
	// Para determinar o pulo
	private float CalculateJumpVerticalSpeed()
	{
    	// From v = sqrt(2gh): with jumpSpeed 100 and gravity 1000, the result is about 447.
    	return Mathf.Sqrt(2f * jumpSpeed * gravity);
	}
	
	// Delegadfo
	void wait()
	{	
		stop = true;
		bossAnimation.Play(runAnimation);		
		transform.eulerAngles = new Vector3(0, transform.eulerAngles.y, 0);
		
		// After waitTime seconds, waitDelegate lands the robot through resetVelocity and restores
		// the Start speed.
		Invoke("waitDelegate", waitTime);
	}
	
	
	public void restartPortal()
	{
		// Drops pending timers such as waitDelegate before repositioning for the portal restart.
		CancelInvoke();
		stop = true;
		bossAnimation.Play(runAnimation);		
		transform.eulerAngles = new Vector3(0, transform.eulerAngles.y, 0);
		resetVelocity();
		speed = 110;
		isJumping = false;
		
		vectorDirection = new Vector3(vectorDirection.x, -1,0);
	}
	
	void waitDelegate()
	{
		resetVelocity();
		speed = tempSpeed2;
	}
}

/*
 * Keeps one persistent player object that turns directions into Movement calls. The Instance
 * getter finds the object named "Player" or instantiates the "Player" prefab from Resources. Awake
 * binds the swipe and accelerometer singletons, sets layer collisions, and leaves this component
 * and its character controller disabled. changeDirection routes each new direction: while a
 * tutorial is active it goes to compareTutorial, otherwise it updates direction and lastDirection
 * and picks idle, jump, slide, move, attack or air attack. startTutorial and stopTutorial set and
 * clear the tutorial number that compareTutorial waits on.
 */
using UnityEngine;

public class PlayerController : MonoBehaviour
{
	static public PlayerController Instance
	{
		get
		{
			// The `!` test uses Unity's object truth check, so a destroyed instance counts as
			// missing and is looked up again.
			if (!PlayerController.instance)
			{
				GameObject instanceObj = GameObject.Find("Player");
				if (instanceObj != null)
					instance = instanceObj.GetComponent<PlayerController>();
				// Reached when no object named "Player" exists or it has no PlayerController, so a
				// copy of the prefab is made.
				if (!PlayerController.instance) {
					instanceObj = Object.Instantiate(Resources.Load("Player")) as GameObject;
					instance = instanceObj.GetComponent<PlayerController>();
				}
			}
			return PlayerController.instance;
		}
	}

	static public PlayerController instance = null;
	public Vector3 spawnPoint; 
	public CapsuleCollider feetCollider;
	public CharacterController davidController;
	public Rigidbody rigibody;
	public float speed;
	public float airControl;
	public float jumpSpeed;
	public bool isDriving;
	[HideInInspector] public bool isPushing;
	public bool isSliding;
	public bool isDeath;
	public bool isStarted;
	public bool canMove = true;

	public tk2dSprite davidSprite;
	public tk2dSpriteAnimator davidAnimation;
	public tk2dSprite effectSprite;
	public tk2dSpriteAnimator effectAnimation;
	public tk2dSprite shadow;

	[HideInInspector] public IInputController controller;
	public IInputController accelerometer;

	public SwipeDirection direction;
	public SwipeDirection lastDirection;
	public bool dark;
	public Vector3 defaultScaleAnimation;

	Movement movement;
	bool isTutorial;
	int tutorialNumber;

	void OnApplicationQuit()
	{
		instance = null;
	}

	void Awake()
	{
		DontDestroyOnLoad(gameObject);
		controller = SwipeController.Instance;
		accelerometer = AccelerometerController.Instance;
		accelerometer.enabled = false;

		Physics.IgnoreLayerCollision(29,2,true);
		Physics.IgnoreLayerCollision(19,2,true);
		Physics.IgnoreLayerCollision(29,0,false);
		Physics.IgnoreLayerCollision(29,16,false);
		Physics.IgnoreLayerCollision(29,17,false);
		Physics.IgnoreLayerCollision(29,20,false);
		Physics.IgnoreLayerCollision(29,21,false);
		Physics.IgnoreLayerCollision(29,22,false);
		Physics.IgnoreLayerCollision(29,27,false);
		Physics.IgnoreLayerCollision(29,23,false);

		controller=SwipeController.Instance;
		movement = Movement.Instance;

		if(isDriving)
		{
			Debug.Log("Drive");
			movement.drive();
		}
		if(dark)
		{
			davidSprite.color=Color.black;
			effectSprite.color=Color.black;
		}
		davidController.enabled=false;
		enabled=false;

		// Stores the sprite's starting scale, skipped when no sprite is assigned.
		if (davidSprite)
			defaultScaleAnimation=davidSprite.scale;
	}

	public void startTutorial(int opt)
	{
		direction=SwipeDirection.None;
		lastDirection=SwipeDirection.None;
		tutorialNumber=opt;
		isTutorial=true;

		// Tutorial 8 is handled at once, so the accelerometer tutorial starts without waiting for
		// input.
		if(opt==8) compareTutorial(SwipeDirection.Accelerometer);
	}

	public void stopTutorial()
	{
		tutorialNumber=0;
		isTutorial=false;
		HintsManager hintsManager= HintsManager.Instance;
		if (hintsManager!=null)
			hintsManager.Close();
		iTween.Stop(this.gameObject);
	}

	public void changeDirection(SwipeDirection newDirection)
	{
		// Runs before every other check, so the camera spring is set to 10 on the first direction
		// after a start even during a tutorial or when canMove is false.
		if (isStarted) 
		{
			GameManager.Instance.ChangeCameraSpring(10.0f);
			isStarted=false;
		}

		if (isTutorial)
			compareTutorial(newDirection);
		else 
		{
			if(!canMove)
				return;
			// While pushing, Up always passes, but Down or a repeat of the current direction is
			// ignored.
			if (isPushing) 
			{
				if(newDirection==SwipeDirection.Up)
				{
				}
				else
				{
					if(direction==newDirection || newDirection==SwipeDirection.Down) 
						return;
				}
			}
			switch (newDirection) {
			case SwipeDirection.None:
				movement.idle();
				break;
			case SwipeDirection.Up:
				if(direction!=SwipeDirection.Up)
				{
					// Jumping stores the opposite of the current direction as lastDirection; a
					// second Up while already Up does nothing.
					lastDirection=controller.opDirection(direction);
					direction=newDirection;
					movement.jump();
				}
				break;
			case SwipeDirection.Down:
				movement.slide();
				break;
			case SwipeDirection.Left:
			case SwipeDirection.Right:
				// Left or Right while direction is Up triggers an air attack and leaves direction
				// unchanged; otherwise a repeat such as Right then Right moves and also attacks.
				if (direction==SwipeDirection.Up)
				{
					movement.playerAirAttack();
				}
				else 
				{
					lastDirection=direction;
					direction=newDirection;
					movement.move();
					if(lastDirection==newDirection)
						movement.playerAttack();
				}
				break;
			default:
				direction=newDirection;
				break;
			}
		}
	}

	public void compareTutorial(SwipeDirection newDirection)
	{
		// Each tutorial number waits for one direction; a match sets direction, runs the movement
		// and ends the tutorial, while other input is ignored. Case 8 forwards every call to the
		// accelerometer and case 10 ends on any input.
		switch (tutorialNumber) 
		{
		case 1:
			if (newDirection==SwipeDirection.Right) 
			{
				direction=newDirection;
				movement.move();
				stopTutorial();
			}
			break;
		case 2:
			if (newDirection==SwipeDirection.None) 
			{
				direction=newDirection;
				movement.idle();
				stopTutorial();
			}
			break;
		case 3:
			if (newDirection==SwipeDirection.Left) 
			{
				lastDirection=SwipeDirection.Right;
				direction=newDirection;
				movement.move();
				stopTutorial();
			}
			break;
		case 4:case 6: case 7: case 9:
			if(newDirection==SwipeDirection.Up)
			{
				// Here stopTutorial, and its iTween.Stop, runs before jumpTutorial rather than
				// after the movement.
				stopTutorial();
				lastDirection=SwipeDirection.Left;
				direction=newDirection;
				movement.jumpTutorial();
			}
			break;
		case 5:
			if(newDirection==SwipeDirection.Down)
			{
				// Sliding in tutorial 5 leaves direction at Right, not Down.
				direction=SwipeDirection.Right;
				movement.slideTutorial();
				stopTutorial();
			}
			break;
		case 8:
			accelerometer.tutorial();
			break;
		case 10:
			stopTutorial();
			break;
		case 11:
			if(newDirection==SwipeDirection.Left || newDirection==SwipeDirection.Right)
			{
				direction=newDirection;
				movement.playerAttack();
				stopTutorial();
			}
			break;
		}
	}

	public void changeController(inputController newControl)
	{
		// The old controller is disabled first; a value matching no case re-enables that same
		// controller.
		controller.enabled=false;
		switch (newControl) 
		{
		case inputController.Accelerometer:
			controller=AccelerometerController.Instance;
			break;
		case inputController.SwipeController:
			controller=SwipeController.Instance;
			SwipeController.Instance.changeAngle(30.0f);
			break;
		case inputController.Keyboard:
			controller=KeyboardController.Instance;
			break;
		}
		controller.enabled=true;
	}
}

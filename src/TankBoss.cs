/*
 * Drives a boss tank that follows the player sideways with a CharacterController, holding back
 * while the player moves against its heading or stands behind it, and catching up when the player
 * pulls ahead. Trigger volumes on layer 26 steer it: they swap its depth, turn it around, fire
 * shots with settings from TriggerBulletBoss, or start the final explosion that ends the level.
 * Start waits one second before initLevel stops the tank and lets the player move. restartObjects
 * re-arms breakable walls and shot triggers.
 */
using UnityEngine;

public class TankBoss : BossController
{
	string attackAnimation;
	string deathAnimation;

	float gravity = 5.0f;
	bool stop = false;
	bool isFront = true;
	public PlayerCarWheel wheel1;
	public PlayerCarWheel wheel2;
	public CharacterController bossController;
	Vector3 vectorDirection;
	Vector3 tempVector;
	PlayerController player;
	float timeElapsed = 0.5f;
	[HideInInspector]
	BulletManager bulletManager;
	Vector3 startingPosition;
	public Transform gameCamera;
	public ParticleSystem particles;
	public AudioSource bossSound;
	public AudioSource bossEffect;

	void Start()
	{
		// The BulletManager must sit on the same object, because shoot uses it.
		bulletManager = GetComponent<BulletManager> ();

		attackAnimation = "attack";
		deathAnimation = "death";
		player = PlayerController.Instance;
		vectorDirection = Vector3.right;
		
		Physics.IgnoreLayerCollision (15, 0);
		Physics.IgnoreLayerCollision (19, 16);
		Physics.IgnoreLayerCollision (19, 17);
		Physics.IgnoreLayerCollision (19, 19);
		Physics.IgnoreLayerCollision (19, 29);
		Physics.IgnoreLayerCollision (19, 31);

		// The tank starts stopped; initLevel runs one second later.
		Invoke("initLevel",1f);
	}

	void initLevel()
	{
		stopTank ();
		player.canMove = true;
		bossAnimation.Play ();
	}
	 
	void Update ()
	{
		// The horizontal speed copies the player's speed along the heading, and y drops by gravity
		// every frame. With the player at velocity.x 50 and heading right, x is 50.
		tempVector = new Vector3 (vectorDirection.x * Mathf.Abs(player.davidController.velocity.x), tempVector.y - gravity, 0);

		if (vectorDirection == Vector3.right) 
		{
			// Stops when the player is slower than one unit per second along the heading or is
			// behind the tank; run only fires when coming out of a stop.
			if(player.davidController.velocity.x < vectorDirection.x ||player.transform.position.x < transform.position.x)
			{
				stopTank();
			}
			else if (stop)
			{
				run();
			}

			if (transform.position.x + 100 < player.transform.position.x)
			{
				bossController.Move(tempVector * Time.deltaTime);
			}
			
			// When the player is more than 600 units ahead, this runs on top of the move above.
			// With the player at 1000 and the tank at 300, the tank covers 1 + 6 = 7 steps this
			// frame.
			if(player.transform.position.x - 600 > transform.position.x)
			{
				bossController.Move( tempVector * 6f* Time.deltaTime);
			}
		}
		else if (vectorDirection == Vector3.left) 
		{
			if(player.davidController.velocity.x > vectorDirection.x ||player.transform.position.x > transform.position.x)
			{
				stopTank();
			}
			else if (stop)
			{
				run();
			}
			
			if (transform.position.x - 100 > player.transform.position.x)
			{
				bossController.Move(tempVector * Time.deltaTime);
			}
			
			if(player.transform.position.x + 600 < transform.position.x)
			{
				bossController.Move( tempVector * 6f * Time.deltaTime);
			}
		}
	}

	void OnControllerColliderHit (ControllerColliderHit hit)
	{
		if (hit.gameObject.layer == 26)
		{
			// Copies the z rotation of the layer 26 surface so the tank tilts with the slope.
			transform.eulerAngles = new Vector3 (transform.eulerAngles.x, transform.eulerAngles.y, hit.gameObject.transform.eulerAngles.z);
		}
	}

	void OnTriggerEnter (Collider other)
	{
		if (other.gameObject.layer == 26)
		{
			switch (other.gameObject.tag) 
			{
				case "ChangePosition":
				// Flips between depth 150 and -100 on each pass through a ChangePosition trigger.
				if(isFront)
				{
					transform.position = new Vector3 (transform.position.x, transform.position.y, 150);
					isFront = false;
				}
				else
				{
					transform.position = new Vector3 (transform.position.x, transform.position.y, -100);
					isFront = true;
				}
					break;
				case "handLeft":
					// Turning also flips vectorDirection, which Update, setEffectsPosition and the
					// shot offset all read.
					transform.eulerAngles = new Vector3 (0, 180f, 0f);
					vectorDirection = Vector3.left;
					break;
				case "handRight":
					transform.eulerAngles = Vector3.zero;
					vectorDirection = Vector3.right;
					break;
				case "Explosion":
					finalExplosion ();
					timeElapsed += Time.time;
					other.gameObject.SetActive(false);
					break;
				case "Boss":
					// A trigger without TriggerBulletBoss throws on the null component, and the
					// catch only logs it.
					try{
					TriggerBulletBoss trigger = other.gameObject.GetComponent(typeof(TriggerBulletBoss)) as TriggerBulletBoss;
					shoot (other.transform.position, trigger.angleShoot, trigger.potention);
					}catch{
						Debug.LogError("Error Bullet Boss");
					}
					// Disabling the collider makes each shot trigger fire once; restartObjects
					// enables it again.
					other.enabled = false;
					break;
			}

			setEffectsPosition();
		}
	}

	void setEffectsPosition()
	{
		if(vectorDirection.x > 0)
		{
			shadow.transform.localPosition = new Vector3(shadow.transform.localPosition.x, shadow.transform.localPosition.y, 5);
			wheel1.transform.localPosition = new Vector3(wheel1.transform.localPosition.x, wheel1.transform.localPosition.y, -15);
			wheel2.transform.localPosition = new Vector3(wheel2.transform.localPosition.x, wheel2.transform.localPosition.y, -15);
			bossEffects.transform.localPosition = new Vector3(bossEffects.transform.localPosition.x, bossEffects.transform.localPosition.y, -2);
		}
		else
		{
			shadow.transform.localPosition = new Vector3(shadow.transform.localPosition.x, shadow.transform.localPosition.y, 0);
			wheel1.transform.localPosition = new Vector3(wheel1.transform.localPosition.x, wheel1.transform.localPosition.y, 150);
			wheel2.transform.localPosition = new Vector3(wheel2.transform.localPosition.x, wheel2.transform.localPosition.y, 150);
			bossEffects.transform.localPosition = new Vector3(bossEffects.transform.localPosition.x, bossEffects.transform.localPosition.y, 150);
		}
	}

	void shoot(Vector3 newPosition, float angle, float potention)
	{
		Physics.IgnoreLayerCollision (19, 0, true);
		bossEffect.Play ();
		// The bullet heads left unless the tank is turned on y.
		Vector3 direction = Vector3.left;
		
		if (transform.eulerAngles.y != 0) 
		{
			direction = Vector3.right;
		}
		
		// The spawn point sits 200 units ahead along the heading. With angle 1.2 and potention 1,
		// the local vector is (13800, 16560, 0), turned into world space by the tank's rotation.
		bulletManager.StartShoot (new Vector3(newPosition.x + (200 * vectorDirection.x), newPosition.y, -10), direction, transform.TransformDirection(new Vector3(1,angle,0) * (13800 * potention)));
		
		// For 0.3 seconds, objects on layers 19 and 0 ignore each other.
		Invoke ("resetShoot", 0.3f);
		bossEffects.Play ();
		bossAnimation.Play (attackAnimation);
	}

	void resetShoot()
	{
		Physics.IgnoreLayerCollision (19, 0, false);
	}

	void finalExplosion()
	{
		particles.Play ();
		vectorDirection = Vector3.zero;
		wheel1.stop = true;
		wheel2.stop = true;
		bossAnimation.Play (deathAnimation);
		shadow.color = new Color (shadow.color.r, shadow.color.g, shadow.color.b, 0);
		// The level finishes three seconds after the white fade starts.
		Invoke ("finalLevelDelegate", 3);
		ScreenFade.Fade(Color.white,0f,1f,1f,2.2f,false);
		bossSound.Play ();
	}

	void finalLevelDelegate()
	{
		GameManager.Instance.ChangeCameraSpring (10f);
		ScreenFade.Fade (Color.white, 1f, 0f, .5f, 0f, true);
		particles.Stop ();
		GameManager.Instance.LevelFinish ();
		bossSprite.color = new Color (bossSprite.color.r, bossSprite.color.g, bossSprite.color.b, 0);
	}

	void run()
	{
		stop = false;
		wheel1.stop = false;
		wheel2.stop = false;
	}

	void stopTank()
	{
		// Keeps the gravity part of tempVector and drops the horizontal part.
		tempVector = new Vector3 (0, tempVector.y - gravity, 0);
		wheel1.stop = true;
		wheel2.stop = true;
		stop = true;
	}

	public void restartObjects()
	{
		// Re-enables and restores every PlayerBrokenWall, then turns on each shot trigger's
		// collider, object and parent.
		PlayerBrokenWall [] objects = FindObjectsOfType (typeof(PlayerBrokenWall)) as PlayerBrokenWall[];
		
		Debug.Log ("restaring total: " + objects.Length);
		
		foreach (PlayerBrokenWall wall in objects) 
		{
			wall.enabled = true;
			wall.restoreAll ();
		}

		TriggerBulletBoss[] bossOBjects = FindObjectsOfType (typeof(TriggerBulletBoss)) as TriggerBulletBoss[];
		
		Debug.Log ("restaring total: " + bossOBjects.Length);

		foreach (TriggerBulletBoss bullet in bossOBjects) 
		{
			BoxCollider bCollider = bullet.gameObject.GetComponent<BoxCollider>();

			if(bCollider)
			{
				bCollider.enabled = true;
			}
			
			bullet.gameObject.SetActive(true);
			bullet.gameObject.SetActive(true);

			bullet.gameObject.transform.parent.gameObject.SetActive(true);
		}
	}
}

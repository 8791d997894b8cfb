using UnityEngine;

/// <summary>
/// Crow enemy class, this inherits from Enemy Class: This is a fly enemy, this
/// enemy moves in continous Mode, it changes the status after a collision and after the
/// time elapsed.
/// </summary>
#region Crow enemy Class
public class CrowEnemy : Enemy 
{
	private string flyAnimation;
	private string deathAnimation;
	private string hitAnimation;
	private bool hit = false;
	private Vector3 defaultPosition;

	void Awake()
	{
		flyAnimation = "fly";
		deathAnimation = "death";
		hitAnimation = "hit";
		enemyState = EnemyState.Normal;
		// Crow keeps elapsedTime relative and re-bases it at each restart and turn.
		enemy = gameObject.GetComponent<EnemyController>();
		tempTime = enemy.elapsedTime;
	}

	/// <summary>
	/// This Method setup the enemy to start, sets up its animation and starts the
	/// move state mode.
	/// </summary>
	public override void restart ()
	{
		enemy.enemyAnimation.Play (flyAnimation);
		enemyState = EnemyState.Normal;
		hit = false;
		gameObject.layer = 20;
		enabled = true;
		enemy.elapsedTime = tempTime + Time.time;
		// Respawns return the crow to the position stored here, the one it had at its last
		// restart.
		defaultPosition = gameObject.transform.position;
	}

	/// <summary>
	/// The update chunk in: This method has the different state of the enemy, Move and Death
	/// the movement of the enemy in Fly mode moves him down, depending of its state.
	/// </summary>
	void Update () 
	{
		if (enemyState == EnemyState.Normal)
		{
			// The crow turns around every tempTime seconds, 20 by default, on top of the turns
			// made by collisions.
			if (enemy.elapsedTime - Time.time < 0)
			{
				changeEnemyDirection ();
				enemy.elapsedTime = tempTime + Time.time;
			}
			gameObject.transform.Translate (Vector3.right * enemy.speed * Time.deltaTime);
		}

		if (enemyState == EnemyState.Dead) 
		{
			// A dead crow drifts forward and down at twice its speed.
			gameObject.transform.Translate ((Vector3.right / 2 + Vector3.down) * (enemy.speed * 2) * Time.deltaTime);
		}
	}
	
	void OnTriggerEnter (Collider other) 
	{
		switch (other.gameObject.layer)
		{
			case 29:
			if(!hit)
			{
				hit = true;
				// Moving to layer 1 for 1.5 s gives the player a grace window against repeated
				// damage.
				gameObject.layer = 1;
				Invoke("restartEnemyLayer",1.5f);
				PlayerManager player = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerManager>();
				player.DamageRecive();
			}
			break;
		}
	}
	
	void OnCollisionEnter(Collision other)
	{
		switch (other.gameObject.layer)
		{
			case 19:
				death ();
				break;
			case 29:

			break;
			default:
				enemy.elapsedTime = tempTime + Time.time;
				changeEnemyDirection ();
				break;
		}
	}

	/// <summary>
	/// This method switches the state of the enemy to death: Changes the animation to hit an restarts the 
	/// normal state on elapsed time.
	/// </summary>
	public override void death()
	{
		enemy.enemyAnimation.Play (hitAnimation);
		enemy.enemyAnimation.AnimationCompleted = deathDelegate;
		enemyState = EnemyState.Dead;
		hit = true;
		enemy.effectAnimationHit.Play (hitAnimation);
		gameObject.layer = 2;
		// z 110 moves the falling crow behind the scene.
		transform.position = new Vector3 (transform.position.x, transform.position.y, 110);
		CancelInvoke ();
		Invoke ("restartEnemy",enemy.deathTime);
	}

	/// <summary>
	/// This method PAsso to Death state by delegate after the hit animation.
	/// </summary>
	/// <param name="sprite">Animation Sprite.</param>
	/// <param name="clipId">Animation Id.</param>
	void deathDelegate(tk2dSpriteAnimator sprite, tk2dSpriteAnimationClip clipId)
	{
		enemy.enemyAnimation.Play (deathAnimation);
		enemyState = EnemyState.Dead;
	}

	/// <summary>
	/// This method restarts the normal state of the enemy and plays move state animation.
	/// </summary>
	void restartEnemy()
	{
		enemy.enemyAnimation.Play(flyAnimation);
		enemyState = EnemyState.Normal;
		hit = false;
		gameObject.layer = 20;
		enemy.elapsedTime = tempTime + Time.time;
		gameObject.transform.position = defaultPosition;
	}

	void restartEnemyLayer()
	{
		hit = false;
		gameObject.layer = 20;
	}
}
#endregion

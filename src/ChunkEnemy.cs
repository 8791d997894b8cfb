using UnityEngine;

/// <summary>
/// Chunk enemy have the Ability to detect the player and attack something, they can also hit the player.
/// It Inherits from Enemy (Base abstract class)
/// </summary>
#region Chunk Enemy Class
public class ChunkEnemy : Enemy
{
	private string walkAnimation;
	private string runAnimation;
	private string readyAnimation;
	private string attackAnimation;
	private string deathAnimation;
	private string smokeAnimation;
	private string hitAnimation;
	public bool detected = false;
	public bool hit = false;
	private bool changeEnable = true;
	private int rayLayer = 1 << 29;
	
	void Awake()
	{
		walkAnimation = "walk";
		runAnimation = "run";
		readyAnimation = "ready";
		attackAnimation = "attack";
		deathAnimation = "death";
		smokeAnimation = "bigsmoke";
		hitAnimation = "hitfloor";
		enemy = gameObject.GetComponent<EnemyController>();
		if (enemy.enemySounds && enemy.enemyVoice)
		{
			enemy.enemySounds.volume = .5f;
			enemy.enemyVoice.volume = .5f;
		}
	}

	/// <summary>
	/// Overrides the spot: Restarts the Enemy new Configuration: Quits the Variables that Indicate its STate and strats in Normal.
	/// </summary>
	public override void restart ()
	{
		hit = false;
		detected = false;
		changeEnable = true;
		enemyState = EnemyState.Normal;
		// Layer 20 is the normal living layer. Death switches the enemy to layer 1.
		enemy.enemyAnimation.Play (walkAnimation);
		gameObject.layer = 20;
		enabled = true;
	}
	
	/// <summary>
	/// Ups the da te.
	/// Depending on the Enemy Sate it up in the te.
	/// </summary>
	void Update () 
	{
		if (enemyState != EnemyState.Dead)
		{
			// hit also blocks movement while the ready animation plays, because alert sets it and
			// alertDelegate clears it.
			if (!hit)
			{
				switch (enemyState) 
				{
				case EnemyState.Normal:
					//Checks for a Trigger (usually the player is the trigger) to activate the Enemy state.
					if (Physics.Raycast (enemy.feetCollider.transform.position, direction, enemy.detectionRank, rayLayer)) {
						alert ();
					}
					gameObject.transform.Translate (Vector3.right * enemy.speed * Time.deltaTime);
					break;
				case EnemyState.Alert:
					//Checks for a Trigger (usually the player is the trigger) to activate the Enemy Attack state.
					if (Physics.Raycast (enemy.feetCollider.transform.position, direction, 100f, rayLayer) && !hit) {
						attack ();
					}
					// Losing sight of the player in the player layer cancels the alert and returns
					// the enemy to walking.
					if (!Physics.Raycast (enemy.feetCollider.transform.position, direction, enemy.detectionRank, rayLayer)) {
						restartAttack (); //Cancels the Alert Check and attack.
					}
					gameObject.transform.Translate (Vector3.right * (enemy.speed * 2f) * Time.deltaTime);
					break;
				case EnemyState.Attack:
					//Walks In Attack State.
					gameObject.transform.Translate (Vector3.right * (enemy.speed / 1.1f) * Time.deltaTime);
					break;
				}
			}
		}
	}

	void OnCollisionEnter(Collision other)
	{
		if (enemyState == EnemyState.Dead) {
			return;
		}
		switch (other.gameObject.layer)
		{
			case 2:
			// changeEnable stops repeated turns during one contact. It is re-armed after 1 s.
			if(changeEnable)
			{
				changeEnemyDirection(); //Change Direction if there is a random collision with anything 
				changeEnable = false;
				Invoke ("restarCollision", 1f);
			}
				break;
			case 19:
				death (); //Deaths If it encounters an enemy wall.
				break;
			case 29:
			if(!hit && enemyState != EnemyState.Dead)
			{
				PlayerManager player = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerManager>();
				player.DamageRecive();
			}
				break;
			default:
					// Layer 0 is excluded so that ordinary ground contact does not turn the enemy
					// around.
					if (changeEnable && other.gameObject.layer != 0) {
							changeEnemyDirection (); //Change Direction if there is a random collision with anything 
							changeEnable = false;
							Invoke ("restarCollision", 1f);
					}
					break;
		}
	}

	/// <summary>
	/// Reset Collision.
	/// </summary>
	void restarCollision () 
	{
		// CancelInvoke also drops any pending restartEnemy, so a call made while dead would keep
		// the enemy dead.
		CancelInvoke ();
		changeEnable = true;
	}
	
	/// <summary>
	/// Switches the enemy state to move, this changes the animation to Walk.
	/// </summary>
	public override void move()
	{

		if (enemyState != EnemyState.Dead) {
			enemyState = EnemyState.Normal;
			enemy.enemyAnimation.Play (walkAnimation);
		}
	}
	
	/// <summary>
	/// Switches the enemy state to alert. And adds the Delegate message to the end of the animation.
	/// This changes the state to alert attack the enemy.
	/// </summary>
	public override void alert()
	{
		enemyState = EnemyState.Alert;
		enemy.enemyAnimation.Play (readyAnimation);
		// AnimationCompleted is replaced, not added to, so only the latest delegate runs when the
		// clip ends.
		enemy.enemyAnimation.AnimationCompleted = alertDelegate;
		detected = true;
		hit = true;
		tempAlertTime = enemy.alertTime;
	}
	
	/// <summary>
	/// Alert Delegator, this restarts the move state so the Enemy Moves and Alerts of the Player.
	/// </summary>
	/// <param name="sprite">Animation Sprite.</param>
	/// <param name="clipId">Animation Id.</param>
	void alertDelegate(tk2dSpriteAnimator sprite, tk2dSpriteAnimationClip clipId)
	{
		if (enemyState != EnemyState.Dead) {
			hit = false;
			enemy.enemyAnimation.Play (runAnimation);
		}
	}
	
	/// <summary>
	/// This method switches the state of the enemy during the attack.
	/// sets the new animation and sets up the delegate method to restart
	/// the move state.
	/// </summary>
	public override void attack()
	{
		if (enemyState != EnemyState.Dead) {
			enemyState = EnemyState.Attack;
			enemy.enemyAnimation.Play (attackAnimation);
			enemy.enemyAnimation.AnimationCompleted = attackDelegate;
		}

		if(enemy.enemySounds && enemy.enemyVoice && enemy.soundVoiceHit)
		{
			enemy.enemyVoice.clip = enemy.soundVoiceHit;
			enemy.enemySounds.Pause();
			enemy.enemyVoice.Play();
		}
		
	}
	
	/// <summary>
	/// Part 1 of the Attack delegate Methods, Change the animation to another by putting another event
	/// on the Animation complete, this method setas de animation to hit ground and sets up the delegade method
	/// to restart the move state.
	/// </summary>
	/// <param name="sprite">Animation Sprite.</param>
	/// <param name="clipId">Animation Id.</param>
	void attackDelegate(tk2dSpriteAnimator sprite, tk2dSpriteAnimationClip clipId)
	{
		if (enemyState != EnemyState.Dead) {
			enemy.effectAnimation.Play (smokeAnimation);
			enemy.effectAnimationHit.Play (hitAnimation);
			// The attack clip plays a second time, chained through a second completion delegate.
			enemy.enemyAnimation.Play (attackAnimation);
			enemy.enemyAnimation.AnimationCompleted = attackDelegate2;
		}
	}
	
	/// <summary>
	/// Part 2 of the Attack delegate Methods, Restart the Collider to not hit the player and resets the enemy state to move mode.
	/// And then restart the Move state.
	/// </summary>
	/// <param name="sprite">Animation Sprite.</param>
	/// <param name="clipId">Animation Id.</param>
	void attackDelegate2(tk2dSpriteAnimator sprite, tk2dSpriteAnimationClip clipId)
	{
		detected = false;
		hit = false;
		// move runs after resetTimer; attackDelegate2 has no dead check of its own and relies on
		// move for it.
		resetTimer ();
		move ();
	}
	
	/// <summary>
	/// This method switches the enemy state on death, this plays death animation and then
	/// restart the Move state animation.
	/// </summary>
	public override void death()
	{
		// Dropping pending invokes stops a queued restarCollision from overlapping the respawn
		// timer.
		CancelInvoke ();
		hit = true;
		gameObject.layer = 1;
		enemyState = EnemyState.Dead;
		enemy.enemyAnimation.Play(deathAnimation);
		enemy.effectAnimationHit.Play (hitAnimation);
		// The enemy comes back after deathTime, 30 s by default, without being re-enabled or
		// moved.
		Invoke ("restartEnemy", enemy.deathTime);
		detected = true;

		if(enemy.enemySounds && enemy.enemyVoice && enemy.soundHit && enemy.soundVoiceDie)
		{
		enemy.enemySounds.clip = enemy.soundHit;
		enemy.enemyVoice.clip = enemy.soundVoiceDie;
		enemy.enemySounds.Play();
		enemy.enemyVoice.Play();
		}
	}

	/// <summary>
	/// Restarts the enemy and returns him to move state.
	/// </summary>
	void restartEnemy()
	{
		CancelInvoke ();
		hit = false;
		detected = false;
		changeEnable = true;
		enemyState = EnemyState.Normal;
		enemy.enemyAnimation.Play (walkAnimation);
		gameObject.layer = 20;
		enabled = true;
	}

	/// <summary>
	/// Restarts the attack state and makes the enemy move.
	/// </summary>
	void restartAttack()
	{
		CancelInvoke ();
		hit = false;
		detected = false;
		changeEnable = true;
		enemyState = EnemyState.Normal;
		enemy.enemyAnimation.Play (walkAnimation);
		gameObject.layer = 20;
		enabled = true;
	}
}
#endregion

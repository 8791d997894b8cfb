using UnityEngine;

/// <summary>
/// Sloth enemy class, this inherits from Enemy Class: This is Ground enemy, this
/// enemy have the Ability to detect the player and attack something, they can also hit the player.
/// It Inherits from Enemy (Base abstract class)
/// </summary>
#region Sloth Class
public class SlothEnemy : Enemy
{
	private string walkAnimation;
	private string attackAnimation;
	private string deathAnimation;
	private string readyAnimation;
	private string smokeAnimation;
	private string hitAnimation;
	public bool detected = false;
	public bool hit = false;
	private bool changeEnable = true;
	private int rayLayer = 1 << 29;

	void Awake()
	{
		walkAnimation = "walk";
		attackAnimation = "attack";
		deathAnimation = "death";
		readyAnimation = "ready";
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
	/// This Method setup the enemy to start, sets up its animation and starts the
	/// move state mode.
	/// </summary>
	public override void restart ()
	{
		// restart turns the enemy around every time it is called, so its facing alternates between
		// resets.
		CancelInvoke ();
		changeEnemyDirection ();
		changeEnable = true;
		enemyState = EnemyState.Normal;
		hit = false;
		detected = false;
		enemy.enemyAnimation.Play (walkAnimation);
		gameObject.layer = 20;
	}
	
	/// <summary>
	/// The update chunk in: This method has the different state of the enemy, Move, Alert, Attack
	/// depending of its state.
	/// </summary>
	void Update () 
	{
		if (enemyState != EnemyState.Dead) 
		{
			if (enemyState == EnemyState.Normal) 
			{
				gameObject.transform.Translate (Vector3.right * enemy.speed * Time.deltaTime);
			}
			else if (enemyState == EnemyState.Alert) 
			{
				//Checks for a Trigger (usually the player is the trigger) to activate the Enemy Attack state.
				if (Physics.Raycast (enemy.feetCollider.transform.position, direction, 255f, rayLayer) && !hit) {
					attack ();
				}
			}
			if (!detected) 
			{
				//Checks for a Trigger (usually the player is the trigger) to activate the Enemy state.
				if (Physics.Raycast (enemy.feetCollider.transform.position, direction, enemy.detectionRank, rayLayer)) {
					alert ();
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
			// Touching the player while both face the same way turns the sloth around.
			if (other.transform.eulerAngles == enemy.transform.eulerAngles) {
				changeEnemyDirection ();
			}
			break;
		default:
			if (changeEnable && other.gameObject.layer != 0) {
				changeEnemyDirection (); //Change Direction if there is a random collision with anything 
				changeEnable = false;
				Invoke ("restarCollision", 1f);
			}
			break;
		}
	}

	void OnTriggerEnter(Collider other) 
	{
		if (other.gameObject.layer == 29 && enemyState != EnemyState.Dead) {
			// Damages on every trigger entry while alive, with no cooldown.
			PlayerManager.Instance.DamageRecive();
		}
	}

	/// <summary>
	/// Reset Collision.
	/// </summary>
	void restarCollision () 
	{
		CancelInvoke ();
		changeEnable = true;
	}
	
	/// <summary>
	/// This method switches the state of the enemy to move, this changes the animation to Walk.
	/// </summary>
	public override void move()
	{
		if (enemyState != EnemyState.Dead) {
			enemyState = EnemyState.Normal;
			enemy.enemyAnimation.Play (walkAnimation);
		}
	}
	
	/// <summary>
	/// This method switches the enemy state to alert. And adds the Delegate message to the end of the animation.
	/// This changes the state to alert attack the enemy.
	/// </summary>
	public override void alert()
	{
		enemyState = EnemyState.Alert;
		enemy.enemyAnimation.Play (readyAnimation);
		detected = true;
		tempAlertTime = enemy.alertTime;
	}
	
	/// <summary>
	/// This method switches the state of the enemy during the attack.
	/// sets the new animation and sets up the delegate method to restart
	/// the move state.
	/// </summary>
	public override void attack()
	{
		// The sound plays even when the enemy is dead. Only the state change is guarded.
		if(enemy.enemySounds && enemy.enemyVoice && enemy.soundHit && enemy.soundVoiceHit)
		{
			enemy.enemySounds.clip = enemy.soundHit;
			enemy.enemyVoice.clip = enemy.soundVoiceHit;
			enemy.enemySounds.Play();
			enemy.enemyVoice.Play();
		}	
		if (enemyState != EnemyState.Dead) {
			hit = true;
			enemyState = EnemyState.Attack;
			enemy.enemyAnimation.Play (attackAnimation);
			enemy.enemyAnimation.AnimationCompleted = attackDelegate;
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
		if (enemyState == EnemyState.Attack) {
			enemy.effectAnimation.Play (smokeAnimation);
			enemy.effectAnimationHit.Play (hitAnimation);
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
		if (enemyState == EnemyState.Attack) {
			hit = false;
			enemyState = EnemyState.Normal;
			detected = false;
			move ();
		}
	}
	
	/// <summary>
	/// This method switches the enemy state on death, this plays death animation and then
	/// restart the Move state animation.
	/// </summary>
	public override void death()
	{
		if(enemy.enemySounds && enemy.enemyVoice && enemy.soundHit && enemy.soundVoiceDie)
		{
		enemy.enemySounds.clip = enemy.soundHit;
		enemy.enemyVoice.clip = enemy.soundVoiceDie;
		enemy.enemySounds.Play();
		enemy.enemyVoice.Play();
		}	
		CancelInvoke ();
		if (enemy.enemySounds) enemy.enemySounds.Play ();
		enemy.enemyAnimation.Play(deathAnimation);
		enemyState = EnemyState.Dead;
		hit = true;
		detected = true;
		enemy.effectAnimationHit.Play (hitAnimation);
		// attackDelegate2 checks for the Attack state, so on a dead sloth it does nothing.
		enemy.effectAnimationHit.AnimationCompleted = attackDelegate2;
		gameObject.layer = 1;
		changeEnemyDirection ();
		// Sloths always respawn after 3 s and ignore deathTime.
		Invoke ("restartEnemy", 3f);
	}
	
	/// <summary>
	/// Restarts the enemy and returns him to move state.
	/// </summary>
	void restartEnemy()
	{
		CancelInvoke ();
		// Turning around again undoes the turn made in death.
		changeEnemyDirection ();
		changeEnable = true;
		enemyState = EnemyState.Normal;
		hit = false;
		detected = false;
		enemy.enemyAnimation.Play (walkAnimation);
		gameObject.layer = 20;
	}
}
#endregion

using UnityEngine;

/// <summary>
/// This Class affects all the Enemies in the Game, it has their sounds, rig, and the parameters of the enemy also the link
/// to the enemy object which is built by the Enemy Factory.
/// </summary>
#region Enemy Controller
public class EnemyController : MonoBehaviour 
{
	//Custom Data
	public CapsuleCollider enemyCollider;
	public SphereCollider feetCollider;
	public Rigidbody rigibody;
	public tk2dSpriteAnimator enemyAnimation;
	public tk2dSprite enemyAnimationSprite;
	public tk2dSpriteAnimator effectAnimation;
	public tk2dSpriteAnimator effectAnimationHit; 
	public tk2dSprite shadow;
	public Enemies enemy;
	public float speed = 100;
	public float elapsedTime = 20f;
	public float deathTime = 30f;
	public float detectionRank = 600f;
	public float alertTime = 2f;
	public Enemy newEnemy;
	public AudioClip soundHit;
	public AudioClip soundFall;
	public AudioClip soundVoiceHit;
	public AudioClip soundVoiceDie;
	public AudioSource enemySounds;
	public AudioSource enemyVoice;
	public bool isDark = false;
	
	/// <summary>
	/// Requires EnemyFactory to build the Enemy component on this same object, which is why this
	/// runs in Awake before any Start.
	/// </summary>
	void Awake()
	{
		if (isDark) 
		{
			enemyAnimationSprite.color = Color.black;
		}
		
		// The factory finds the object by name, so controllers need unique object names.
		newEnemy = EnemyFactory.Instance.createEnemy (enemy, gameObject.name);
	}
	
	void Start () 
	{
		// Each enemy begins deactivated until resetEnemy is called.
		blockEnemy ();
	}
	
	/// <summary>
	/// This Method Resets the enemy when the enemy enters the camera components.
	/// </summary>
	public void resetEnemy()
	{
		newEnemy.gameObject.SetActive (true);
		newEnemy.restart ();
	}
	
	/// <summary>
	/// This Method blocks the enemy when the enemy is not in the focus of the camera.
	/// </summary>
	public void blockEnemy()
	{
		newEnemy.gameObject.SetActive (false);
	}
}
#endregion

/*
 * Drives a lion boss that runs on a CharacterController and stops, jumps, turns or dies when it
 * enters tagged triggers. Start caches the GameManager and PlayerController instances, and one
 * second later StartDelegate sets the lion running right. From then on Update applies gravity and
 * moves it while lionState is lionRun. While waiting is set, Update only checks the player's
 * position so it can resume. lionState steers movement and lionStateAudio steers sound:
 * PlayRunning loops random run clips until another method changes lionStateAudio. restartAll
 * re-enables the one-shot triggers and resumes running.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LionBoss : BossController {
	
	private string runAnimation;
	private string waitAnimation;
	private string jumpAnimation;
	
	public tk2dAnimatedSprite bossEffect2;
	public ParticleSystem particleDeath;
	
	/// <summary>
	/// Horizontal lead the player must gain past the lion to end a wait2 or wait3 pause; wait2 sets
	/// 500 and wait3 sets 1000.
	/// </summary>
	private float distanceWait = 500;
	
	/// <summary>
	/// Velocity per second passed to Move: the sign of x gives facing, and y collects jump speed
	/// and gravity.
	/// </summary>
	private Vector3 vectorDirection;
	private float gravity = 1500;
	
	private bool isJumping;
	/// <summary>
	/// While true, Update skips all movement and only polls the player's position.
	/// </summary>
	private bool waiting;
	
	private PlayerController player;	
	private LionState lionState;
	/// <summary>
	/// Kept apart from lionState so sound can change without changing movement; PlayRunning's loop
	/// runs only while this stays lionRun.
	/// </summary>
	private LionState lionStateAudio;
	
	public CharacterController bossController;
		
	private GameManager gameManager;

	public AudioClip[] lionRunSound;
	public AudioClip lionJumpSound;
	public AudioClip[] lionAttackpSound;
	public AudioClip lionDieSound;
	public AudioSource bossSound;
	public AudioSource bossEffectSound;
	
	public GameObject triggers;	
	
	/// <summary>
	/// Indices of the previous and current clips, used so the same run or attack clip is not picked
	/// twice in a row.
	/// </summary>
	private int lastClip;
	private int currentClip;
	
	private int lastClipAttack;
	private int currentClipAttack;
		
	
	// Use this for initialization
	void Start () 
	{
		runAnimation = "run";
		waitAnimation = "wait";
		jumpAnimation = "jump";	
		
		gameManager = GameManager.Instance;
		player = PlayerController.Instance;		
		
		// Running starts one second after Start, through StartDelegate.
		Invoke("StartDelegate", 1);
		
		Physics.IgnoreLayerCollision(29,15, false);
	}
	
	// Delegadfo
	void StartDelegate()
	{
		
		// Always starts facing right, whatever the rotation; reset and restartAll instead read the
		// current facing.
		vectorDirection = Vector3.right * speed;
				
		bossAnimation.Play(runAnimation);
		StartCoroutine(PlayRunning());	
	}
	
	void Update()
	{
		if(waiting)
		{
			// Example: with the lion at x 1000 and distanceWait 500, the player must pass x 1500
			// and be no more than 300 units below the lion.
			if(player.transform.position.x > (transform.position.x+distanceWait) && player.transform.position.y > (transform.position.y - 300))
			{
				reset();
			}			
			// Returning here means no gravity or movement is applied during the pause.
			return;
		}
		
		switch(lionState)
		{
		// Gravidade
		case LionState.lionRun:			
			
			// jump leaves lionState at lionRun, so the jump arc comes from this same integration;
			// with a 0.02 s frame, y drops by 30 each frame.
			vectorDirection.y -= gravity * Time.deltaTime;
			
			// Calculando o movimento
			bossController.Move(vectorDirection * Time.deltaTime);
						
			break;
		}
	}
	
	// Parar e esperar
	void wait()
	{
		// Timed pause: the lion stops, plays an attack clip, and reset resumes running after 1.1
		// s.
		lionState = LionState.lionWait;
		vectorDirection = Vector3.zero;
		bossAnimation.Play(waitAnimation);
		
		Invoke("reset", 1.1f);
		
		PlayAttack();
	}
	
	void wait2()
	{
		// Not timed: lionState stays lionRun, but waiting blocks Update until the player gets 500
		// units ahead.
		waiting = true;
		distanceWait = 500;
		lionState = LionState.lionRun;
		lionStateAudio = LionState.lionWait;
		PlayAttack();
		
		vectorDirection = Vector3.zero;
		bossAnimation.Play(waitAnimation);
	}
	
	void wait3()
	{
		// Like wait2 with a 1000-unit lead, but it plays no sound itself; the SpawnPoint trigger
		// calls PlayAttack first.
		waiting = true;
		distanceWait = 1000;
		lionState = LionState.lionRun;
		
		vectorDirection = Vector3.zero;
		bossAnimation.Play(waitAnimation);
	}
	

	
	
	// Jump
	public override void jump()
	{
		bossAnimation.Play(jumpAnimation);

		// Example: with x at -200, speed 200 and airControl 0.5, x becomes -100, so facing is kept
		// and horizontal speed is scaled.
		vectorDirection.y = jumpSpeed;
		vectorDirection.x = Mathf.Sign(vectorDirection.x) * speed * airControl;
		shadow.color = new Color(shadow.color.r, shadow.color.g, shadow.color.b, 0);
		
		isJumping = true;
		
		//Rotacinando o lion
		bossAnimation.transform.localEulerAngles = new Vector3(0,0, 5);
		
		Invoke("jumpDelegate", 0.8f);

		// Switching lionStateAudio away from lionRun ends the PlayRunning loop at its next check.
		lionStateAudio = LionState.lionJump;
		bossSound.loop = false;
		bossSound.clip = lionJumpSound;
		bossSound.Play();
	}
	
	void jumpDelegate()
	{		
		bossAnimation.transform.localEulerAngles = new Vector3(0,0, -15);
	}
	
	
	// Continuar correndo
	void reset()
	{
		waiting = false;
		lionState = LionState.lionRun;
		
		// Reading the facing from the rotation means a pause after a turn carries on in the turned
		// direction.
		vectorDirection = speed * vectorLionDirection();		
		
		bossAnimation.Play(runAnimation);
		StartCoroutine(PlayRunning());
	}
	
	
	private Vector3 vectorLionDirection()
	{
		// Exact comparison: any rotation that is not exactly zero, such as the (0,180,0) set by
		// changeDirection, counts as facing left.
		if(this.gameObject.transform.eulerAngles == Vector3.zero)
		{
			return Vector3.right;	
		}
		else
		{
			return Vector3.left;	
		}
	}
	
	// Apos o pulo equilibrar o lion
	void resetJump()
	{
		isJumping = false;
		bossAnimation.transform.localEulerAngles = Vector3.zero;
		bossAnimation.Play(runAnimation);
		// jump set lionStateAudio to lionJump, so a new PlayRunning is needed to start the run
		// sounds again.
		StartCoroutine(PlayRunning());
	}
	
	// Verificar se terminou o pulo
	void OnControllerColliderHit(ControllerColliderHit hit)
	{
		// Any controller contact while isJumping is set counts as landing.
		if(isJumping)
		{
			resetJump();	
		}
	}
	
		
	// Mudando a direcao do lion
	void changeDirection(SwipeDirection newDirection)
	{
		if(newDirection == SwipeDirection.Left) // Eixo Y
		{
			// A 180 degree Y turn mirrors the sprite and makes vectorLionDirection report left.
			this.gameObject.transform.eulerAngles = new Vector3(0, 180, 0);
			vectorDirection = Vector3.left * speed;
		}
		else // Eixo X
		{
			this.gameObject.transform.eulerAngles = new Vector3(0, 0, 0);
			vectorDirection = Vector3.right * speed;
		}
		
		bossAnimation.Play(runAnimation);
		lionState = LionState.lionRun;
		// Clears any tilt left over from a jump.
		bossAnimation.transform.localEulerAngles = Vector3.zero;
	}
	
	
	// Triggers da fase do lion
	void OnTriggerEnter(Collider other)
	{
		// Layer 29 contact ends the game, re-enables collisions between the listed layer pairs,
		// and leaves the lion standing with an attack clip. Setting lionState to lionWait stops
		// Update from moving it.
		if(other.gameObject.layer == 29)
		{
			gameManager.GameOver();
			
			Physics.IgnoreLayerCollision(27,29, false);
			Physics.IgnoreLayerCollision(23,29, false);
			
			Physics.IgnoreLayerCollision(27,19, false);
			Physics.IgnoreLayerCollision(29,20, false);
			Physics.IgnoreLayerCollision(29,15, false);
					
			lionState = LionState.lionWait;
			lionStateAudio = LionState.lionWait;
			PlayAttack();
			bossAnimation.Play(waitAnimation);		
		}
		

		
		// Each case disables the trigger's collider so it fires only once; restartAll turns these
		// colliders back on.
		if((this.enabled == true))
		{
		switch(other.gameObject.tag)
		{
			// External Triggers
			case "Pause":
				other.enabled = false;
				wait();
				break;	
			case "Damage":
				other.enabled = false;
				jump();
				break;
			
			case "handRight":
				other.enabled = false;
				changeDirection(SwipeDirection.Right);
				
				break;
			case "handLeft":
				other.enabled = false;
				changeDirection(SwipeDirection.Left);
				
				break;
			case "Aux":
				other.enabled = false;
				wait2();									
				break;
				
			// Final
			case "Explosion":
				other.enabled = false;
				finish();
				break;
				
			// Retornar ao jogo
			case "SpawnPoint":
				other.enabled = false;
				PlayAttack();
				wait3();
				break;
		}
		}
	}
	
	void finish()
	{
		vectorDirection = Vector3.zero;		
		lionState = LionState.lionDeath;
		lionStateAudio = LionState.lionDeath;
		// Lowers the object named EstatuaBase by 250 units over one second.
		GameObject objectMaria =  GameObject.Find("EstatuaBase");
		iTween.MoveAdd(objectMaria,Vector3.down * 250, 1.0f);
		bossAnimation.Play("death");
		
		particleDeath.Play();
		
		// After three seconds finalLevelDelegate reverses the white fade and tells GameManager the
		// level is finished.
		Invoke("finalLevelDelegate", 3);		
		
		ScreenFade.Fade(Color.white,0,1,1,2.2f,false);
		
		bossSound.loop = false;
		bossSound.clip = lionDieSound;
		bossSound.Play();
	}
	
	// Activa a fase final
	void finalLevelDelegate()
	{
		GameManager.Instance.ChangeCameraSpring(10F);

		ScreenFade.Fade(Color.white,1,0,0.5f,0,true);	
		particleDeath.Stop();
		GameManager.Instance.LevelFinish();
	}
	
	// Play linon Running 
	public IEnumerator PlayRunning()
	{
		bossSound.loop = false;
		
		// With no run clips the coroutine ends at once.
		if(lionRunSound.Length <= 0)
		{
			yield break;
		}
		
		// A loop is already running, so this call ends after one frame and no second loop is
		// started.
		if(lionStateAudio == LionState.lionRun)
		{
			yield return 0;
			yield break;
		}
		
		lionStateAudio = LionState.lionRun;
				
		// The state is checked only every 0.3 s, so a clip can start just after another method has
		// changed lionStateAudio.
		while(lionStateAudio == LionState.lionRun)
		{
					
			do
			{
			// Rerolls until the clip differs from the last one, unless there is just one.
			currentClip = UnityEngine.Random.Range(0, lionRunSound.Length);
					
			}while(currentClip == lastClip && lionRunSound.Length > 1);
			
			bossSound.clip = lionRunSound[currentClip];
			bossSound.Play();
			
			lastClip = currentClip;
			
			yield return new WaitForSeconds(0.3f);	
		}
	}
	
	// Play linon Attack
	private void PlayAttack()
	{
		bossSound.loop = false;
		
		// Set before the empty-array check, so the running loop ends even when there are no attack
		// clips.
		lionStateAudio = LionState.lionWait;
		
		if(lionAttackpSound.Length <= 0)
		{
			return;
		}
		
			// Example: with two clips and lastClipAttack 1, draws repeat until they give 0.
			do
			{
			// Same reroll rule as the run sounds.
			currentClipAttack = UnityEngine.Random.Range(0, lionAttackpSound.Length);
		
			}while(currentClipAttack == lastClipAttack && lionAttackpSound.Length > 1);
		
			bossSound.clip = lionAttackpSound[currentClipAttack];
			bossSound.Play();	
		
			lastClipAttack = currentClipAttack;
	}
	
	public void restartAll()
	{
		// Re-enabling the colliders under triggers lets the one-shot triggers fire again.
		setActiveRecursively(triggers, true);
		
		waiting = false;
		lionState = LionState.lionRun;
		
		vectorDirection = speed * vectorLionDirection();		
		
		bossAnimation.Play(runAnimation);
		StartCoroutine(PlayRunning());		
	}
	
	public void setActiveRecursively(GameObject objects, bool state)
	{
		// Changes only the enabled flag of BoxColliders on active objects under objects, including
		// objects itself; the active state of the GameObjects is left as it is.
		foreach (BoxCollider comp in objects.GetComponentsInChildren<BoxCollider>())
		{				
			comp.enabled = state;			
		}
	}

	
	
}

/*
 * Drives a boss that runs along the level under its own gravity through a CharacterController.
 * Tagged trigger volumes on layer 2 switch it between running, jumping, waiting to attack,
 * falling, flying an iTween path while shooting, and a defeat sequence. OnTriggerEnter and
 * OnControllerColliderHit choose these transitions, and Update moves the boss by the shared
 * vectorDirection according to bearState, or holds it while stop is set. Multi-step moves chain
 * through tk2d AnimationCompleted callbacks and Invoke timers, so later steps check bearState and
 * drop stale callbacks. Sounds are random clips that avoid repeating the last one picked.
 */
using UnityEngine;
using System.Collections;

public class BearBoss : BossController {

	//variables
    //Animations Name
    private string runAnimation;
    private string initialJumpAnimation;
    private string jumpAnimation;
    private string finalJumpAnimation;
    private string restartJumpAnimation;
    private string balloonAnimation;
    private string attackAnimation;
    private string attackAnimation2;
    private string defeatAnimation;
    private string waitAttackAnimation;

    public tk2dSpriteAnimator bossEffect2;

    //States controller
    public bool isShooting;
    /// <summary>
    /// Set by jump and bigJump; a ground hit while it is set runs finalJump, which clears it only
    /// in the run state.
    /// </summary>
    private bool isJumping;
    /// <summary>
    /// While set, a sliding player touching the waiting boss still loses; waitAttack, stay and
    /// restartAll clear it.
    /// </summary>
    private bool isBigJump;
    /// <summary>
    /// Set only by finishLevel; once true, ground hits are ignored.
    /// </summary>
    private bool final;
    /// <summary>
    /// Blocks further layer-2 trigger handling for 0.2 s after one fires, so one volume cannot
    /// start the same action twice.
    /// </summary>
    private bool enterAction;
    /// <summary>
    /// With stop set, Update skips all movement; if waitingPlayer is also set, the boss resumes
    /// once the player is more than waitDistanceValue to its right.
    /// </summary>
    private bool stop;
    private bool waitingPlayer;

    //Movement
    public CharacterController bossController;
    private Vector3 vectorDirection;
    /// <summary>
    /// Direction the boss faced on entering the wait state, set by waitAttack and readyAttack;
    /// Update's wait checks and waitAttackDelegate2's run direction read it.
    /// </summary>
    private Vector3 vectorWaitDirection;
    private Vector3 tempVector;

    //audio
    public BearState bearState;
    public BearState bearStateAudio;

    //particles
    public ParticleSystem particles;

    //reference to global objects
    private PlayerController player;
    private GameManager gameManager;
    [HideInInspector]
    private BulletManager bulletManager;
    private Vector3 startingPosition;

    //path elements
    public Transform gameCamera;
    public iTweenPath path;

    //boss audio
    public AudioClip[] bearAttackBallSound;
    public AudioClip[] bearAttackSound;
    public AudioClip[] bearRunSound;
    public AudioClip bearJumpSound;
    public AudioClip bearBallonSound;
    public AudioClip bearDieSound;
    public AudioClip bearFallSound;

    public AudioSource bossSound;
    public AudioSource bossEffectSound;
    /// <summary>
    /// Shared by the run and attack sound pickers, so the no-repeat rule compares indices across
    /// both clip arrays.
    /// </summary>
    private int lastClip;
    private int currentClip;
    /// <summary>
    /// Index of the last balloon-shot sound, kept apart from the run and attack picks.
    /// </summary>
    private int lastClipAttack;
    private int currentClipAttack;
    /// <summary>
    /// 750 from Start and 1500 after restartAll.
    /// </summary>
    private float waitDistanceValue;
    /// <summary>
    /// Subtracted from vectorDirection.y each second; at 60 fps that is 25 units per frame.
    /// </summary>
    private float gravity = 1500f;

    void Awake()
    {
        // Empties iTween's static path registry and removes any iTween component already on the
        // boss, so no tween is moving it at start.
        iTweenPath.paths.Clear();
        iTween iTw = gameObject.GetComponent<iTween>();
        if (iTw)
        {
            Radical.RemoveComponent(gameObject,typeof(iTween));
        }
    }
    void Start()
    {

        // Re-enables boss (15) collisions with layers 0, 20 and 23, which fly() turns off; ignore
        // flags are global and outlive the scene.
        Physics.IgnoreLayerCollision(15, 0, false);
        Physics.IgnoreLayerCollision(15, 20, false);
        Physics.IgnoreLayerCollision(15, 23, false);
		bulletManager = GetComponent<BulletManager>();

        attackAnimation = "attack";
        attackAnimation2 = "attack2";
		initialJumpAnimation = "initialjump";
		jumpAnimation = "jump";
		finalJumpAnimation = "finaljump";
		restartJumpAnimation = "restartjump";
        runAnimation = "run";
        balloonAnimation = "ballon";
        waitAttackAnimation = "waitattack";
        defeatAnimation = "defeat";
        gameManager = GameManager.Instance;
        player = PlayerController.Instance;
        // Starts the run clip and the run sound loop; PlayRunning plays nothing if bearStateAudio
        // already reads bearRun.
        bossAnimation.Play(runAnimation);
        StartCoroutine(PlayRunning());
        stop = false;
        waitingPlayer = false;
        // The first run always goes right at speed; vertical speed starts at zero and builds from
        // gravity in Update.
        vectorDirection = Vector3.right * speed;
        bearState = BearState.bearRun;
        waitDistanceValue = 750.0f;
    }

    void Update()
    {
        

        // While the player is dead the boss freezes in place, gravity included.
        if (player.isDeath)
        {
            return ;
        }
        if (stop)
        {
            if (waitingPlayer)
            {
                // Example: with the boss at x 1000 and waitDistanceValue 750, it resumes once the
                // player's x passes 1750.
                if (player.transform.position.x > (transform.position.x + waitDistanceValue))
                {
                    finishwait();
                }
            }

            return ;
        }
        switch(bearState){
            case BearState.bearWait:
            // Player more than 500 below: once they are over 1450 along x on the side opposite
            // vectorWaitDirection, waitAttackDelegate2 drops the boss 500 and sends it running
            // along vectorWaitDirection.
            if (player.transform.position.y < (transform.position.y -500))
            {
                if (vectorWaitDirection.x < 0)
                {
                    if (player.transform.position.x > (transform.position.x + 1450))
                    {
                        waitAttackDelegate2();
                    }
                }
                else
                {
                    if (player.transform.position.x < (transform.position.x - 1450))
                    {
                        waitAttackDelegate2();
                    }
                }
            }
            else
            {
                // Otherwise, when the wait direction is not right (x zero or negative), the boss
                // attacks once the player's x passes boss x minus 500, e.g. boss 3000 and player
                // beyond 2500.
                if (!(vectorWaitDirection.x > 0))
                {
                    if (player.transform.position.x > (transform.position.x - 500))
                    {
                        waitAttackDelegate();
                    }
                }
            }
                // The wait state still falls under gravity; bearWait2 does not move, and the fly
                // and death states get no movement here.
                vectorDirection.y -= gravity * Time.deltaTime;
                bossController.Move(vectorDirection * Time.deltaTime);
                break;
            case BearState.bearRun:
                vectorDirection.y -= gravity * Time.deltaTime;
                bossController.Move(vectorDirection * Time.deltaTime);
                break;
            case BearState.bearFall:
        	    vectorDirection.y -= gravity * Time.deltaTime;
                bossController.Move(vectorDirection * Time.deltaTime);
                break;
            // Attacks once the player is more than 300 along x past the boss in
            // vectorWaitDirection.
            case BearState.bearWait2:
                if (vectorWaitDirection.x > 0)
                {
                    if (player.transform.position.x - 300 > transform.position.x)
                    {
                        waitAttackDelegate();
                    }

                }
                else
                {
                    if (player.transform.position.x + 300 < transform.position.x)
                    {
                        waitAttackDelegate();
                    }
                }

                break;

        }
    }
    void OnControllerColliderHit(ControllerColliderHit hit)
    {
        // After finishLevel, ground contacts no longer change state.
        if (final)
        {
            return;
        }
        switch (hit.collider.gameObject.layer)
        {
            // Layers 0 and 2 are handled the same way. stopFly runs first and sets bearRun, so if
            // isJumping is also set, finalJump fires on the same hit.
            case 0:
                if (bearState == BearState.bearFall)
                {
                    stopFly();
                }
                if (isJumping)
                {
                    finalJump();

                }
                break;
                case 2:
                if (bearState == BearState.bearFall)
                {
                    stopFly();
                }
                if (isJumping)
                {
                    finalJump();

                }
                break;
            
        }
    }
    /// <summary>
    /// Ends the hold set by waitDistance or restartAll, so Update moves the boss again.
    /// </summary>
    private void finishwait()
    {
        stop = false;
        waitingPlayer = false;
    }
	void OnTriggerEnter(Collider other)
    {
        if (bearState == BearState.bearDeath)
        {
            return ;
        }
        // A sliding player passes a waiting boss, unless it came from a big jump, by having this
        // layer pair ignored for 0.3 s. Any other contact ends the game and turns collisions back
        // on between layer 29 and layers 27, 23, 20 and 15, and between layers 27 and 19.
        if (other.gameObject.layer == 29)
        {
            if (bearState == BearState.bearWait && player.isSliding && !isBigJump)
            {
                Physics.IgnoreLayerCollision(15, 29, true);
                Invoke("restartBossCollision", 0.3f);
            }
            else
            {
                gameManager.GameOver();
                bossAnimation.Play(attackAnimation2);

				Physics.IgnoreLayerCollision(27, 29, false);
				Physics.IgnoreLayerCollision(23, 29, false);
                Physics.IgnoreLayerCollision(27, 19, false);
                Physics.IgnoreLayerCollision(29, 20, false);
                Physics.IgnoreLayerCollision(29, 15, false);
                PlayAttack();

            }
        }
        // The tag picks the next action; enterAction then blocks any further trigger for 0.2 s
        // through restarActions, even when no tag matched.
        if (other.gameObject.layer == 2 && !enterAction)
        {
            switch (other.gameObject.tag)
            { 
				case "Nube":
					waitDistance();
					break;
                case "Aux": 
                    jump(1.0f);
                    break;
                case "Fly": 
                    // While running, the volume is switched off and the boss drops; in any other
                    // state the boss snaps onto the volume and starts the balloon path.
                    if (bearState == BearState.bearRun)
                    {
                        other.gameObject.SetActive(false);
                        iTween.Stop(gameObject);
                        fall();
                    }
                    else
                    {
                        transform.position = other.transform.position;
                        fly();
                    }
                    break;
                case "Boss":
                    jump(2.0f);
                    break;
                case "Damage":
                    attack2();
                    break;
                case "Respawn":
                    stay();
                    break; 
                case "DamageAir":
                    bigJump();
                    break;
                case "ChangePosition":
                    transform.position = other.collider.transform.position;
                    // Counter-rotates the sprite child against the volume's rotation;
                    // waitAttackDelegate2 zeroes it again.
                    bossAnimation.transform.localEulerAngles = -other.collider.transform.eulerAngles;
                    waitAttack();
                    break;
                    case "handRight":
                    readyAttack(Vector3.right);
                    break;
                case "Finish":
                    finishLevel(other);
                    break; 
            }
            
            enterAction = true;
            Invoke("restarActions", 0.2f);
        }
    }
    /// <summary>
    /// Launches with vertical speed jumpSpeed and horizontal speed speed × impulse × airControl,
    /// keeping the sign of the current x direction. Mathf.Sign gives +1 for 0, so a stopped boss
    /// jumps right. Example: speed 400, impulse 2 and airControl 0.5 give x 400. Zero alpha hides
    /// the shadow until waitAttack, stay or restartAll restores it.
    /// </summary>
    void jump(float impulse)
    {

        bossAnimation.Play(initialJumpAnimation);
        bossAnimation.AnimationCompleted = jumpDelegate;
        vectorDirection.y = jumpSpeed;
        vectorDirection.x = Mathf.Sign(vectorDirection.x) * speed * impulse * airControl;
        shadow.color = new Color(shadow.color.r, shadow.color.g, shadow.color.b,0);
        isJumping = true;
        bossSound.loop = false;
        bossSound.clip = bearJumpSound;
        bossSound.Play();
    }
    /// <summary>
    /// Runs when the take-off clip completes. Only in bearRun does it switch to the airborne pose,
    /// tilted -10 on z, and schedule jumpDelegate2 0.4 s later for the steeper pose.
    /// </summary>
    void jumpDelegate(tk2dSpriteAnimator sprite, tk2dSpriteAnimationClip clipID)
    {
        if (bearState == BearState.bearRun)
        {
            bossAnimation.Play(jumpAnimation);
            transform.eulerAngles = new Vector3(0, transform.eulerAngles.y, -10);
            Invoke("jumpDelegate2", 0.4f);

        }

    }
    /// <summary>
    /// Starts the balloon phase. The boss stops colliding with layers 0, 20 and 23, collides with
    /// 31, and shoots every second after a 3 s delay until stopFly.
    /// </summary>
    void fly()
    {
        CancelInvoke("jumpDelegate2");
        bearState = BearState.bearFly;
        bearStateAudio = BearState.bearFly;
       
        transform.eulerAngles = Vector3.zero;
        Physics.IgnoreLayerCollision(15, 0, true);
		Physics.IgnoreLayerCollision(15, 31, false);
        Physics.IgnoreLayerCollision(15, 20, true);
        Physics.IgnoreLayerCollision(15, 23, true);
        bossAnimation.Play(balloonAnimation);
        bossEffect2.Play();
        InvokeRepeating("shoot", 3, 1.0f);
        isShooting = true;

        // Copies the nodes before the path object is destroyed so the tween keeps its own points;
        // nodes must hold no more than nodeCount entries.
        Vector3[] newNodes = new Vector3[path.nodeCount];
        int index = 0;
        foreach (Vector3 node in path.nodes)
        {
            newNodes[index] = node;
            index++;
        }
        DestroyObject(path.gameObject);
        // The tween is named ballon and runs linearly for 35 s; iTween.Stop in stay, restartAll or
        // a Fly trigger hit while running ends it.
        iTween.MoveFrom(gameObject, iTween.Hash("name", "ballon", "path", newNodes,"time",35,"easetype",iTween.EaseType.linear));
        bossSound.loop = true;
        bossSound.clip = bearBallonSound;
        bossSound.Play();
    }
    /// <summary>
    /// Runs on ground contact while falling. It plays two attacks in a row, through attackDelegate2
    /// and then finalAttack, before running again. It also stops shooting and zeroes velocity, so
    /// the boss stands still while attacking.
    /// </summary>
    void stopFly()
    {
        bossEffect2.Play();
        bossAnimation.Play(attackAnimation);
        PlayAttack();
        bossAnimation.AnimationCompleted = attackDelegate2;

        bossEffects.Play();

        bearState = BearState.bearRun;
        isShooting = false;
        CancelInvoke("shoot");
        vectorDirection = Vector3.zero;
    }
    /// <summary>
    /// Enters the wait state facing the other way: a nonzero y rotation becomes 0 with wait
    /// direction right, otherwise 180 with direction left. CancelInvoke drops every pending timer,
    /// shoot and jumpDelegate2 included. Repeat calls while already waiting do nothing.
    /// </summary>
    void waitAttack()
    {
        if (bearState == BearState.bearWait)
        { return ; }

        gameObject.layer = 15;
        isBigJump = false;
		bearState = BearState.bearWait;
		bossAnimation.Play(waitAttackAnimation);
		CancelInvoke();
        if (transform.eulerAngles.y != 0)
        {
            transform.eulerAngles = new Vector3(transform.eulerAngles.x, 0, 0);
            vectorWaitDirection = Vector3.right;
        }
        else
        {
            transform.eulerAngles = new Vector3(transform.eulerAngles.x, 180, 0);
            vectorWaitDirection = Vector3.left;
        }
        vectorDirection = Vector3.zero;
        // Re-parents the shadow to the boss and makes it visible again after a jump hid it.
        shadow.transform.parent = transform;
        shadow.transform.localEulerAngles = Vector3.zero;
        shadow.color = new Color(shadow.color.r, shadow.color.g, shadow.color.b, 1);
    }
    void attackDelegate2(tk2dSpriteAnimator sprite, tk2dSpriteAnimationClip clipI)
    {

        bossAnimation.Play(attackAnimation);
        PlayAttack();
        bossAnimation.AnimationCompleted = finalAttack;
        bossEffects.Play();

    }
    /// <summary>
    /// The first overload fits AnimationCompleted, and Invoke("finalAttack") reaches the
    /// parameterless one; both resume running along the direction from vectorBossDirection.
    /// </summary>
    void finalAttack(tk2dSpriteAnimator sprite, tk2dSpriteAnimationClip clipI)
    {

        bossAnimation.Play(runAnimation);
        StartCoroutine(PlayRunning());
        vectorDirection.x = vectorBossDirection().x * speed;
    }
    void finalAttack()
    {

        bossAnimation.Play(runAnimation);
        StartCoroutine(PlayRunning());
        vectorDirection.x = vectorBossDirection().x * speed;
    }
    /// <summary>
    /// Any nonzero y rotation, such as 180, counts as facing left; exactly 0 is right.
    /// </summary>
    Vector3 vectorBossDirection()
    {
        if (transform.eulerAngles.y != 0)
        {
            return Vector3.left;
        }

        return Vector3.right;
    }
    /// <summary>
    /// Drops the boss from the balloon. It collides with layer 0 again and ignores layer 31,
    /// starting at a downward speed of jumpSpeed/3 that gravity then adds to (jumpSpeed 900 gives
    /// 300).
    /// </summary>
    void fall()
    {
        bearState = BearState.bearFall;
        Physics.IgnoreLayerCollision(15, 0, false);
		Physics.IgnoreLayerCollision(15, 31, true);
        vectorDirection = Vector3.down * jumpSpeed / 3;
    }
    /// <summary>
    /// Stops the boss for a double attack: the attack clip plays, then attack2Delegate2 replays it
    /// with the effect, and 0.7 s later finalAttack sets the boss running.
    /// </summary>
    void attack2()
    {
        bossAnimation.Play(attackAnimation);
        bossAnimation.AnimationCompleted = attack2Delegate2;
        vectorDirection = Vector3.zero;
    }
    void attack2Delegate2(tk2dSpriteAnimator sprite, tk2dSpriteAnimationClip clipID)
    {
        bossAnimation.Play(attackAnimation);
        bossEffects.Play();
        Invoke("finalAttack", 0.7f);
    }
    /// <summary>
    /// Holds the boss in place with an attack until the player gets waitDistanceValue ahead, as
    /// checked in Update.
    /// </summary>
    public void waitDistance()
    {
        stop = true;
        waitingPlayer = true;
        bossAnimation.Play(attackAnimation);
        PlayAttack();
    }
    void jumpDelegate2()
    {
        if (bearState == BearState.bearRun)
        {
            bossAnimation.Play(finalJumpAnimation);
            transform.eulerAngles = new Vector3(0, transform.eulerAngles.y, -15);
        }
}
    /// <summary>
    /// Landing, only in bearRun: cancels the pending airborne pose and plays the landing clip.
    /// finalJumpDelegate then attacks with x speed zero before finalAttack resumes the run.
    /// </summary>
    void finalJump()
    {
        if (bearState == BearState.bearRun)
        {
            CancelInvoke("jumpDelegate2");
            isJumping = false;
            bossAnimation.Play(restartJumpAnimation);
            bossAnimation.AnimationCompleted = finalJumpDelegate;
        }
        
    }
    void finalJumpDelegate(tk2dSpriteAnimator sprite, tk2dSpriteAnimationClip clipID)
    {
        if (bearState == BearState.bearRun)
        {
            bossAnimation.Play(attackAnimation);
            bossAnimation.AnimationCompleted = finalAttack;
            bossEffects.Play();
            vectorDirection.x = 0;
        }

    }
    /// <summary>
    /// A bigger leap than jump: 1.4 × jumpSpeed up (900 gives 1260) and 2.1 × speed × airControl
    /// across. It moves the boss to layer 0 until waitAttack puts it back on 15, and it sets
    /// isBigJump so a sliding player cannot pass the boss.
    /// </summary>
    void bigJump()
    {
        gameObject.layer = 0;
        bossAnimation.Play(initialJumpAnimation);
        bossAnimation.AnimationCompleted = jumpDelegate;
        vectorDirection.y = jumpSpeed * 1.4f;
        vectorDirection.x = Mathf.Sign(vectorDirection.x) * speed * 2.1f * airControl;
        transform.eulerAngles = new Vector3(transform.eulerAngles.x, transform.eulerAngles.y, 10);
        
        shadow.color = new Color(shadow.color.r, shadow.color.g, shadow.color.b, 0);
        isJumping = true;
        isBigJump = true;
    }

    /// <summary>
    /// Update can call this every frame; the Playing check keeps the attack clip and sound from
    /// restarting until the current clip ends.
    /// </summary>
    void waitAttackDelegate()
    {
        if (!bossAnimation.Playing)
        {
            bossAnimation.Play(attackAnimation);
            PlayAttack();
            bossEffects.Play();
        }
    }
    /// <summary>
    /// Leaves the wait: zeroes the sprite's counter-rotation, drops the boss 500 units with z set
    /// to 0, and runs along vectorWaitDirection.
    /// </summary>
    void waitAttackDelegate2()
    {
        bearState = BearState.bearRun;
        bossAnimation.transform.localEulerAngles = Vector3.zero;
        transform.position = new Vector3(transform.position.x, transform.position.y - 500, 0);
        vectorDirection.x = vectorWaitDirection.x * speed;
        bossAnimation.Play(runAnimation);
        StartCoroutine(PlayRunning());
    }
    /// <summary>
    /// Called every second by the InvokeRepeating in fly. It spawns a shot 200 units below the boss
    /// moving down at speed/4. The do-while rerolls the sound until the index differs from the last
    /// one; with a single clip it stops after one pick.
    /// </summary>
    void shoot()
    {
        bulletManager.StartShoot(new Vector3(transform.position.x, transform.position.y - 200, 0), transform.eulerAngles, Vector3.down * (speed/4));
		bossEffectSound.loop = false;
		do
		{
			currentClipAttack = Random.Range(0, bearAttackBallSound.Length);
		}
		while (currentClipAttack == lastClipAttack && bearAttackBallSound.Length > 1);
		bossEffectSound.clip = bearAttackBallSound[currentClipAttack];
		bossEffectSound.Play();
		lastClipAttack = currentClipAttack;
    }
    void restarActions()
    {
        enterAction = false;
    }
    /// <summary>
    /// Public reset to a standing start facing right. It cancels tweens and timers and restores
    /// collisions, shadow and the idle clip, then holds the boss until the player is 1500 ahead.
    /// With rotation zeroed, vectorBossDirection gives right, so both velocity assignments set
    /// right × speed.
    /// </summary>
    public void restartAll()
    {
        iTween.Stop(gameObject);
        bossController.enabled = false;
        CancelInvoke();
        transform.eulerAngles = Vector3.zero;
        vectorDirection = vectorBossDirection() * speed;
        isBigJump = false;
        isJumping = false;
        bossAnimation.Play(waitAttackAnimation);
        Physics.IgnoreLayerCollision(15, 31, true);
        Physics.IgnoreLayerCollision(15, 0, false);
        bossController.enabled = true; ;
        shadow.transform.parent = transform;
        shadow.transform.localEulerAngles = Vector3.zero;
        shadow.color = new Color(shadow.color.r, shadow.color.g, shadow.color.b, 1);
        shadow.transform.localPosition = new Vector3(-100, -100, 0);
        stop = true;
        waitingPlayer = true;
        waitDistanceValue = 1500.0f;
        vectorDirection = Vector3.right * speed;
        bearState = BearState.bearRun;
    }
    /// <summary>
    /// Only a positive x turns the boss right and sets the wait direction right; any other dir
    /// changes nothing.
    /// </summary>
    void readyAttack(Vector3 dir)
    {
        if (dir.x > 0)
        {
            transform.eulerAngles = new Vector3(0, 0, 0);
            vectorWaitDirection = Vector3.right;
        }

    }
    /// <summary>
    /// Defeat: ignores layer-29 contact and snaps x to the volume. The death state makes
    /// OnTriggerEnter return early, and final makes ground hits be ignored. finalLevelDelegate ends
    /// the level 3 s later.
    /// </summary>
    void finishLevel(Collider other)
    {
        Physics.IgnoreLayerCollision(29, 15, true);
        transform.position = new Vector3(other.collider.transform.position.x, transform.position.y, 0);
        bearState = BearState.bearDeath;
        bearStateAudio = BearState.bearDeath;
        Physics.IgnoreLayerCollision(15, 0, false);
        vectorDirection = Vector3.zero;
        final = true;
        isJumping = false;
        Invoke("finalLevelDelegate", 3);
        bossAnimation.Play(defeatAnimation);
        ScreenFade.Fade(Color.white, 0.0f, 1.0f, 1.0f, 2.2f, false);
        particles.Play();
        bossSound.loop = false;
        bossSound.clip = bearDieSound;
        bossSound.Play();
        bossEffectSound.clip = bearFallSound;
        bossEffectSound.Play();
    }
    /// <summary>
    /// Reverses the white fade, stops the particles and reports the level finished.
    /// </summary>
    void finalLevelDelegate()
    {
        ScreenFade.Fade(Color.white, 1.0f, 0.0f, 0.5f, 0, true);
        particles.Stop();
        GameManager.Instance.LevelFinish();
    }
    /// <summary>
    /// Like restartAll, but it resumes running at once, to the right after the rotation reset,
    /// instead of waiting for the player.
    /// </summary>
    public void stay()
    {
        iTween.Stop(gameObject);
        bossController.enabled = false;
        CancelInvoke();
        transform.eulerAngles = Vector3.zero;
        vectorDirection = vectorBossDirection() * speed;
        isBigJump = false;
        isJumping = false;
        bearState = BearState.bearRun;
        bossAnimation.Play(runAnimation);
        StartCoroutine(PlayRunning());
        Physics.IgnoreLayerCollision(15, 31, true);
        Physics.IgnoreLayerCollision(15, 0, false);
        bossController.enabled = true; ;
        shadow.transform.parent = transform;
        shadow.transform.localEulerAngles = Vector3.zero;
        shadow.color = new Color(shadow.color.r, shadow.color.g, shadow.color.b, 1);
        shadow.transform.localPosition = new Vector3(-100, -100, 0);


    }
    /// <summary>
    /// Ends the 0.3 s pass given to a sliding player.
    /// </summary>
    void restartBossCollision()
    {
        Physics.IgnoreLayerCollision(15, 29, false);
    }


    /// <summary>
    /// Plays random run clips every 0.3 s for as long as bearStateAudio stays bearRun. PlayAttack,
    /// fly and finishLevel change it, which ends the loop at its next check. If the state already
    /// reads bearRun, this call plays nothing and ends after one frame; with no clips it ends at
    /// once.
    /// </summary>
    public IEnumerator PlayRunning()
    {
        bossSound.loop = false;
		if (bearRunSound.Length <= 0)
		{
			yield break;
		}
        if (bearStateAudio == BearState.bearRun)
        {
            yield return 0;
        }
        else
        {
            bearStateAudio = BearState.bearRun;
            while (bearStateAudio == BearState.bearRun)
            {
				do
				{
					currentClip = Random.Range(0, bearRunSound.Length);
				}
				while (currentClip == lastClip && bearRunSound.Length > 1);
                bossSound.clip = bearRunSound[currentClip];
                bossSound.Play();
                lastClip = currentClip;
                yield return new WaitForSeconds(0.3f);
            }
        }
    }
    /// <summary>
    /// Switching bearStateAudio to bearAttack is what stops a running PlayRunning loop.
    /// </summary>
    private void PlayAttack()
    {
        bossSound.loop = false;
        bearStateAudio = BearState.bearAttack;
		do
		{
			currentClip = Random.Range(0, bearAttackSound.Length);
		}
		while (currentClip == lastClip && bearAttackSound.Length > 1);
        bossSound.clip = bearAttackSound[currentClip];
        bossSound.Play();
        lastClip = currentClip;

    }

}

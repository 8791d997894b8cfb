/*
 * Controls a boss that stands until a second after start, then runs right under gravity once the
 * player is more than 100 units past it. Tagged layer-2 triggers start attacks, pauses and the
 * finish. Contact with layer 29 ends the game unless the player slides during an attack.
 * goliathState drives movement in Update, while goliathStateAudio and the runLoop counter keep the
 * run sound to a single loop.
 */
using UnityEngine;
using System.Collections;

public class GoliathBoss : BossController {
	
	//Variables
	private string runAnimation;
	private string attack2Animation;
	private string attackAnimation;
	private GoliathState goliathState = GoliathState.goliathWait;
	private GoliathState goliathStateAudio;
	private bool isAttacking;
	private Vector3 vectorDirection;
	
	//controller
	public CharacterController bossController;
	
	//trigger objects
	public GameObject triggers;
	
	//reference to player
	private PlayerController player;
	
	//collection boss
    public AudioClip[] goliathRunSounds;
    public AudioClip[] goliathAttackSounds;
    public AudioClip explosionSound;

    public AudioSource bossSound;
    private int lastClip;
    private int currentClip;
    private int runLoop;
    /// <summary>
    /// setPlayer arms the start check one second after Start; setPlayer2 arms the resume check
    /// after a Pause trigger.
    /// </summary>
    private bool setPlayer =false;
    private bool setPlayer2 = false;
    /// <summary>
    /// Subtracted from vectorDirection.y each second while running.
    /// </summary>
    private float gravity = 1500f;
    // Use this for initialization
	void Start () {
        Physics.IgnoreLayerCollision(15, 0, false);
        Physics.IgnoreLayerCollision(15, 20, false);
		attackAnimation = "attack";
        attack2Animation = "attack2";
		runAnimation = "run";
		player=PlayerController.Instance;
		goliathStateAudio = GoliathState.goliathWait;
		goliathState = GoliathState.goliathWait;
		Invoke("StartDelegate",1);
	}
	void StartDelegate()
	{
		setPlayer = true;
	}
	void startLevel()
	{
		goliathState = GoliathState.goliathRun;
		bossAnimation.Play(runAnimation);
		StartCoroutine(PlayRunning());
		vectorDirection = Vector3.right * speed;
		setPlayer = false;
	}
	
	// Update is called once per frame
	void Update () {
        switch (goliathState)
        {
            case GoliathState.goliathWait:
                if (setPlayer)
                {
                    // Example: a boss at x 0 starts once the player passes x 100.
                    if ((player.transform.position.x-100) > transform.position.x)
                    {
                        startLevel();
                    }
                }
                if (setPlayer2)
                {
                    // Resumes when the player is more than 500 ahead and below boss height plus
                    // 200.
                    if (player.transform.position.x > ( transform.position.x + 500))
                    {
                        if (player.transform.position.y < (transform.position.y + 200))
                        {
                            finishWait();
                        }
                    }
                }
                break;
            case GoliathState.goliathRun:
                // A dead player makes attack3 switch to the attack state, so this runs once and
                // movement stops.
                if (player.isDeath)
                {
                    attack3();
                }
                else
                {
                    // Moves before applying this frame's gravity, so vertical speed lags a frame;
                    // the wait and attack states neither move nor fall.
                    bossController.Move(vectorDirection * Time.deltaTime);
                    vectorDirection.y -= gravity * Time.deltaTime;
                }
                break;
                
        }
     	
	}
	
	void OnTriggerEnter(Collider other)
	{
		if (other.gameObject.layer==29)
		{
			// Sliding during an attack disables boss/layer-29 collisions; in this class only the
			// game-over branch turns them back on.
			if ((goliathState==GoliathState.goliathAttack) && (player.isSliding))
			{
                Physics.IgnoreLayerCollision(15, 29, true);
			}
			else
			{
				GameManager.Instance.GameOver();
				Physics.IgnoreLayerCollision(27, 29, false);
				Physics.IgnoreLayerCollision(23, 29, false);
				Physics.IgnoreLayerCollision(27, 19, false);
				Physics.IgnoreLayerCollision(29, 20, false);
				Physics.IgnoreLayerCollision(29, 15, false);
			}
		}
			if (other.gameObject.layer==2)
			{
				if (other.gameObject.tag=="Boss")
				{
					attack();
				}
				if (other.gameObject.tag=="Aux")
				{
                    // Disables this trigger so it fires once; restartAll re-enables it if it is a
                    // BoxCollider under triggers.
                    other.enabled = false;
                    if (player.isSliding)
                    {
                        attack2();
                    }
				}
				if (other.gameObject.tag=="Explosion")
				{
					finish();
				}
				if (other.gameObject.tag=="Pause")
				{
					wait();
				}
				
			}
		
	}
	
	/// <summary>
	/// Setting goliathStateAudio to wait ends any run-sound loop.
	/// </summary>
	void wait()
	{
		goliathState = GoliathState.goliathWait;
		goliathStateAudio = GoliathState.goliathWait;
		setPlayer2 = true;
	}
	
	void finishWait()
	{
		goliathState = GoliathState.goliathRun;
		vectorDirection = Vector3.right * speed;
        setPlayer2 = false;
        bossAnimation.Play(runAnimation);
        StartCoroutine(PlayRunning());
    }
	/// <summary>
	/// CancelInvoke drops a pending attackDelegate, and the death state takes the boss out of
	/// Update's movement.
	/// </summary>
	void finish()
	{
        CancelInvoke();
		goliathState = GoliathState.goliathDeath;
		goliathStateAudio = GoliathState.goliathDeath;
		setPlayer2 = false;
		setPlayer = false;
        bossSound.loop = false;
        bossSound.clip = explosionSound;
        bossSound.Play();
		vectorDirection = Vector3.zero;
		bossAnimation.Pause();
		GameManager.Instance.LevelFinish();
	}
    /// <summary>
    /// Timed attack: after 0.8 s, Invoke reaches the parameterless attackDelegate, which goes back
    /// to running without restarting the run sound.
    /// </summary>
    void attack2()
    {
		isAttacking = true;
		goliathState = GoliathState.goliathAttack;
		bossAnimation.Play(attackAnimation);
		Invoke ("attackDelegate",0.8f);
        PlayAttack();
    }
	void attackDelegate()
	{
		goliathState = GoliathState.goliathRun;
        bossAnimation.Play(runAnimation);
        isAttacking = false;
	}
	/// <summary>
	/// Animation-driven attack; the completion callback clears itself so it runs once.
	/// </summary>
	public override void attack()
	{
		goliathState = GoliathState.goliathAttack;
		bossAnimation.Play(attackAnimation);
		bossAnimation.AnimationCompleted = attackDelegate;
        PlayAttack();
	}
    void attack3()
    {
        goliathState = GoliathState.goliathAttack;
        bossAnimation.Play(attack2Animation);
        PlayAttack();
    }
	void attackDelegate(tk2dSpriteAnimator sprite, tk2dSpriteAnimationClip clipI)
	{
		bossAnimation.AnimationCompleted = null;
		goliathState = GoliathState.goliathRun;
        bossAnimation.Play(runAnimation);
        isAttacking = false;
        StartCoroutine(PlayRunning());
	}
    public void restartAll()
    {
        setActiveRecursively(triggers, true);
        wait();
    }
    /// <summary>
    /// Toggles only the BoxCollider components that GetComponentsInChildren finds on the object and
    /// its active children; GameObject active flags are untouched.
    /// </summary>
    public void setActiveRecursively(GameObject objects, bool state)
    {
        foreach (BoxCollider objectCollider in objects.GetComponentsInChildren<BoxCollider>())
        {
            objectCollider.enabled = state;
        }
    }

    /// <summary>
    /// Setting the audio state to attack ends the run loop at its next check; the clip pick avoids
    /// repeating lastClip.
    /// </summary>
    private void PlayAttack()
    {
        bossSound.loop = false;
        goliathStateAudio = GoliathState.goliathAttack;
        do
        {
            currentClip = Random.Range(0, goliathAttackSounds.Length);
        }
        while (currentClip == lastClip && goliathAttackSounds.Length > 1);
        bossSound.clip = goliathAttackSounds[currentClip];
        bossSound.Play();
        lastClip = currentClip;

    }

    public IEnumerator PlayRunning()
    {
        bossSound.loop = false;
        if (goliathRunSounds.Length <= 0)
        {
            yield break;
        }
        // Only one run-sound loop runs at a time; it stops when another state changes
        // goliathStateAudio or a newer loop starts.
        if (goliathStateAudio == GoliathState.goliathRun)
        {
            yield return 0;
        }
        else
        {
            goliathStateAudio = GoliathState.goliathRun;
            // Without this counter, leaving run and coming back within 0.3 s would let the older
            // loop, waking to a run state again, play alongside the new one. Example: a loop
            // holding 3 exits once a later call has raised runLoop to 4.
            int loop = ++runLoop;
            while (goliathStateAudio == GoliathState.goliathRun && loop == runLoop)
            {
                do
                {
                    currentClip = Random.Range(0, goliathRunSounds.Length);
                }
                while (currentClip == lastClip && goliathRunSounds.Length > 1);
                bossSound.clip = goliathRunSounds[currentClip];
                bossSound.Play();
                lastClip = currentClip;
                yield return new WaitForSeconds(0.3f);
            }
        }
    }
}

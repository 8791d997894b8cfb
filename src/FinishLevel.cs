/*
 * Runs the end-of-level sequence when the player enters a tall trigger box. It snaps the player to
 * the box's x, lights the platform, plays the particles and finish animation, and tells Movement,
 * PlayerManager and HUD the level is over. After 2.8 s, startAnimationDelegate restores running
 * and stops camera scrolling. After another 2.5 s, startAnimationDelegate2 hides the player and,
 * only for non-boss levels, calls GameManager.LevelFinish.
 */
using UnityEngine;

public class FinishLevel : MonoBehaviour
{
    public ParticleSystem particles;
    public tk2dSprite plataform;
    public tk2dSpriteAnimator animationFinish;
    public BoxCollider box;

    public bool bossLevel;

    // Use this for initialization
    void Start()
    {
        if (box == null)
        {
            box = gameObject.AddComponent<BoxCollider>();
        }

        // In local units the box is 500 tall with its centre raised 250, so it runs from the
        // object's origin up to 500.
        box.center = new Vector3(0, 250, 0);
        box.size = new Vector3(50, 500, 100);
    }

    public void startAnimation()
    {
        plataform.SetSprite("Level_Finish_on");
        particles.Play();
        Movement.Instance.finish();
        PlayerManager.Instance.canMove();
        animationFinish.Play();
        if (!bossLevel)
        {
            Invoke("startAnimationDelegate", 2.8f);
        }
        else {
          
            Invoke("startAnimationDelegate", 2.8f);
        }
        HUD.instance.finishLevel();
    }

    public void startAnimationDelegate()
    {
        Movement.Instance.restoreRun2();
        HUD.Instance.isScrollingCamera(false);
        Invoke("startAnimationDelegate2", 2.5f);
    }

    public void startAnimationDelegate2()
    {
        PlayerManager.Instance.hidePlayer2();
        // Boss levels reach the level board from their boss.
        if (!bossLevel)
        {
            GameManager.Instance.LevelFinish();
        }
    }

    void OnTriggerEnter(Collider col)
    {
        // particles.isPlaying works as a repeat guard: once startAnimation plays them, further
        // touches are ignored while they play.
        if (col.tag == "Player" && !particles.isPlaying)
        {
            // Only x changes, so the player lines up with the finish point while keeping its
            // height and depth.
            col.transform.position = new Vector3(this.transform.position.x, col.transform.position.y, col.transform.position.z);
            startAnimation();
        }
    }
}

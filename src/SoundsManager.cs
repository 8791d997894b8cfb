using System.Collections;
using UnityEngine;

/// <summary>
/// On the player: plays the player's sounds on one AudioSource, and none while the options have
/// the sound effects off.
/// </summary>
public class SoundsManager : MonoBehaviour
{
    public AudioClip attackClip;
    public AudioClip climbClip;
    public AudioClip hitDamageClip;
    public AudioClip swipeClip;
    public AudioClip jumpClip;
    public AudioClip ropeClip;
    public AudioClip normalFallClip;
    public AudioClip stepClip;
    public AudioClip groundClip;
    public AudioClip slideLongClip;
    public AudioClip slideClip;
    public AudioClip wallJumpClip;
    public AudioClip skiClip;
    // Seconds between two footsteps.
    public float stepTime = 0.3f;
    // Found or added on the player when not set.
    public AudioSource source;

    private bool isRunning;
    private int runningLoop;
    private float nextStep;
    private PlayerController player;
    private PlayerRunning playerRunning;

    public void attack()
    {
        play(attackClip, false);
    }

    public void climb()
    {
        play(climbClip, false);
    }

    /// <summary>
    /// Stops what loops: the footsteps and a looping sound (slope slide, rope, ski, car).
    /// </summary>
    public void idle()
    {
        isRunning = false;
        AudioSource audioSource = getSource();
        if (audioSource.loop)
        {
            audioSource.loop = false;
            audioSource.Stop();
        }
    }

    public void hitDamage()
    {
        play(hitDamageClip, false);
    }

    public void setVolume(float volume)
    {
        getSource().volume = volume;
    }

    public void swipe()
    {
        play(swipeClip, false);
    }

    public void jump()
    {
        play(jumpClip, false);
    }

    public void rope()
    {
        play(ropeClip, true);
    }

    public void normalFall()
    {
        play(normalFallClip, false);
    }

    /// <summary>
    /// Footsteps while the player runs on the ground, until idle. The movement starts this again
    /// on every run, turn and landing: a newer start takes over from the older one, so the steps
    /// never double.
    /// </summary>
    public IEnumerator running()
    {
        int loop = ++runningLoop;
        isRunning = true;
        while (isRunning && loop == runningLoop)
        {
            if (Time.time >= nextStep && isRunningOnGround())
            {
                play(stepClip, false);
                nextStep = Time.time + stepTime;
            }
            yield return null;
        }
    }

    public void ground()
    {
        play(groundClip, false);
    }

    public void slideLong()
    {
        play(slideLongClip, true);
    }

    public void slide()
    {
        play(slideClip, false);
    }

    public void wallJump()
    {
        play(wallJumpClip, false);
    }

    public void skiSound()
    {
        play(skiClip, true);
    }

    /// <summary>
    /// A sound of the car (CarSounds), looping or once.
    /// </summary>
    public void carSound(AudioClip clip, bool loop)
    {
        play(clip, loop);
    }

    void play(AudioClip clip, bool loop)
    {
        if (clip == null || !isFXActive())
        {
            return;
        }
        AudioSource audioSource = getSource();
        audioSource.clip = clip;
        audioSource.loop = loop;
        audioSource.Play();
    }

    bool isFXActive()
    {
        // Without a GameManager (no options loaded) the sounds play.
        return GameManager.instance == null || GameManager.instance.isFXActive();
    }

    bool isRunningOnGround()
    {
        if (player == null)
        {
            player = GetComponent<PlayerController>();
        }
        if (playerRunning == null)
        {
            playerRunning = GetComponent<PlayerRunning>();
        }
        if (player == null || playerRunning == null || player.isDeath)
        {
            return false;
        }
        return playerRunning.enabled
            && (player.direction == SwipeDirection.Right || player.direction == SwipeDirection.Left)
            && player.davidController.isGrounded;
    }

    AudioSource getSource()
    {
        if (source == null)
        {
            source = GetComponent<AudioSource>();
            if (source == null)
            {
                source = gameObject.AddComponent<AudioSource>();
            }
        }
        return source;
    }
}

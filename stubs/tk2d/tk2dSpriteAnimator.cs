// Stands in for 2D Toolkit's tk2dSpriteAnimator (a renderer): clip state driven by the frame loop, nothing is drawn.
using System;
using UnityEngine;

public class tk2dSpriteAnimator : MonoBehaviour
{
    // Called once when a clip that does not loop has played to its end.
    public Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip> AnimationCompleted;

    tk2dSpriteAnimationClip currentClip;
    float clipTime;
    bool playing;
    bool paused;

    public tk2dSpriteAnimationClip CurrentClip
    {
        get { return currentClip; }
    }

    public bool Playing
    {
        get { return playing; }
    }

    public bool Paused
    {
        get { return paused; }
        set { paused = value; }
    }

    // The clip Play() plays when none played yet (tk2d keeps a library and a default clip id instead).
    tk2dSpriteAnimationClip DefaultClip
    {
        get { return tk2dSpriteAnimationClip.ByName("default"); }
    }

    public void Play()
    {
        Play(currentClip ?? DefaultClip);
    }

    public void Play(string name)
    {
        Play(tk2dSpriteAnimationClip.ByName(name));
    }

    // Starts the clip from its beginning (also when it is already playing); a pause stays, as in tk2d.
    public void Play(tk2dSpriteAnimationClip clip)
    {
        if (clip == null)
        {
            return;
        }
        currentClip = clip;
        clipTime = 0f;
        playing = true;
    }

    public void Stop()
    {
        playing = false;
    }

    public void Pause()
    {
        paused = true;
    }

    // Jumps to that frame of the current (or default) clip without changing the play state.
    public void SetFrame(int frame)
    {
        if (currentClip == null)
        {
            currentClip = DefaultClip;
        }
        const float fps = 30f;
        int frames = Math.Max(1, (int)Math.Round(currentClip.Length * fps));
        clipTime = (frame % frames) / fps;
    }

    void Update()
    {
        if (!playing || paused || currentClip == null)
        {
            return;
        }
        clipTime += Time.deltaTime;
        if (currentClip.Looped)
        {
            return;
        }
        // A small allowance, so that frame steps adding up to the length count as the end.
        if (clipTime >= currentClip.Length - 1e-4f)
        {
            clipTime = currentClip.Length;
            playing = false;
            if (AnimationCompleted != null)
            {
                AnimationCompleted(this, currentClip);
            }
        }
    }
}

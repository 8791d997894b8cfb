// Stands in for 2D Toolkit's tk2dSpriteAnimationClip (a renderer): a blank placeholder clip made by name.
using System.Collections.Generic;

public class tk2dSpriteAnimationClip
{
    static readonly Dictionary<string, tk2dSpriteAnimationClip> clipsByName = new Dictionary<string, tk2dSpriteAnimationClip>();

    public string name;

    public tk2dSpriteAnimationClip(string name)
    {
        this.name = name;
    }

    // The one placeholder clip of that name (every animator shares one blank library).
    internal static tk2dSpriteAnimationClip ByName(string name)
    {
        if (name == null)
        {
            return null;
        }
        lock (clipsByName)
        {
            tk2dSpriteAnimationClip clip;
            if (!clipsByName.TryGetValue(name, out clip))
            {
                clip = new tk2dSpriteAnimationClip(name);
                clipsByName[name] = clip;
            }
            return clip;
        }
    }

    // Seconds one play lasts: Host.ClipLengths[name], else 0.5 s.
    internal float Length
    {
        get
        {
            float length;
            if (UnityEngine.Host.ClipLengths != null && UnityEngine.Host.ClipLengths.TryGetValue(name, out length))
            {
                return length;
            }
            return 0.5f;
        }
    }

    // A looped clip never completes (Host.LoopedClips).
    internal bool Looped
    {
        get { return UnityEngine.Host.LoopedClips != null && UnityEngine.Host.LoopedClips.Contains(name); }
    }
}

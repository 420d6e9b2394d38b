// Stand-in for 2D Toolkit's tk2dSpriteAnimation: a library of clips, found by name.
using UnityEngine;

/// <summary>A library of sprite animation clips.</summary>
public class tk2dSpriteAnimation : MonoBehaviour
{
    public tk2dSpriteAnimationClip[] clips = new tk2dSpriteAnimationClip[0];

    /// <summary>The first clip with that name, or null.</summary>
    public tk2dSpriteAnimationClip GetClipByName(string name)
    {
        foreach (var clip in clips)
            if (clip != null && clip.name == name) return clip;
        return null;
    }
}

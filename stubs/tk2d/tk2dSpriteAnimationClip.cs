// Stand-in for 2D Toolkit's tk2dSpriteAnimationClip: frames played at fps with a wrap mode.
using System;

/// <summary>An animation clip: its frames, frame rate and how it wraps.</summary>
[Serializable]
public class tk2dSpriteAnimationClip
{
    /// <summary>Loop repeats; LoopSection plays the frames before loopStart once and loops the rest; Once stops at the end; PingPong goes back and forth; Single shows the first frame.</summary>
    public enum WrapMode { Loop, LoopSection, Once, PingPong, Single }

    public string name;
    public tk2dSpriteAnimationFrame[] frames = new tk2dSpriteAnimationFrame[0];
    public float fps = 30f;
    public int loopStart;
    public WrapMode wrapMode = WrapMode.Loop;

    public tk2dSpriteAnimationFrame GetFrame(int frame) { return frames[frame]; }
}

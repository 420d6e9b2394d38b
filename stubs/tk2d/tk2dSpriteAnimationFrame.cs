// Stand-in for 2D Toolkit's tk2dSpriteAnimationFrame: the sprite a frame shows and the event it triggers.
using System;

/// <summary>One frame of a clip; with triggerEvent set, reaching it fires the animator's AnimationEventTriggered.</summary>
[Serializable]
public class tk2dSpriteAnimationFrame
{
    public tk2dSpriteCollectionData spriteCollection;
    public int spriteId;
    public bool triggerEvent;
    public string eventInfo = "";
    public int eventInt;
    public float eventFloat;
}

/*
 * Idle state that loops a base clip. When intersect animations are listed, it plays a random one
 * of them after a random wait between minTime and maxTime, then returns to the base clip and draws
 * a new wait. Entering turns off AILerp movement and turns the collider back on. Both the clip
 * animator and AILerp must be configured before entry, because they are used without null checks.
 */
using ElreZo.StateMachine;
using UnityEngine;
using Game.Scripts.Components.ClipAnimators;
using Game.Combat.Common;
using Game.Scripts.Components.SpriteAnimations;

public class NpcExploreIdle : State,
    IConfigurable<IClipAnimator>
    , IConfigurable<Pathfinding.AILerp>
    , IConfigurable<UnityEngine.Collider2D>
{
    public string animationName = "Idle1";
    /// <summary>
    /// Clips that may interrupt the idle loop. Null or empty means only the base clip plays.
    /// </summary>
    public string[] animationsToIntersect = null;
    public float minTime = 0;
    public float maxTime = 0;
    
    private IClipAnimator _clipAnimator;
    private IClip _clip;

    Pathfinding.AILerp aiLerp;

    /// <summary>
    /// Seconds to wait before the next intersect clip, drawn from minTime to maxTime.
    /// </summary>
    float timeToIntersect = 0;
    float currentTime = 0;
    float animationTime = 0;
    float intersectionAnimationTime = 0;
    bool playingAnimation = false;
    UnityEngine.Collider2D collider2d;

    public void Configure(IClipAnimator dependency)
    {
        this._clipAnimator = dependency;
        this._clip = this._clipAnimator.GetClipByName(animationName);
    }

    public void Configure(UnityEngine.Collider2D dependency)
    {
        collider2d = dependency;
    }

    public void Configure(Pathfinding.AILerp dependency)
    {
        this.aiLerp = dependency;
    }

    public override void PerformEnter(DataBundle bundle)
    {
        base.PerformEnter(bundle);

        _clipAnimator.PlayAnimation(_clip, 0);
        timeToIntersect = Random.Range(minTime, maxTime);
        playingAnimation = false;
        animationTime = 0;
        currentTime = 0;
        aiLerp.enabled = false;

        if (collider2d)
            collider2d.enabled = true;
    }

    public override void PerformUpdate()
    {
        // With nothing to intersect, the base clip is requested every frame.
        if (animationsToIntersect == null || animationsToIntersect.Length == 0)
        {
            _clipAnimator.PlayAnimation(_clip, 0);
            return;
        }

        currentTime += Time.deltaTime;

        // The wait is over, so pick a random intersect clip. Integer Random.Range excludes its
        // upper bound, so 3 names give index 0, 1 or 2.
        if (!playingAnimation && currentTime > timeToIntersect)
        {
            currentTime = 0;
            animationTime = 0;
            string animationName = animationsToIntersect[Random.Range(0, animationsToIntersect.Length)];
            var newClip = _clipAnimator.GetClipByName(animationName);
            _clipAnimator.PlayAnimation(newClip, 0);
            // Intersect clip length in seconds. For example, 18 frames at 12 fps is 1.5 seconds.
            intersectionAnimationTime = (float)(newClip.Frames) / (float)(newClip.Fps);
            playingAnimation = true;
        }
        
        if (!playingAnimation)
            return;

        // The wait timer stays at zero while an intersect clip plays.
        currentTime = 0;
        animationTime += Time.deltaTime;

        // The intersect clip has finished: resume the base clip and draw the next wait.
        if (animationTime >= intersectionAnimationTime)
        {
            playingAnimation = false;
            animationTime = 0;
            _clipAnimator.PlayAnimation(_clip, 0);
            timeToIntersect = Random.Range(minTime, maxTime);
        }
    }
}

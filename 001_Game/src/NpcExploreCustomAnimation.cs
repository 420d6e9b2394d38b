/*
 * A state that plays one named animation once and then returns the state machine to the state it
 * came from. The clip comes from either a clip animator or a sprite animator, each injected
 * through Configure. Its length in seconds (frames divided by fps) is cached in
 * customAnimationTime. PerformEnter resets the timer and plays the clip, and PerformUpdate adds
 * frame time until that length is reached. An empty name makes entry bounce straight back to the
 * previous state.
 */
using System;
using Pathfinding;
using Rewired;
using ElreZo.StateMachine;
using UnityEngine;
using Game.Scripts.Components.ClipAnimators;
using Game.Scripts.Components.SpriteAnimations;
using Game.Combat.Common;

public class NpcExploreCustomAnimation : State,
    IConfigurable<IClipAnimator>
    , IConfigurable<SpriteAnimator>
{
    /// <summary>
    /// Name of the clip to play; empty means there is no custom animation.
    /// </summary>
    public string customAnimation = String.Empty;
    /// <summary>
    /// Clip length in seconds. For example, 24 frames at 12 fps gives 2 seconds.
    /// </summary>
    float customAnimationTime = 0;
    /// <summary>
    /// Seconds since entry, compared against customAnimationTime on each update.
    /// </summary>
    float customTime = 0;
    
    private IClipAnimator _clipAnimator;
    private IClip _clip;
    private IClip _customAnimation;

    private SpriteAnimator.Animation _animationClip;
    private SpriteAnimator _spriteAnimator;


    public void Configure(IClipAnimator dependency)
    {
        this._clipAnimator = dependency;
        // With no name there is nothing to look up, so the cached clip and length keep their old
        // values.
        if (customAnimation == String.Empty)
            return;
        this._customAnimation = dependency != null
            ? this._clipAnimator.GetClipByName(customAnimation)
            : null;
        if (this._customAnimation != null)
            customAnimationTime = _customAnimation.Frames / (float)_customAnimation.Fps;
    }

    public void Configure(SpriteAnimator dependency)
    {
        this._spriteAnimator = dependency;
        if (customAnimation == String.Empty)
            return;
        this._animationClip = dependency != null
            ? this._spriteAnimator.collection.GetAnimationByName(customAnimation)
            : null;
        if (this._animationClip != null)
            customAnimationTime = _animationClip.frames.Length / (float)_animationClip.fps;
    }

    public override void PerformEnter(DataBundle bundle)
    {
        base.PerformEnter(bundle);

        customTime = 0;

        // There is no clip to play, so control goes straight back to the previous state.
        if (customAnimation == String.Empty)
        {
            StateMachine().SetCurrentState(StateMachine().previousState.Name());
        }
        else
        {
            PlayCustomAnimation();
        }
    }

    public override void PerformUpdate()
    {
        customTime += Time.deltaTime;

        // Once the elapsed time covers the clip length, hand back to the previous state. A length
        // of 0 means this happens on the first update.
        if (customTime >= customAnimationTime)
        {
            StateMachine().SetCurrentState(StateMachine().previousState.Name());
        }
    }

    /// <summary>
    /// Stores the new name and recomputes the clip and length from whichever animator is present.
    /// When both are present, the sprite animator's length is the one kept because it is assigned
    /// last. An empty name only replaces the stored name.
    /// </summary>
    public void SetCustomAnimation(String newCustomAnimation)
    {
        customAnimation = newCustomAnimation;
        if (this._clipAnimator != null && customAnimation != String.Empty)
        {
            this._customAnimation = this._clipAnimator.GetClipByName(customAnimation);
            customAnimationTime = _customAnimation.Frames / (float)_customAnimation.Fps;
        }
        if (_spriteAnimator && customAnimation != String.Empty)
        {
            this._animationClip = this._spriteAnimator.collection.GetAnimationByName(customAnimation);
            customAnimationTime = _animationClip.frames.Length / (float)_animationClip.fps;
        }
        if (_spriteAnimator && customAnimation != String.Empty)
        {
            this._animationClip = this._spriteAnimator.collection.GetAnimationByName(customAnimation);
            customAnimationTime = _animationClip.frames.Length / (float)_animationClip.fps;
        }
    }

    private void PlayCustomAnimation()
    {
        if (_clipAnimator != null)
        _clipAnimator.PlayAnimation(_customAnimation, 0);
        if (_spriteAnimator != null) { _spriteAnimator.Play(_animationClip,0); };
    }
}

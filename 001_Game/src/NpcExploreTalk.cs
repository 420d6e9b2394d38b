/*
 * Talk state that loops a talk clip and can interrupt it with a one-off custom clip. When the
 * custom clip ends, it returns to the talk loop and clears the custom name. The custom clip is
 * chosen either before entry through the customAnimation field, or at any time through
 * SetCustomAnimation, which plays it at once. PerformUpdate counts time only while a custom clip
 * is playing.
 */
using System;
using ElreZo.StateMachine;
using UnityEngine;
using Game.Scripts.Components.ClipAnimators;
using Game.Combat.Common;

public class NpcExploreTalk : State,
    IConfigurable<IClipAnimator>
{
    public string animationName = "Talk1";
    public string customAnimation = String.Empty;

    private bool playingCustom = false;
    private float customAnimationTime = 0f, customTime = 0f;
    private IClipAnimator _clipAnimator;
    private IClip _clip;
    private IClip _customAnimation;

    public void Configure(IClipAnimator dependency)
    {
        this._clipAnimator = dependency;
        this._clip = dependency != null
            ? this._clipAnimator.GetClipByName(animationName)
            : null;
    }

    public override void PerformEnter(DataBundle bundle)
    {
        // Resolved before base.PerformEnter, so it reflects any name set before the switch.
        _customAnimation = customAnimation != String.Empty ? this._clipAnimator.GetClipByName(customAnimation) : null;

        base.PerformEnter(bundle);

        customTime = 0;
        // PlayCustomAnimation recomputes the length, so the debug log shows the new clip's
        // seconds.
        customAnimationTime = 0;

        if (_customAnimation != null)
        {
            PlayCustomAnimation();
            Debug.Log("Play custom:" + customAnimationTime);
        }
        else
        {
            PlayNormalAnimation();
        }
    }

    public override void PerformUpdate()
    {
        if (!playingCustom)
            return;

        customTime += Time.deltaTime;

        // The custom clip is done: go back to the talk loop and forget the name, so re-entering
        // does not replay it.
        if (customTime >= customAnimationTime)
        {
            customAnimationTime = 0;
            customTime = 0;
            PlayNormalAnimation();
            SetCustomAnimation(String.Empty);
        }
    }

    private void PlayCustomAnimation()
    {
        _clipAnimator.PlayAnimation(_customAnimation, 0);
        playingCustom = true;
        // Length in seconds. For example, 30 frames at 15 fps is 2 seconds.
        customAnimationTime = _customAnimation.Frames / (float)_customAnimation.Fps;
    }

    private void PlayNormalAnimation()
    {
        playingCustom = false;
        _clipAnimator.PlayAnimation(_clip, 0);
    }

    /// <summary>
    /// An empty name only clears the stored name; a custom clip already playing keeps running until
    /// its time runs out.
    /// </summary>
    public void SetCustomAnimation(String newCustomAnimation)
    {
        customAnimation = newCustomAnimation;
        if (customAnimation != String.Empty)
        {
            this._customAnimation = customAnimation != String.Empty ? this._clipAnimator.GetClipByName(customAnimation) : null;
            PlayCustomAnimation();
        }
    }

    /// <summary>
    /// Seconds of the current custom clip; 0 when none has played since entry or since the last one
    /// finished.
    /// </summary>
    public float GetCustomAnimationTime()
    {
        return customAnimationTime;
    }

    /// <summary>
    /// Clears the custom name so the next entry starts with the normal loop.
    /// </summary>
    public override void PerformExit()
    {
        SetCustomAnimation(String.Empty);
        base.PerformExit();
    }
}

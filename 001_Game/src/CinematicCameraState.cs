/*
 * Plays a full-screen sprite animation as a camera state. The animation and cause-and-effect ids
 * are set in the public fields before entering. On enter it shows the sprite, starts the animation
 * and works out its length. Animation triggers play sounds, and half a second before the end the
 * effects camera fades to black. When the animation ends, the named cause-and-effect object is
 * activated and both fields are cleared. On exit the sprite and its resizer are hidden.
 */
using System;
using Game.Combat;
using Game.Scripts.Components.SpriteAnimations;
using Services.Audio;
using ElreZo.StateMachine;
using UnityEngine;

public class CinematicCameraState : State
{
    public String animationToLaunch = "";
    public String causeEffectToLauch = "";

    private SpriteAnimator _anim;
    private SpriteRenderer sprite;
    private SpriteRenderer spriteBack;
    private SpriteToCameraSize _spriteToCameraSize;
    private float currentTime;
    private float totalTime;
    private bool fadeLaunched;
    private bool finished;
    GameObject mainCamera;

    public override void Initialize(IState parent, Transform objectTr)
    {
        base.Initialize(parent, objectTr);
        sprite = SelectorsManager.CameraStatesManager.CinematicSprite;
        spriteBack = sprite.transform.GetChild(0).GetComponent<SpriteRenderer>();
        _spriteToCameraSize = sprite.GetComponent<SpriteToCameraSize>();
        _anim = sprite.gameObject.GetComponent<SpriteAnimator>();

        // Subscribed once in Initialize on the shared animator. The Active check stops sounds and
        // effects when another state uses the same animator.
        _anim.onAnimationTrigger += (frame, trigger) =>
        {
            if (!Active) return;

            AudioService.PlaySound(trigger.stringValue, null);
        };

        _anim.onAnimationEnded += (animator, endedAnimation) =>
        {
            if (!Active) return;

            TriggerOnAnimationFinishedEffect();
        };
    }

    public override void PerformEnter(DataBundle bundle)
    {
        base.PerformEnter(bundle);

        currentTime = 0;
        sprite.enabled = true;
        spriteBack.enabled = true;
        _spriteToCameraSize.enabled = true;
        _anim.Play(animationToLaunch);
        // Length in seconds is frames divided by fps. For example, 48 frames at 24 fps gives 2 s.
        // The float cast avoids integer division.
        totalTime = (float) _anim.collection.GetAnimationByName(animationToLaunch).frames.Length / _anim.collection.GetAnimationByName(animationToLaunch).fps;
        fadeLaunched = false;
        finished = false;
        Debug.Log("totalTime**********************");
        Debug.Log(totalTime);
    }

    public override void PerformUpdate()
    {
        // No fade during the first second, after the animation ended, or once a fade has started.
        if (currentTime < 1 || finished || fadeLaunched) return;
        // With totalTime 2 the 0.2 s fade starts on the first update after 1.5 s. An animation
        // shorter than 1.5 s fades on the first update after 1 s.
        if (currentTime > totalTime - 0.5f)
        {
            FadeToBlack(0.2f);
        }
    }

    public override void PerformLateUpdate()
    {
        base.PerformLateUpdate();

        // Time advances in LateUpdate, so PerformUpdate sees the total up to the previous frame.
        currentTime += Time.deltaTime;
    }

    #region AnimatorTriggers

    private void TriggerOnAnimationFinishedEffect()
    {
        SelectorsManager.GetCauseAndEffectById(causeEffectToLauch).gameObject.SetActive(true);
        // Clearing the ids means the next entry needs fresh values set.
        animationToLaunch = "";
        causeEffectToLauch = "";
        finished = true;
    }

    public static void SetZoom(float zoom)
    {
        SelectorsManager.CameraGroup.OrthographicSize = zoom;
    }

    #endregion

    private void FadeToBlack(float timeFade)
    {
        Feedback.FadeCamera(Game.Scene.Management.EffectsCamera, Color.black, timeFade, false, null);
        fadeLaunched = true;
    }

    public override void PerformExit()
    {
        sprite.enabled = false;
        spriteBack.enabled = false;
        _spriteToCameraSize.enabled = false;
        base.PerformExit();
    }
}

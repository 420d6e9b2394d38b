/*
 * Starts a DOTween tween of a SpriteRenderer's colour, alpha included, toward the target over
 * seconds. LaunchEffect returns at once while the tween runs.
 */
using DG.Tweening;
using Game.Scripts.Components.SpriteAnimations;
using Game.Scripts.GameDirector.Playing;
using CYVANO.FancyCameraTransitions;
using Services.Audio;
using StoryNodesTool;
using ElreZo.StateMachine;
using UnityEngine;

public class EffectSpriteRendererAnimateColor : Effect
{
    public SpriteRenderer spriteRenderer = null;
    public Color color = Color.black;
    public float seconds = 1f;

    public override void LaunchEffect()
    {
        spriteRenderer.DOColor(color, seconds);
    }
}

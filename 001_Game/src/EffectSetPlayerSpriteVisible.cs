/*
 * Shows or hides the player by toggling the SpriteRenderers on the explore state machine's sprite
 * and shadow transforms. The player objects stay active, so their logic keeps running while
 * hidden.
 */
using DG.Tweening;
using Game.Scripts.Components.SpriteAnimations;
using Game.Scripts.GameDirector.Playing;
using CYVANO.FancyCameraTransitions;
using Services.Audio;
using StoryNodesTool;
using ElreZo.StateMachine;
using UnityEngine;

public class EffectSetPlayerSpriteVisible : Effect
{
    public bool setActive = false;

    public override void LaunchEffect()
    {
        SpriteRenderer spriteRenderer = SelectorsManager.Player.ExploreFSM.SpriteTr.GetComponent<SpriteRenderer>();
        SpriteRenderer spriteShadowRenderer = SelectorsManager.Player.ExploreFSM.ShadowTr.GetComponent<SpriteRenderer>();

        spriteRenderer.enabled = setActive;
        spriteShadowRenderer.enabled = setActive;
    }
}

/*
 * Teleports the player by setting the transform that holds its Rigidbody2D to a target's world
 * position. There is no tween, so the jump is instant.
 */
using DG.Tweening;
using Game.Scripts.Components.SpriteAnimations;
using Game.Scripts.GameDirector.Playing;
using CYVANO.FancyCameraTransitions;
using Services.Audio;
using StoryNodesTool;
using ElreZo.StateMachine;
using UnityEngine;

public class EffectMovePlayerTo : Effect
{
    public Transform moveToVector;



    public override void LaunchEffect()
    {
        SelectorsManager.Player.RigidBody2D.transform.position = moveToVector.position;
        
    }

    public override void ExecuteEffect()
    {
        base.ExecuteEffect();
    }
}

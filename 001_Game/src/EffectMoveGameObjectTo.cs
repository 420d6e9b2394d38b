/*
 * Teleports a GameObject to the world position of a target transform and leaves its rotation and
 * scale as they were. The target is read at launch, so moving it later has no effect.
 */
using DG.Tweening;
using Game.Scripts.Components.SpriteAnimations;
using Game.Scripts.GameDirector.Playing;
using CYVANO.FancyCameraTransitions;
using Services.Audio;
using StoryNodesTool;
using ElreZo.StateMachine;
using UnityEngine;

public class EffectMoveGameObjectTo : Effect
{
    public GameObject objectToMove;
    public Transform moveToVector;



    public override void LaunchEffect()
    {
        objectToMove.transform.position = moveToVector.position;
        
    }

    public override void ExecuteEffect()
    {
        base.ExecuteEffect();
    }
}

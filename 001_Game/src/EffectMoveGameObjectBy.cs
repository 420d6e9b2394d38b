/*
 * Teleports a GameObject by a fixed world-space offset, adding it axis by axis to the current
 * position with no tween.
 */
using DG.Tweening;
using Game.Scripts.Components.SpriteAnimations;
using Game.Scripts.GameDirector.Playing;
using CYVANO.FancyCameraTransitions;
using Services.Audio;
using StoryNodesTool;
using ElreZo.StateMachine;
using UnityEngine;

public class EffectMoveGameObjectBy : Effect
{
    public GameObject objectToMove;
    public Vector3 moveByVector;



    public override void LaunchEffect()
    {
        // Each launch adds the offset again: from (1,2,0) with an offset of (3,0,0) the object
        // goes to (4,2,0), then to (7,2,0).
        objectToMove.transform.position = new Vector3(objectToMove.transform.position.x + moveByVector.x, objectToMove.transform.position.y + moveByVector.y, objectToMove.transform.position.z + moveByVector.z);
        
    }

    public override void ExecuteEffect()
    {
        base.ExecuteEffect();
    }
}

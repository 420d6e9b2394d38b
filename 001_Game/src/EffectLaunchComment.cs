/*
 * Spawns a comment object from a prefab and hands it the text and the transform it should appear
 * at, naming the clone after this effect's object.
 */
using DG.Tweening;
using Game.Scripts.Components.SpriteAnimations;
using Game.Scripts.GameDirector.Playing;
using CYVANO.FancyCameraTransitions;
using Services.Audio;
using StoryNodesTool;
using ElreZo.StateMachine;
using UnityEngine;

public class EffectLaunchComment : Effect
{
    public string commentText;
    public GameObject commentPrefab;
    public Transform commentPosition;

    public override void LaunchEffect()
    {
        GameObject comment = GameObject.Instantiate(commentPrefab);
        comment.name = this.name;
        comment.GetComponent<CommentText>().commentPosition = commentPosition;
        comment.GetComponent<CommentText>().commentText = commentText;
        // The CommentText fields are assigned before activation, so a prefab stored inactive
        // already has them when it wakes.
        comment.SetActive(true);
    }

    public override void ExecuteEffect()
    {
        base.ExecuteEffect();
    }
}

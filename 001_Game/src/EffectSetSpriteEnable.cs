/*
 * Shows or hides a set of sprites, handling both tk2d sprites and Unity sprites.
 */
using DG.Tweening;
using Game.Scripts.Components.SpriteAnimations;
using Game.Scripts.GameDirector.Playing;
using CYVANO.FancyCameraTransitions;
using Services.Audio;
using StoryNodesTool;
using ElreZo.StateMachine;
using UnityEngine;

public class EffectSetSpriteEnable : Effect
{
    public GameObject[] sprite;
    public bool enable = false;

    public override void LaunchEffect()
    {
        for (int i = 0; i < sprite.Length; i++)
        {
            // An object with a tk2dSprite is hidden through its MeshRenderer. Any other object
            // must carry a SpriteRenderer, or this line throws and later entries stay unchanged.
            if(sprite[i].GetComponent<tk2dSprite>() != null)
            {
                sprite[i].GetComponent<MeshRenderer>().enabled = enable;
            }
            else
            {
                sprite[i].GetComponent<SpriteRenderer>().enabled = enable;
            }
        }
    }

    public override void ExecuteEffect()
    {
        base.ExecuteEffect();
    }
}

/*
 * Turns interactive elements on or off. It switches the InteractiveElement component and, when the
 * same GameObject has one, its Collider2D.
 */
using DG.Tweening;
using Game.Scripts.Components.SpriteAnimations;
using Game.Scripts.GameDirector.Playing;
using CYVANO.FancyCameraTransitions;
using Services.Audio;
using StoryNodesTool;
using ElreZo.StateMachine;
using UnityEngine;

public class EffectSetEnableInteractiveElement : Effect
{
    public InteractiveElement[] interactiveElements;
    
    public bool setActive = false;

    public override void LaunchEffect()
    {
        for (int i = 0; i < interactiveElements.Length; i++)
        {
            interactiveElements[i].enabled = setActive;
            // The collider is optional: without one, only the component is toggled. When there is
            // more than one, only the first Collider2D found is switched.
            if (interactiveElements[i].GetComponent<Collider2D>() != null)
            {
                interactiveElements[i].GetComponent<Collider2D>().enabled = setActive;
            }
        }
    }

    public override void ExecuteEffect()
    {
        base.ExecuteEffect();
    }
}

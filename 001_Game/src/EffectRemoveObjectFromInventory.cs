/*
 * Removes amount units of the item identified by object_id from the inventory. What happens when
 * there are too few is left to InventoryManager.
 */
using DG.Tweening;
using Game.Scripts.Components.SpriteAnimations;
using Game.Scripts.GameDirector.Playing;
using CYVANO.FancyCameraTransitions;
using Services.Audio;
using StoryNodesTool;
using ElreZo.StateMachine;
using UnityEngine;

public class EffectRemoveObjectFromInventory : Effect
{

    public string object_id;
    public int amount; 

    public override void LaunchEffect()
    {
        InventoryManager.RemoveItemInventory(object_id, amount);
    }

    public override void ExecuteEffect()
    {
        base.ExecuteEffect();
    }
}

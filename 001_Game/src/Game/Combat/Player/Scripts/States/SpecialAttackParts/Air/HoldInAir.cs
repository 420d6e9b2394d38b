/*
 * Air part that freezes the player by zeroing gravity and force, then tells the director it is
 * done once 0.25 s have passed since entry.
 */
using Game.Scripts.Components.ClipAnimators;
using ElreZo.StateMachine;
using UnityEngine;

namespace Game.Combat.Player.Scripts.States.SpecialAttackParts.Air
{
  public class HoldInAir : SpecialAttackPart
  {
    public override void PerformEnter(DataBundle bundle)
    {
      base.PerformEnter(bundle);
      
      this._selector.PhysicBody.OverrideGravity(0);
      this._selector.PhysicBody.UpdateForce(Vector2.zero);
    }

    public override void PerformFixedUpdate()
    {
      base.PerformFixedUpdate();
      // TimeSinceStarted comes from the base state and counts from entry, so the check repeats on
      // every fixed update until it passes.
      if (base.TimeSinceStarted < .25f)
      {
        return;
      }
     
      _director.AttackPartDone();
    }

    protected override void OnAnimationTrigger(ref TriggerCallback trigger)
    {
    }

    protected override void OnAnimationEnded(string obj)
    {
    }

    protected override void OnHit(HitReceiver hitReceiver)
    {
    }
  }
}

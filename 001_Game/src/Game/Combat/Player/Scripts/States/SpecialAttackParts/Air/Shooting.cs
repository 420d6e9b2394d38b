/*
 * Air part that resets the physic body and zeroes gravity, so the player hangs still while the
 * part's clip plays. It finishes only on that clip's end event, which shakes the camera, plays a
 * pistol sound and advances the sequence.
 */
using Game.Combat.Bullets;
using Game.Combat.Common.Extensions.State;
using Game.Scripts.Components.ClipAnimators;
using Services.Audio;
using ElreZo.StateMachine;
using UnityEngine;

namespace Game.Combat.Player.Scripts.States.SpecialAttackParts.Air
{
  public class Shooting : SpecialAttackPart
  {
    public override void PerformEnter(DataBundle bundle)
    {
      base.PerformEnter(bundle);
      this._selector.PhysicBody.Reset();
      this._selector.PhysicBody.OverrideGravity(0);
    }

    protected override void OnAnimationTrigger(ref TriggerCallback trigger)
    {
    }

    protected override void OnAnimationEnded(string finishedAnimation)
    {
      // Finish events from other clips are ignored, so only this part's own animation advances the
      // sequence.
      if (!this.ShouldAnimationCallbackBeProcessed(animationName, finishedAnimation))
        return;
      Feedback.ShakeCamera(15,10, .3f, .2f);
      AudioService.PlaySound("SFX_Gunshots_Pistol");
      this._director.AttackPartDone();
    }

    protected override void OnHit(HitReceiver hitReceiver)
    {
    }
  }
}

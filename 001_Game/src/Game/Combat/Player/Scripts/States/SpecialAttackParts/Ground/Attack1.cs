/*
 * First ground part. It pushes the player forward with force 5 in the facing direction and turns
 * hit checking on only at the clip's "Attack_1" trigger. It finishes when that clip ends. The
 * first target hit during each entry triggers a small camera shake and a punch sound.
 */
using Game.Combat.Common.Extensions.State;
using Game.Scripts.Components.ClipAnimators;
using Services.Audio;
using ElreZo.StateMachine;
using UnityEngine;

namespace Game.Combat.Player.Scripts.States.SpecialAttackParts.Ground
{
  public class Attack1 : SpecialAttackPart
  {
    public override void PerformEnter(DataBundle bundle)
    {
      _selector.PhysicBody.UpdateForce(new Vector2(5*this._selector.FacingDir,0));
      // Reset on every entry because the trigger below turns it on and nothing else turns it off.
      this._checkHit = false;
      base.PerformEnter(bundle);
    }

    protected override void OnAnimationTrigger(ref TriggerCallback trigger)
    {
      if (!this.ShouldAnimationCallbackBeProcessed(animationName, trigger.animationName))
        return;

      if (trigger.strValue == "Attack_1")
        this._checkHit = true;
    }

    protected override void OnAnimationEnded(string finishedAnimation)
    {
      if (!this.ShouldAnimationCallbackBeProcessed(animationName, finishedAnimation))
        return;

      this._director.AttackPartDone();
    }
    
    protected override void OnHit(HitReceiver hitReceiver)
    {
      // _alreadyHit is reset by the base PerformEnter, so the feedback plays once per entry even
      // when several targets are hit.
      if (this._alreadyHit)
        return;

      Feedback.ShakeCamera(5,10, .1f, .5f);
      AudioService.PlaySound("SFX_Punch");
      this._alreadyHit = true;
    }
  }
}

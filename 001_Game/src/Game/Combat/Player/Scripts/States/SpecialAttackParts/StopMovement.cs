/*
 * Sequence step that cancels the player's force, plays "SpecialAttack_StopMovement", and tells the
 * director it is done when that clip finishes. It derives from State, not from the part base
 * class, so it makes no hit checks and listens only to finish events.
 */
using Game.Combat.Common;
using Game.Combat.Common.Extensions.State;
using Game.Scripts.Components.ClipAnimators;
using ElreZo.StateMachine;
using UnityEngine;

namespace Game.Combat.Player.Scripts.States.SpecialAttackParts
{
  public class StopMovement : State, IConfigurable<IClipAnimator>, IConfigurable<Selector>, IConfigurable<SpecialAttack.ISpecialAttackDirector>
  {
    private IClipAnimator _clipAnimator;
    private Selector _selector;
    private SpecialAttack.ISpecialAttackDirector _director;

    private const string ANIMATION_NAME = "SpecialAttack_StopMovement";

    public void Configure(IClipAnimator dependency)
    {
      this._clipAnimator = dependency;
      this._clipAnimator.AddOnFinishListener(this.OnAnimationEnded);
    }

    public void Configure(Selector dependency)
    {
      this._selector = dependency;
    }

    public void Configure(SpecialAttack.ISpecialAttackDirector dependency)
    {
      this._director = dependency;
    }

    public override void PerformEnter(DataBundle bundle)
    {
      base.PerformEnter(bundle);
      this._selector.PhysicBody.UpdateForce(Vector2.zero);
      this._clipAnimator.PlayAnimation(ANIMATION_NAME);
    }

    private void OnAnimationEnded(string finishedAnimation)
    {
      // Finish events from other clips are ignored, so only this clip's end advances the attack.
      if (!this.ShouldAnimationCallbackBeProcessed(ANIMATION_NAME, finishedAnimation))
        return;

      this._director.AttackPartDone();
    }
  }
}

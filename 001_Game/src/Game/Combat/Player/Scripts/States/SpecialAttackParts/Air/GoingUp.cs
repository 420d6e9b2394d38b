/*
 * Air part that raises the sprite with a decelerating speed, starting at 30 and losing 1.5 each
 * fixed step. The part is done when the speed reaches zero. Hit checking is off for this part.
 */
using Game.Combat.Common.Extensions.State;
using Game.Scripts.Components.ClipAnimators;
using ElreZo.StateMachine;
using UnityEngine;

namespace Game.Combat.Player.Scripts.States.SpecialAttackParts.Air
{
  public class GoingUp : SpecialAttackPart
  {
    private float _yStartPos;
    private float _currentSpeed;

    public override void Initialize(IState parent, Transform objectTr)
    {
      // Set before base initialization, so the base class's periodic hit check never runs for this
      // part.
      this._checkHit = false;
      base.Initialize(parent, objectTr);
    }

    protected override void OnHit(HitReceiver hitReceiver)
    {
    }

    public override void PerformEnter(DataBundle bundle)
    {
      base.PerformEnter(bundle);
      // 30 / 1.5 gives 20 fixed steps. With a 0.02 step, the rise is (30 + 28.5 + … + 1.5) · 0.02
      // = 315 · 0.02 = 6.3 units.
      this._currentSpeed = 30;
      this._yStartPos = _selector.spriteTr.localPosition.y;
    }

    public override void PerformFixedUpdate()
    {
      base.PerformFixedUpdate();
      var localPos = this._selector.spriteTr.localPosition;
      localPos = Vector3.MoveTowards(localPos,localPos + new Vector3(0,100), this._currentSpeed * Time.fixedDeltaTime);
      this._selector.spriteTr.localPosition = localPos;
      this._currentSpeed -= 1.5f;
      if (this._currentSpeed <= 0)
      {
        this._director.AttackPartDone();
      }
    }

    protected override void OnAnimationTrigger(ref TriggerCallback trigger)
    {
    }

    protected override void OnAnimationEnded(string finishedAnimation)
    {
      this.ShouldAnimationCallbackBeProcessed(animationName, finishedAnimation);
    }
  }
}

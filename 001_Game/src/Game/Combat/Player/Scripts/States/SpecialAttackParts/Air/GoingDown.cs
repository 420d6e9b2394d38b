/*
 * Air part that drops the sprite back to local y 0 at 100 units per second. If the player held a
 * direction on entry, it also drifts them horizontally that way. Gravity is zeroed and a red ghost
 * trail is shown during the fall; the trail is turned off on exit.
 */
using Game.Combat.Common;
using Game.Scripts.Components.ClipAnimators;
using ElreZo.StateMachine;
using UnityEngine;

namespace Game.Combat.Player.Scripts.States.SpecialAttackParts.Air
{
  public class GoingDown : SpecialAttackPart, IConfigurable<InputWrapper>
  {
    private InputWrapper _input;
    private int directionToMove;

    public void Configure(InputWrapper dependency)
    {
      this._input = dependency;
    }
    public override void PerformEnter(DataBundle bundle)
    {
      base.PerformEnter(bundle);
      // The direction is read once here, so input changes during the fall are ignored.
      this.directionToMove = _input.IsMovingX ? _input.HorizontalMovementDirection : 0;
      _selector.PhysicBody.ResetGravity();
      this._selector.PhysicBody.OverrideGravity(0);
      this._selector.ToggleGhostTrail(true, .025f , Color.red, .1f, .35f);
    }
    
    public override void PerformFixedUpdate()
    {
      base.PerformFixedUpdate();
      var localPos = this._selector.spriteTr.localPosition;
      // MoveTowards toward a point 100 below moves exactly 100·dt per step; with a 0.02 fixed
      // step, that is 2 units.
      localPos = Vector3.MoveTowards(localPos, localPos - new Vector3(0,100), (100 * Time.fixedDeltaTime));
      this._selector.spriteTr.localPosition = localPos;


      if (directionToMove != 0)
      {
        // Each step targets a point 20 units to the side, moved at speed 5.
        this._selector.MoveTo(this._selector.Position + new Vector3(20*directionToMove,0,0), 5f);
      }
      
      // Using <= means a step that overshoots below zero still finishes the part.
      if (this._selector.spriteTr.localPosition.y <= 0)
      {
        this._director.AttackPartDone();
      }
    }

    public override void PerformExit()
    {
      base.PerformExit();
      this._selector.ToggleGhostTrail(false, .02f);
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

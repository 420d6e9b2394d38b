/*
 * Nested state machine for a jump. Entry reads a horizontal speed from the bundle, resets a
 * GravityMovement built on the sprite transform and starts in the "Air" sub-state. Until the
 * "Land" sub-state is reached, each update turns the character toward the input, moves it
 * horizontally within the closest limits and advances the vertical arc. When the arc ends, the
 * machine switches to Land, plays a sound and posts a landing event. Configure passes the
 * selector, animator and input down to child states; Configure(Selector) must run before entry
 * because it creates the gravity movement.
 */
using Services.Audio;
using System;
using Game.Components;
using Game.Events;
using Outriders.Events;
using ElreZo.StateMachine;
using UnityEngine;
using static Game.Combat.Common.Extensions.StateMachineMB.ComponentInjector;
using Game.Combat.Common;

namespace Game.Combat.Player.States
{
  public class Jumping : StateMachineMB, IConfigurable<Selector>, IConfigurable<ClipAnimator>, IConfigurable<InputWrapper>
  {
    public static class States
    {
      public const string ATTACKING = "Kick";
      public const string AIR_STATE = "Air";
      public const string LAND_STATE = "Land";
    }
    
    public float jumpForce = 15;
    public float gravityForce = 5;
    private const int BASE_X_SPEED = 5;
    private float _xSpeed = 1;
    private Selector _selector;
    private InputWrapper _input;
    private readonly Game.Events.Land _landEvent = new Game.Events.Land();
    private Combat.Common.Behaviours.GravityMovement _gravityMovement;

    public void Configure(Selector selector)
    {
      _selector = selector;
      // The jumpForce and gravityForce floats are passed by value here, so later inspector edits
      // do not reach this GravityMovement.
      _gravityMovement = new Combat.Common.Behaviours.GravityMovement(jumpForce, gravityForce, _selector.spriteTr);
      
      this.ConfigureHierarchy(_selector);
    }

    public void Configure(ClipAnimator clipAnimator)
    {
      this.ConfigureHierarchy(clipAnimator);
    }

    public void Configure(InputWrapper inputHandler)
    {
      _input = inputHandler;
      this.ConfigureHierarchy(inputHandler);
    }
    
    public override void PerformEnter(DataBundle bundle)
    {
      base.PerformEnter(bundle);
      // Clamped to the range -4..4; a bundle float of 30 becomes 4, giving a base horizontal speed
      // of 5 * 4 = 20.
      _xSpeed = Mathf.Clamp(bundle.GetFloat(), -4, 4);
      _gravityMovement.Reset();
      SetCurrentState(States.AIR_STATE);
    }

    public override void PerformUpdate()
    {
      base.PerformUpdate();
      
      // Once landed, the jump no longer moves or turns the character.
      if (currentStateName.Equals(States.LAND_STATE))
        return;
      
      FaceDir();
      MoveHorizontal();
      MoveVertical();
    }

    private void MoveHorizontal()
    {
      // Opposing input cancels momentum: with _xSpeed 4 and input -1, the total is 20 - 20 = 0.
      // Matching input or no input adds nothing.
      var xSpeedToApply = (BASE_X_SPEED * _xSpeed) + GetOppositeForceToApply();
      var direction = new Vector2(Mathf.Sign(xSpeedToApply), 0);
      
      Movement.MoveToDirection(_selector.Transform, direction, Mathf.Abs(xSpeedToApply), Movement.Restriction.KeepInsideClosestLimits);
    }

    private void MoveVertical()
    {
      // A true result from Update ends the arc; otherwise the character is still airborne.
      if (!_gravityMovement.Update())
        return;
      
      SetCurrentState(States.LAND_STATE);
      
      AudioService.PlaySound("SFX_JumpLand");
      _landEvent.SetProperties(_selector.Transform.position, _selector.FacingDir, _selector.Character);
      EventQueue.instance.NotifyEvent("Character_Land", _landEvent);
    }

    private float GetOppositeForceToApply()
    {
      int input = _input.HorizontalMovementDirection;
      // Mathf.Sign(0) is 1, so with _xSpeed 0 a right input adds nothing while a left input adds
      // -20.
      return Math.Abs(input - Mathf.Sign(_xSpeed)) > 0.01f ? input * 20 : 0;
    }

    private void FaceDir()
    {
      // Facing is frozen during the Kick sub-state.
      if (currentStateName.Equals(States.ATTACKING))
        return;
      
      int inputX = _input.HorizontalMovementDirection;
      if (inputX == 0) return;

      var localScale = _selector.Transform.localScale;
      int X = _selector.FacingDir;
      if (Mathf.Sign(inputX) == X) return;
      // Negating the x scale mirrors the character; for example, input -1 while facing 1 turns it
      // to face left.
      localScale.x *= -1;
      _selector.Transform.localScale = localScale;
    }
    
  }
}

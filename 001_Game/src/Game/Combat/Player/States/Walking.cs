/*
 * Walking state that moves the character by axis input and picks the next state each update. Exits
 * are tried in order: shooting mode, Idle when input stops, special attack, the fast and strong
 * combos, a jump into "AirCombo" at 20 times the facing direction, then grab. Only if none of
 * these fires does it move, turning to face horizontal input. Entry rebuilds the transitions,
 * moves the melee weapon to its walking anchor and plays the armed or unarmed walk clip. The step
 * listener is registered by whichever of the selector or animator Configure calls runs second.
 */
using Services.Audio;
using Game.Combat.Common;
using Game.Combat.Player.Helpers;
using Game.Combat.Player.Scripts.Systems;
using Game.Combat.Player.Scripts.Transitions;
using Game.Events;
using Game.Scripts.Components.ClipAnimators;
using Outriders.Events;
using ElreZo.StateMachine;
using UnityEngine;

namespace Game.Combat.Player.States
{
  public class Walking : State, IConfigurable<Selector>, IConfigurable<InputWrapper>, IConfigurable<IClipAnimator>,
    IConfigurable<Step>, IConfigurable<SpecialAttackLevel>
  {
    public Vector2 speed = new Vector2(5, 3);

    private Selector _selector;
    private IClipAnimator _clipAnimator;
    private IClip _clip;
    private IClip _withWeaponClip;
    private InputWrapper _input;
    private ChangeCombatMode _changeToShooting;
    private Step _stepEvent;
    /// <summary>
    /// Set once the step listener is registered, because ConfigureOnStep is called from two
    /// Configure methods.
    /// </summary>
    private bool _stepEventListened;
    private ToSpecialAttack _toSpecialAttack;
    private ToStaticCombo _toStaticCombo;
    private ToStrongAttack _toStrongCombo;
    private ToGrab _toGrab;

    public void Configure(Selector selector)
    {
      _selector = selector;
      _toSpecialAttack.SetSelector(selector as Game.Player.PlayerSelector);
      // The lambda reads _input when the check runs, so the input Configure may come after this
      // call.
      _changeToShooting = new ChangeCombatMode(_selector, () => _input.handler.usePistolButtonIsPressedDown, "Shooting");

      ConfigureOnStep();
    }

    public void Configure(Step stepEvent)
    {
      _stepEvent = stepEvent;
    }

    public void Configure(InputWrapper inputHandler)
    {
      _input = inputHandler;
      _toSpecialAttack.SetInputWrapper(inputHandler);
    }

    public void Configure(IClipAnimator clipAnimator)
    {
      _clipAnimator = clipAnimator;
      _clip = clipAnimator.GetClipByName("Walk");
      _withWeaponClip = clipAnimator.GetClipByName("Walk_With_Weapon");
      ConfigureOnStep();
    }

    public void Configure(SpecialAttackLevel dependency)
    {
      _toSpecialAttack.SetSpecialAttackLevel(dependency);
    }

    private void ConfigureOnStep()
    {
      // Needs both the selector and the animator; the call that arrives first returns here, and
      // the second registers the listener.
      if (_selector == null || _clipAnimator == null || _stepEventListened)
        return;
      
      _clipAnimator.AddTriggerListener((frame, strValue, intValue, floatValue) =>
      {
        if (!Active) return;
        // Only triggers whose string value is "Step" play a footstep, and the step point is 1 unit
        // ahead along the facing direction.
        if (strValue != "Step") return;
        AudioService.PlaySound("SFX_Footsteps_Rust_Walk");
        int facingDir = _selector.FacingDir;
        _stepEvent.SetProperties(transform.position + new Vector3(1, 0) * facingDir, facingDir, _selector.Character);
        EventQueue.instance.NotifyEvent("Character_Step", _stepEvent);
      });
      _stepEventListened = true;
    }

    public override void PerformEnter(DataBundle bundle)
    {
      base.PerformEnter(bundle);
      // Transitions are recreated on every entry with the current state machine, input and
      // selector.
      _toStaticCombo = new ToStaticCombo(StateMachine(), _input, _selector, "FastCombo", "AttackWithMeleeWeapon",
        ToStaticCombo.PressType.Up);
      _toStrongCombo = new ToStrongAttack(StateMachine(), _input, _selector, "StrongCombo", "AttackWithMeleeWeapon",
        ToStrongAttack.PressType.Up);
      _toGrab = new ToGrab(_input, StateMachine(), _selector);

      _selector.MeleeWeapon.OnWalking(_selector.spriteTr.Find("MeleeWeaponAnchors/Walking").localPosition);
      // Chooses Walk_With_Weapon when a melee weapon is present, otherwise Walk; the choice is
      // made only on entry.
      var clip = _selector.MeleeWeapon.IsPresent ? _withWeaponClip : _clip;
      _clipAnimator.PlayAnimation(clip);
    }

    public override void PerformUpdate()
    {
      base.PerformUpdate();
      if (_changeToShooting.Check()) return;
      
      // When input stops, the state returns to Idle before any attack or jump check runs.
      if (!_input.IsMoving) StateMachine().SetCurrentState("Idle");
      else if (_toSpecialAttack.Check()) return;
      else if (_toStaticCombo.Check()) return;
      else if (_toStrongCombo.Check()) return;
      else if (_input.handler.jumpButtonIsPressedDown)
      {
        var bundle = DataBundle.Create().PutFloat(20 * _selector.FacingDir);
        StateMachine().SetCurrentState("AirCombo", bundle);
      }
      else if (_toGrab.Check()) return;
      else
      {
        // Each axis gets its speed only while that axis has input; with the default speed,
        // diagonal input moves at 5 horizontally and 3 vertically, and an idle axis stays at 0.
        var input = Vector2.zero;
        var currentSpeed = Vector2.zero;
        if (_input.IsMovingX)
        {
          var h = _input.HorizontalMovementDirection;
          input.x = h;
          currentSpeed.x = speed.x;
          _selector.FaceTo(h);
        }

        if (_input.IsMovingY)
        {
          input.y = _input.VerticalMovementDirection;
          currentSpeed.y = speed.y;
        }

        // Skips the move call when neither axis reported movement.
        if (input != Vector2.zero)
        {
          _selector.MoveToDirection(input, currentSpeed, Movement.Restriction.KeepInsideClosestLimits);
        }
      }
    }
  }
}

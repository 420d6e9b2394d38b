/*
 * Running state that starts with the "Dash" clip, switches to "Run" after 0.3 s, and moves the
 * character along its facing direction while vertical input stays free. After 0.3 s, releasing or
 * reversing horizontal input ends the run in "SlideAfterRun". Otherwise it checks the special
 * attack, then a jump into "AirCombo" at 30 times the facing direction, then a run punch or run
 * kick. Footstep sounds and Character_Step events come from an animator trigger listener.
 */
using Services.Audio;
using Game.Combat.Common;
using Game.Combat.Player.Scripts.Systems;
using Game.Combat.Player.Scripts.Transitions;
using Game.Events;
using Game.Scripts.Components.ClipAnimators;
using Outriders.Events;
using ElreZo.StateMachine;
using UnityEngine;

namespace Game.Combat.Player.States
{
  public class Running : State, IConfigurable<Selector>, IConfigurable<InputWrapper>, IConfigurable<IClipAnimator>,
    IConfigurable<Step>, IConfigurable<SpecialAttackLevel>
  {
    public Vector2 speed = new Vector2(5, 3);

    private Selector _combatSelector;
    private IClipAnimator _clipAnimator;
    private IClip _runClip;
    private IClip _dashClip;
    private InputWrapper _input;
    private Step _stepEvent;

    private int _currentDirection;
    private ToSpecialAttack _toSpecialAttack;

    public void Configure(Selector selector)
    {
      _combatSelector = selector;
      _toSpecialAttack.SetSelector(selector as Game.Player.PlayerSelector);
    }

    public void Configure(InputWrapper inputHandler)
    {
      _input = inputHandler;
      _toSpecialAttack.SetInputWrapper(inputHandler);
    }

    public void Configure(SpecialAttackLevel dependency)
    {
      _toSpecialAttack.SetSpecialAttackLevel(dependency);
    }

    public void Configure(IClipAnimator clipAnimator)
    {
      _clipAnimator = clipAnimator;
      _runClip = clipAnimator.GetClipByName("Run");
      _dashClip = clipAnimator.GetClipByName("Dash");
      _clipAnimator.AddTriggerListener((frame, strValue, intValue, floatValue) =>
      {
        // Active blocks triggers raised while another state is current; unlike Walking's listener,
        // this one does not filter on strValue.
        if (!Active) return;
        AudioService.PlaySound("SFX_Footsteps_Rust_Run");
        int facingDir = _combatSelector.FacingDir;
        // The step point is 1.5 units ahead along the facing direction, for example x - 1.5 when
        // facing -1.
        _stepEvent.SetProperties(_objectTr.position + new Vector3(1.5f, 0) * facingDir, facingDir, _combatSelector.Character);
        EventQueue.instance.NotifyEvent("Character_Step", _stepEvent);
      });
    }
    
    public void Configure(Step dependency)
    {
      _stepEvent = dependency;
    }

    public override void PerformEnter(DataBundle bundle)
    {
      base.PerformEnter(bundle);
      _combatSelector.MeleeWeapon.Hide();
      // Remembers the input direction at entry; any later change of direction ends the run.
      _currentDirection = _input.HorizontalMovementDirection;
      _clipAnimator.PlayAnimation(_dashClip);
    }

    public override void PerformUpdate()
    {
      base.PerformUpdate();
      
      var h = _input.HorizontalMovementDirection;
      // The exit and the Run clip both wait 0.3 s, so a short tap plays only the dash before
      // sliding.
      if ((!_input.IsMovingX || h != _currentDirection) && TimeSinceStarted > 0.3f)
      {
        StateMachine().SetCurrentState("SlideAfterRun");
        return;
      }
      
      if (_toSpecialAttack.Check()) return;
     
      if (TimeSinceStarted > 0.3f)
        _clipAnimator.PlayAnimation(_runClip);
      

      if (_input.handler.jumpButtonIsPressedDown)
      {
        var bundle = DataBundle.Create().PutFloat(30 * _combatSelector.FacingDir);
        StateMachine().SetCurrentState("AirCombo", bundle);
      }
      else
      {
        int facing = _combatSelector.FacingDir;
        // Horizontal motion follows the facing, not the stick, because a change of stick direction
        // has already exited above.
        var input = new Vector2(facing, _input.VerticalMovementDirection);
        
        Facing.ToDirection(_combatSelector.Transform, facing);
        _combatSelector.MoveToDirection(input, speed, Movement.Restriction.KeepInsideClosestLimits);

        // A normal attack wins over a strong one; the strong branch passes "Kick" to RunAttack in
        // its bundle.
        if (_input.handler.attackButtonIsPressed)
          StateMachine().SetCurrentState("RunPunch");
        else if (_input.handler.strongAttackIsPressed)
        {
          var bundle = DataBundle.Create().PutString("Kick");
          StateMachine().SetCurrentState("RunAttack", bundle);
        }
      }
    }
  }
}

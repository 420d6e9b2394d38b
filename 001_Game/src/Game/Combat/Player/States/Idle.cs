/*
 * Idle state of the player's state machine. On entry it resets the physics body, moves the melee
 * weapon to its idle anchor, rebuilds its attack and grab transitions and plays "Idle". Each
 * update tries exits in a fixed order: shooting mode, walking, special attack, grab, a charged
 * attack after a held press, the fast and strong combos, and finally a jump into "AirCombo". The
 * Configure calls must all run before entry.
 */
using Game.Combat.Common;
using Game.Combat.Player.Helpers;
using Game.Combat.Player.Scripts.Systems;
using Game.Combat.Player.Scripts.Transitions;
using Game.Scripts.Components.ClipAnimators;
using ElreZo.StateMachine;
using UnityEngine;

namespace Game.Combat.Player.States
{
  public class Idle : State, IConfigurable<Selector>, IConfigurable<InputWrapper>, IConfigurable<IClipAnimator>,
    IConfigurable<SpecialAttackLevel>
  {
    private IClipAnimator _clipAnimator;
    private InputWrapper _input;
    private ChangeCombatMode _changeToShooting;
    private IClip _clip;
    private Selector _selector;
    private ToSpecialAttack _toSpecialAttack;
    private ToGrab _toGrab;
    private ToStaticCombo _toStaticCombo;
    private ToStrongAttack _toStrongCombo;

    private float _chargingTime;

    public void Configure(Selector selector)
    {
      // The lambda reads _input when the check runs, so the input Configure may come after this
      // call.
      _changeToShooting = new ChangeCombatMode(selector, () => _input.handler.usePistolButtonIsPressedDown, "Shooting");
      _selector = selector;
      _toSpecialAttack.SetSelector(selector as Game.Player.PlayerSelector);
    }

    public void Configure(IClipAnimator clipAnimator)
    {
      _clipAnimator = clipAnimator;
      _clip = clipAnimator.GetClipByName("Idle");
    }

    public void Configure(InputWrapper inputWrapper)
    {
      _input = inputWrapper;
      _toSpecialAttack.SetInputWrapper(inputWrapper);
    }

    public void Configure(SpecialAttackLevel dependency)
    {
      _toSpecialAttack.SetSpecialAttackLevel(dependency);
    }

    public override void PerformEnter(DataBundle bundle)
    {
      base.PerformEnter(bundle);

      _chargingTime = 0;

      _selector.PhysicBody.Reset();
      _selector.MeleeWeapon.OnIdle(_selector.spriteTr.Find("MeleeWeaponAnchors/Idle").localPosition);

      // These transitions are recreated on every entry, using the state machine, input and
      // selector current at that moment.
      _toStaticCombo = new ToStaticCombo(StateMachine(), _input, _selector, "FastCombo", "AttackWithMeleeWeapon",
        ToStaticCombo.PressType.Up);
      _toStrongCombo = new ToStrongAttack(StateMachine(), _input, _selector, "StrongCombo", "AttackWithMeleeWeapon",
        ToStrongAttack.PressType.Up);
      _toGrab = new ToGrab(_input, StateMachine(), _selector);

      _clipAnimator.PlayAnimation(_clip);
    }


    public override void PerformUpdate()
    {
      base.PerformUpdate();

      if (_changeToShooting.Check()) return;

      // Movement takes priority over every later check; the remaining branches run only while the
      // player stands still.
      if (_input.IsMoving) StateMachine().SetCurrentState("Walking");
      else if (_toSpecialAttack.Check()) return;
      else if (_toGrab.Check()) return;
      else
      {
        if (_input.handler.attackButtonIsHold)
        {
          // Hold time builds up across frames; at 60 fps the 16th held frame passes 0.25 s and
          // enters ChargingAttack. Releasing the button resets the count, so the hold must be
          // unbroken.
          _chargingTime += Time.deltaTime;
          if (_chargingTime > 0.25f)
          {
            StateMachine().SetCurrentState("ChargingAttack");
            return;
          }
        }
        else
          _chargingTime = 0;

        // Combos are checked only when charging did not fire, and the fast combo is checked before
        // the strong one.
        if (_toStaticCombo.Check()) return;
        if (_toStrongCombo.Check()) return;

        if (_input.handler.jumpButtonIsPressedDown)
        {
          // Passes 0, so a jump from idle carries no horizontal speed; Walking passes 20 and
          // Running 30 times the facing direction.
          var bundle = DataBundle.Create().PutFloat(0 * _selector.FacingDir);
          StateMachine().SetCurrentState("AirCombo", bundle);
        }
      }
    }
  }
}

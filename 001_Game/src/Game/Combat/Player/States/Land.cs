/*
 * Landing state that plays a configured clip and the landing sound on entry, then sends the
 * machine to the idle state once the clip finishes. It refers to sibling states by their
 * GameObjects' names and drives the state machine held by the assigned StateMachineMB. The
 * IClipAnimator Configure looks up the clip by animationName, so that name must be set before it
 * runs.
 */
using Services.Audio;
using Game.Combat.Player.Scripts.Transitions;
using Game.Scripts.Components.ClipAnimators;
using ElreZo.StateMachine;
using UnityEngine;
using Game.Combat.Common;

namespace Game.Combat.Player.States
{
  public class Land : State, IConfigurable<InputWrapper>, IConfigurable<IClipAnimator>, IConfigurable<Selector>
  {
    public StateMachineMB stateMachine;

    public GameObject idleState;
    public GameObject walkState;
    public GameObject jumpState;
    public GameObject staticAttackState;
    public GameObject weaponAttack;
    public string animationName = string.Empty;


    private InputWrapper _input;
    private IClipAnimator _clipAnimator;
    private Selector _selector;
    private IClip _clip;

    private ToWalk _toWalkTransition;
    private ToJump _toJumpTransition;
    private ToStaticCombo _toStaticCombo;

    public void Configure(InputWrapper dependency)
    {
      _input = dependency;
    }

    public void Configure(IClipAnimator dependency)
    {
      _clipAnimator = dependency;
      _clip = _clipAnimator.GetClipByName(animationName);
    }

    public void Configure(Selector dependency)
    {
      _selector = dependency;
    }


    public override void PerformEnter(DataBundle bundle)
    {
      base.PerformEnter(bundle);

      // Rebuilt on each entry from GameObject names, so renaming a state object changes the target
      // state name.
      _toJumpTransition = new ToJump(_input, stateMachine.stateMachine, jumpState.name);
      _toWalkTransition = new ToWalk(_input, stateMachine.stateMachine, walkState.name);
      _toStaticCombo = new ToStaticCombo(stateMachine.stateMachine, _input, _selector, staticAttackState.name,
        weaponAttack.name, ToStaticCombo.PressType.Pressed);

      AudioService.PlaySound("SFX_JumpLand");
      _clipAnimator.PlayAnimation(_clip);
    }

    public override void PerformUpdate()
    {
      base.PerformUpdate();

      CheckAnimationFinished();
    }

    private void CheckAnimationFinished()
    {
      // Polled on every update; the first finished reading switches to idleState.
      if (_clipAnimator.IsCurrentClipFinished) stateMachine.SetCurrentState(idleState.name);
    }
  }
}

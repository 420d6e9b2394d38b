/*
 * Air state that plays the "JumpAir" clip on entry and, on each update, switches its state machine
 * to "Kick" while the attack button is pressed. Both Configure calls must run before entry,
 * because they supply the animator, the clip and the input.
 */
using Game.Combat.Common;
using static Game.Combat.Common.States.Attack.Attack;
using Game.Components;
using Game.Events;
using Outriders.Events;
using ElreZo.StateMachine;
using UnityEngine;

namespace Game.Combat.Player.States
{
  public class AirJump : State, IConfigurable<InputWrapper>, IConfigurable<ClipAnimator>
  {
    private ClipAnimator _clipAnimator;
    private tk2dSpriteAnimationClip _clip;
    private InputWrapper _input;

    public void Configure(ClipAnimator clipAnimator)
    {
      _clipAnimator = clipAnimator;
      // The clip is looked up once here, so PerformEnter only replays it.
      _clip = clipAnimator.GetClipByName("JumpAir");
    }

    public void Configure(InputWrapper inputWrapper)
    {
      _input = inputWrapper;
    }
    public override void PerformEnter(DataBundle bundle)
    {
      base.PerformEnter(bundle);
      _clipAnimator.PlayAnimation(_clip);
    }

    public override void PerformUpdate()
    {
      base.PerformUpdate();
      if (_input.handler.attackButtonIsPressed) StateMachine().SetCurrentState("Kick");
    }
  }
}

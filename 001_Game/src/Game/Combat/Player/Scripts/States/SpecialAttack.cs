/*
 * Runs the special attack as a nested state machine that plays an ordered list of part states.
 * Entering hides the melee weapon, plays a ground or air sound, saves the ghost-trail fade colour,
 * disables the player's hit receiver and starts the first part. Each part calls AttackPartDone
 * when it is finished, which either moves to the next entry of attackSequence or, after the last
 * one, restores the trail and sends the parent machine to "Idle". Dependencies are pushed down to
 * child states with ComponentInjector.
 */
using System;
using Game.Combat.Common;
using Game.Combat.Common.Extensions.State;
using Game.Combat.Common.Extensions.StateMachineMB;
using Game.Combat.Player.Scripts.Systems;
using Game.Events;
using Game.Scripts.Components.ClipAnimators;
using Services.Audio;
using ElreZo.StateMachine;
using Outriders.Events;
using UnityEngine;

namespace Game.Combat.Player.Scripts.States
{
  public class SpecialAttack : StateMachineMB, SpecialAttack.ISpecialAttackDirector, IConfigurable<IClipAnimator>, IConfigurable<Selector>, IConfigurable<SpecialAttackLevel>, IConfigurable<InputWrapper>
  {
    /// <summary>
    /// Parts run in this order and are selected by state name, so names must match registered
    /// states; an empty array throws on enter.
    /// </summary>
    public State[] attackSequence;
    private Selector _selector;
    private Color _ghostTrailPreviousFadeColor;
    private SpecialAttackLevel _specialAttackLevel;

    public void Configure(IClipAnimator dependency)
    {
      ComponentInjector.ConfigureHierarchy(this, dependency);
    }

    public void Configure(Selector dependency)
    {
      ComponentInjector.ConfigureHierarchy(this, dependency);
      this._selector = dependency;
    }

    public void Configure(SpecialAttackLevel dependency)
    {
      this._specialAttackLevel = dependency;
    }

    public void Configure(InputWrapper dependency)
    {
      ComponentInjector.ConfigureHierarchy(this, dependency);
    }

    protected override void OnStateAdded(IState state)
    {
      base.OnStateAdded(state);
      switch (state)
      {
        // Every added child that accepts a director is given this machine, which is how parts
        // report completion.
        case IConfigurable<ISpecialAttackDirector> configurable:
          configurable.Configure(this);
          break;
      }
    }

    public override void PerformEnter(DataBundle bundle)
    {
      base.PerformEnter(bundle);
      this._selector.MeleeWeapon.Hide();
      this.PlayStartAttackSound();
      // Saved before any part runs because parts change the trail, and it is restored in
      // AttackPartDone.
      this._ghostTrailPreviousFadeColor = this._selector.GhostTrail.fadeColor;
      // The player cannot be hit during the attack; the receiver is enabled again in PerformExit.
      this._selector.HitReceiver.Disable();
      this.SetCurrentState(this.attackSequence[0].name);

      EventQueue.instance.NotifyEvent("Special_Attack_Performed");
    }

    private void PlayStartAttackSound()
    {
      AudioService.PlaySound(this._selector.IsInAir ? "SFX_Special_attack_air" : "SFX_Special_attack_ground");
    }

    public override void PerformFixedUpdate()
    {
      base.PerformFixedUpdate();
      // The physic body is stepped here on every fixed update while child parts run.
      this._selector.PhysicBody.Update();
    }

    public override void PerformExit()
    {
      base.PerformExit();
      this._selector.HitReceiver.Enable();
      this.UnsetCurrentState();
    }

    public void AttackPartDone()
    {
      // If the current name is not found, FindIndex returns -1 and the else branch restarts at
      // element 0. With three parts, finishing index 2 ends the attack.
      int index = Array.FindIndex(this.attackSequence, state => state.name == this.currentStateName);
      if (index == this.attackSequence.Length - 1)
      {
        this._selector.GhostTrail.fadeColor = this._ghostTrailPreviousFadeColor;
        this._selector.ToggleGhostTrail(false, .02f);
        this.ParentFSM.SetCurrentState("Idle");
      }
      else
        this.SetCurrentState(this.attackSequence[index + 1].name);
    }

    public interface ISpecialAttackDirector
    {
      void AttackPartDone();
    }

    public struct SpecialAttackWhenNotFullyCharged
    {
      public int damageToApply;
      public Selector playerSelector;
    }
  }
}

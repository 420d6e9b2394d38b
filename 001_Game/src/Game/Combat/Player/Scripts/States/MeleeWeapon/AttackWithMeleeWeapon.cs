/*
 * Runs one player melee swing as a state. Entering plays the attack clip and takes a hit
 * descriptor from the equipped weapon. Named animation triggers then move the weapon between four
 * anchor points and switch hit checking on and off. While checking is on, each fixed update
 * collects hurt boxes overlapping the weapon's hit box and hits them. Once the clip reports it has
 * finished, the next fixed update moves the owning machine to "Idle". Both Configure overloads
 * must run before PerformEnter, because entering uses the animator and the selector.
 */
using Game.Combat.Common.Extensions.State;
using Game.Combat.MeleeWeapons;
using static Game.Combat.Selectors.Pools.Effects;
using Game.Scripts.Components.ClipAnimators;
using ElreZo.StateMachine;
using UnityEngine;
using Game.Combat.Common;

namespace Game.Combat.Player.Scripts.States.MeleeWeapon
{
  public class AttackWithMeleeWeapon : State, IConfigurable<IClipAnimator>, IConfigurable<Selector>
  {
    private IClipAnimator _clipAnimator;
    private Selector _selector;
    
    private const string ANIMATION_NAME = "Weapon_Melee_Attack";
    
    private const string TRIGGER_MELEE_WEAPON_PREPARED = "Melee_Attack_Prepared";
    private const string TRIGGER_MELEE_WEAPON_STARTED = "Melee_Attack_Started";
    private const string TRIGGER_MELEE_WEAPON_PERFORMED = "Melee_Attack_Performed";
    private const string TRIGGER_MELEE_WEAPON_BACK = "Melee_Attack_Back";

    /// <summary>
    /// Reused on every check so no array is allocated per physics step; results beyond its 15 slots
    /// cannot be reported through it.
    /// </summary>
    private readonly RaycastHit2D[] _hits = new RaycastHit2D[15];
    /// <summary>
    /// True only between the "Performed" and "Back" triggers, so targets are hit only during the
    /// active part of the swing.
    /// </summary>
    private bool _checkHit;
    /// <summary>
    /// Reset on entry, so the weapon's hit callback and the hit pause happen once per swing,
    /// however many targets or fixed updates register a hit.
    /// </summary>
    private bool _alreadyHit;
    
    private HitDescriptor _hitDescriptor;

    private Transform _preparedAnchor;
    private Transform _startedAnchor;
    private Transform _performedAnchor;
    private Transform _attackBarAnchor;

    /// <summary>
    /// Set by the finish callback and read in the fixed update, so the switch to "Idle" happens
    /// inside a physics step.
    /// </summary>
    private bool _animationFinished;

    public void Configure(IClipAnimator dependency)
    {
      this._clipAnimator = dependency;
      this._clipAnimator.AddTriggerListener(OnAnimationTrigger);
      this._clipAnimator.AddOnFinishListener(OnAnimationFinished);
    }

    public void Configure(Selector dependency)
    {
      this._selector = dependency;
      // Transform.Find returns null for a missing child, so a renamed anchor shows up later as a
      // null reference when a trigger reads its localPosition.
      var positionsTransform = this._selector.spriteTr.Find("MeleeWeaponAnchors/Attack");
      this._preparedAnchor = positionsTransform.Find("Preparation");
      this._startedAnchor = positionsTransform.Find("Transition");
      this._performedAnchor = positionsTransform.Find("Performed");
      this._attackBarAnchor = positionsTransform.Find("Back");
    }

    public override void PerformEnter(DataBundle bundle)
    {
      base.PerformEnter(bundle);
      // All per-swing flags are reset here because the same state instance is entered again for
      // every swing.
      this._checkHit = false;
      this._clipAnimator.PlayAnimation(ANIMATION_NAME);
      // One descriptor per swing; only its hitPosition is overwritten for each target below.
      this._hitDescriptor = this._selector.MeleeWeapon.GetHitDescriptorFor(this._selector);
      this._alreadyHit = false;
      this._animationFinished = false;
    }

    public override void PerformFixedUpdate()
    {
      base.PerformFixedUpdate();
      
      // Tested before the hit check, so nothing is hit in the step that leaves the state.
      if (this._animationFinished)
      {
        StateMachine().SetCurrentState("Idle");
        return;
      }
      
      if (!this._checkHit || !this._selector.MeleeWeapon.IsPresent)
        return;

      var options = CollisionOptions.Default;
      // Copies the default options and narrows the vertical tolerance to 2 for this weapon.
      options.maxYDifference = 2;
      var hitCount = HitBox.OverlappingHurtBoxesFor(this._selector.MeleeWeapon.hitBox, this._selector, this._hits, options);

      if (hitCount == 0)
        return;

      // Walks the results from the last one back to the first.
      for (var i = hitCount - 1; i >= 0; i--)
      {
        this._hitDescriptor.hitPosition = this._hits[i].point;
        var hitResult = this._hits[i].collider.GetComponent<HitReceiver>().Hit(this._hitDescriptor);

        if (hitResult.success)
        {
          if (!this._alreadyHit)
          {
            this._alreadyHit = true;
            // Only the first successful hit of the swing notifies the weapon and pauses the player
            // for the descriptor's hitPauseTime.
            this._selector.MeleeWeapon.OnHitSomething(IMeleeWeapon.HitReceiverType.Enemy, hitResult.deathAfterHit);
            this._selector.PerformPause(this._hitDescriptor.hitPauseTime);
          }

          // Unlike the notification above, an impact effect is spawned for every successful hit.
          StrongHits.SpawnRandomAt(this._hitDescriptor.hitPosition, this._selector.Position.y,
            this._selector.FacingDir);
        }

        // Checked after each target, so a weapon that breaks partway through the loop is released
        // at once.
        if (this._selector.MeleeWeapon.IsBroken)
          this._selector.ReleaseMeleeWeapon();
      }

      if (this._selector.MeleeWeapon.IsBroken)
        this._selector.MeleeWeapon.Detach();
    }
    
    private void OnAnimationTrigger(ref TriggerCallback trigger)
    {
      if (!this.ShouldAnimationCallbackBeProcessed(ANIMATION_NAME, trigger.animationName))
        return;

      // The trigger's integer payload is the duration in milliseconds that the weapon gets for
      // moving to the next anchor.
      var durationMilliseconds = trigger.intValue;

      // Each trigger sends the weapon to its matching anchor's local position together with the
      // attack part it belongs to.
      if (trigger.strValue == TRIGGER_MELEE_WEAPON_PREPARED)
      {
        this._selector.MeleeWeapon.OnAttack(this._preparedAnchor.localPosition,
          Game.Combat.MeleeWeapons.MeleeWeapon.AttackPart.Preparation, durationMilliseconds);
      }
      else if (trigger.strValue == TRIGGER_MELEE_WEAPON_STARTED)
      {
        this._selector.MeleeWeapon.OnAttack(this._startedAnchor.localPosition,
          Game.Combat.MeleeWeapons.MeleeWeapon.AttackPart.Transition, durationMilliseconds);
      }
      else if (trigger.strValue == TRIGGER_MELEE_WEAPON_PERFORMED)
      {
        // Hit checking starts when the weapon reaches its performed pose and stops again on
        // "Back".
        this._checkHit = true;
        this._selector.MeleeWeapon.OnAttack(this._performedAnchor.localPosition,
          Game.Combat.MeleeWeapons.MeleeWeapon.AttackPart.Performed, durationMilliseconds);
      }
      else if (trigger.strValue == TRIGGER_MELEE_WEAPON_BACK)
      {
        this._checkHit = false;
        this._selector.MeleeWeapon.OnAttack(this._attackBarAnchor.localPosition,
          Game.Combat.MeleeWeapons.MeleeWeapon.AttackPart.Back, durationMilliseconds);
      }
    }

    private void OnAnimationFinished(string finishedAnimation)
    {
      // Finish events from other clips on the same animator are ignored.
      if (!this.ShouldAnimationCallbackBeProcessed(ANIMATION_NAME, finishedAnimation))
        return;
      this._animationFinished = true;
    }
  }
}

/*
 * Base state for each step of the special attack. Configure connects the animator callbacks to the
 * subclass hooks, looks up the hit box collider by hitBoxName and stores the director. Each entry
 * builds a fresh hit descriptor, resets _alreadyHit and plays animationName. While _checkHit is
 * true, the fixed update runs CheckHit at most once every 0.05 s. CheckHit calls the subclass's
 * OnHit before hitting each overlapping receiver, and raises an event for each successful hit.
 * Subclasses decide when to finish by calling AttackPartDone.
 */
using Game.Combat.Bullets;
using Game.Combat.Common;
using Game.Combat.Common.Extensions.State;
using static Game.Combat.Selectors.Pools.Effects;
using Game.Events;
using Game.Scripts.Components.ClipAnimators;
using Outriders.Events;
using Services.Audio;
using ElreZo.StateMachine;
using UnityEngine;

namespace Game.Combat.Player.Scripts.States.SpecialAttackParts
{
  public abstract class SpecialAttackPart : State, IConfigurable<IClipAnimator>, IConfigurable<Selector>, IConfigurable<SpecialAttack.ISpecialAttackDirector>
  {
    public int damage = 1;
    public string hitBoxName;
    public string animationName;
    public Vector2 attackForce;
    /// <summary>
    /// When true, each target is hit in the direction from the player toward it rather than in the
    /// player's facing direction.
    /// </summary>
    public bool relativeSideHit = false;

    /// <summary>
    /// Public and true by default; subclasses clear it on enter or in Initialize and set it again
    /// from animation triggers.
    /// </summary>
    public bool _checkHit = true;
    public float collisionMaxYDifference = CollisionOptions.Default.maxYDifference;

    protected Selector _selector;
    protected SpecialAttack.ISpecialAttackDirector _director;
    protected bool _alreadyHit;
    /// <summary>
    /// Rebuilt on every PerformEnter, so only changes made after base.PerformEnter last for that
    /// entry.
    /// </summary>
    protected HitDescriptor _hitInfo;

    protected abstract void OnAnimationTrigger(ref TriggerCallback trigger);
    protected abstract void OnAnimationEnded(string obj);
    protected abstract void OnHit(HitReceiver hitReceiver);


    private IClipAnimator _clipAnimator;
    /// <summary>
    /// Shared result buffer; one check reports at most 20 overlaps through it.
    /// </summary>
    private readonly RaycastHit2D[] _hits = new RaycastHit2D[20];

    private BoxCollider2D _hitBox;
    private PlayerHitAnEnemy _playerHitAnEnemy;
    private float _timeSinceLastHitCheck;

    private const float CheckHitInterval = 0.05f;

    public void Configure(IClipAnimator dependency)
    {
      this._clipAnimator = dependency;
      this._clipAnimator.AddTriggerListener(this.OnAnimationTrigger);
      this._clipAnimator.AddOnFinishListener(OnAnimationEnded);
    }

    public void Configure(Selector dependency)
    {
      this._selector = dependency;
      this._hitBox = this._selector.FindColliderComponent(this.hitBoxName);
    }

    public void Configure(SpecialAttack.ISpecialAttackDirector dependency)
    {
      this._director = dependency;
    }

    public override void Initialize(IState parent, Transform objectTr)
    {
      base.Initialize(parent, objectTr);

      // Built once from the state's name and damage, so a later change to damage does not reach
      // this event payload.
      _playerHitAnEnemy = new PlayerHitAnEnemy(name, damage);
    }

    public override void PerformEnter(DataBundle bundle)
    {
      base.PerformEnter(bundle);
      // Starting above the interval makes the first fixed update with checking on run a check at
      // once.
      this._timeSinceLastHitCheck = CheckHitInterval + 1f;
      this._alreadyHit = false;
      // Each entry gets a new attack id from AttackRegistry, and the direction is the player's
      // facing at the moment of entry.
      this._hitInfo = new HitDescriptor(AttackRegistry.GenerateAttackId(name),
        damage, _selector.FacingDir, true, true,  Vector2.zero,_selector.Transform,
        HitDescriptor.HitForces.HORIZONTAL, HitDescriptor.Type.MELEE, _selector, true)
      {
        attackForce = this.attackForce
      };
      this._clipAnimator.PlayAnimation(this.animationName);
    }

    public override void PerformFixedUpdate()
    {
      base.PerformFixedUpdate();
      if (!_checkHit)
        return;

      // Inside a fixed update, Time.deltaTime equals the fixed step. With 0.02, the counter goes
      // 0.02, 0.04, 0.06, so a check runs every third step.
      this._timeSinceLastHitCheck += Time.deltaTime;
      if (this._timeSinceLastHitCheck < CheckHitInterval)
        return;

      this._timeSinceLastHitCheck = 0;
      this.CheckHit();
    }

    protected void CheckHit()
    {
      var options = CollisionOptions.Default;
      options.attackerTeam = Team.Player;
      options.maxYDifference = collisionMaxYDifference;

      var hitCount = HitBox.OverlappingHurtBoxesFor(this._hitBox, this._selector, this._hits, options);

      for (var i = 0; i < hitCount; i++)
      {
        var hitReceiver = this._hits[i].collider.GetComponent<HitReceiver>();

        // Called before Hit, so subclass feedback plays even when the hit is not successful.
        this.OnHit(hitReceiver);
       
        this._hitInfo.hitPosition = this._hits[i].point;
        
        // The direction is recomputed per target because targets can be on either side when
        // relativeSideHit is set.
        this._hitInfo.direction = relativeSideHit ? Facing.GetRelativeFacingDir(hitReceiver.transform, _selector.Transform) : _selector.FacingDir;

        var hitResult = hitReceiver.Hit(this._hitInfo);
        if (hitResult.success)
          EventQueue.instance.NotifyEventAsync("Player_Hit_An_Enemy", _playerHitAnEnemy);
      }
    }
  }
}

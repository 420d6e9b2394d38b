/*
 * Attack made while grabbing. On entry it plays the configured clip. Once the sprite animator
 * reaches attackAtFrame, it shakes the camera and passes one melee HitDescriptor per entry to the
 * grab handler. When the clip finishes, a listener added by the three-argument Configure notifies
 * the hit handler and then the grab handler. The grab handler comes through its own Configure, and
 * OnDestroy removes the finish listener.
 */
using Game.Combat.Common;
using Game.Combat.Common.Extensions.State;
using Game.Combat.Common.States;
using static Game.Combat.Common.States.Attack.Attack;
using Game.Scripts.Components.ClipAnimators;
using ElreZo.StateMachine;
using UnityEngine;

namespace Game.Combat.Player.States.Grab
{
  public class GrabAttack : State, IAttackState, IConfigurable<IGrabHandler>, IConfigurable<IClipAnimator>
  {
    public string attackAnimation;
    public int damage = 1;
    public int attackAtFrame;
    public bool isStrong = false;
    public bool isGore = false;
    public Transform hitTransform;
    public Vector3 attackForce;
    public float hitPauseTime;

    private Selector _selector;
    private IClipAnimator _clipAnimator;
    private IHitHandler _hitHandler;
    private IGrabHandler _grabHandler;
    private IClip _clip;
    private bool _attacked;
    private bool _configured;
    private Camera _mainCamera;

    private System.Action _unsubscribe;

    /// <summary>
    /// Later calls return at once, so only one finish listener is registered. Its unsubscribe
    /// delegate is kept for OnDestroy.
    /// </summary>
    public void Configure(Selector selector, IClipAnimator clipAnimator, IHitHandler hitHandler)
    {
      if (_configured)
        return;

      Configure(selector);
      Configure(clipAnimator);
      Configure(hitHandler);

      _clip = clipAnimator.GetClipByName(attackAnimation);
      _unsubscribe = _clipAnimator.AddOnFinishListener(finishedAnimationName =>
      {
        var currentAnimation = _clip?.Name;
        // Skips the callback when ShouldAnimationCallbackBeProcessed rejects this state's clip
        // name paired with the finished clip name.
        if (!this.ShouldAnimationCallbackBeProcessed(currentAnimation, finishedAnimationName)) return;
        
        _hitHandler.OnAttackWithHit();
        _grabHandler.OnAttackAnimationFinished();
      });
      
      _configured = true;
    }


    public void Configure(IGrabHandler grabHandler)
    {
      _grabHandler = grabHandler;
    }

    public void Configure(Selector selector)
    {
      _selector = selector;
    }

    public void Configure(IClipAnimator dependency)
    {
      _clipAnimator = dependency;
    }

    public void Configure(IHitHandler dependency)
    {
      _hitHandler = dependency;
    }

    public override void Initialize(IState parent, Transform objectTr)
    {
      base.Initialize(parent, objectTr);
      _mainCamera = SelectorsManager.MainCamera;
    }

    public override void PerformEnter(DataBundle bundle)
    {
      base.PerformEnter(bundle);
      _attacked = false;
      // _attacked limits each entry to a single hit.
      _clipAnimator.PlayAnimation(_clip);
    }

    public override void PerformUpdate()
    {
      base.PerformUpdate();
      // Waits for the animator frame to reach attackAtFrame; with attackAtFrame 3, the hit fires
      // on the first update that shows frame 3 or later.
      if (_attacked || _selector.SpriteAnimator.currentFrame < attackAtFrame)
        return;

      // Strong hits pass 10 as the first shake argument, other hits pass 2.
      Feedback.ShakeCamera(isStrong ? 10 : 2, 10, 0.1f, 0.5f);

      // Each hit gets a new GUID-based id prefixed with this object's name, so an AttackRegistry
      // holding an earlier id will not match it.
      var attackId = AttackRegistry.GenerateAttackId(name);
      var hitDesc = new HitDescriptor(attackId, damage, _selector.FacingDir, isStrong, isGore, (Vector2)hitTransform.position,
        _selector.Transform, (Vector2)attackForce, HitDescriptor.Type.MELEE, _selector)
      {
        hitPauseTime = hitPauseTime
      };
      
      _grabHandler.GrabHit(hitDesc);
      
      _attacked = true;
    }

    /// <summary>
    /// Stops the animator from calling into a destroyed state; setting the field to null makes a
    /// repeat call do nothing.
    /// </summary>
    private void OnDestroy()
    {
      _unsubscribe?.Invoke();
      _unsubscribe = null;
    }
  }
}

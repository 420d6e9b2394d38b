/*
 * Second ground part. On entry it lunges with force 40 in the facing direction, and it spawns a
 * bullet at the "ShotPos" child aimed the opposite way, fired as the player team with this part's
 * damage. The "StartMovement" trigger plays a pistol sound and turns on a red ghost trail. It
 * finishes on a timer, 0.2 s after entry, not when the clip ends. Melee hit checks keep the base
 * default of being on.
 */
using Game.Combat.Common.Extensions.State;
using static Game.Combat.Selectors.Pools.Bullet;
using Game.Scripts.Components.ClipAnimators;
using Services.Audio;
using ElreZo.StateMachine;
using UnityEngine;

namespace Game.Combat.Player.Scripts.States.SpecialAttackParts.Ground
{
  public class Attack2 : SpecialAttackPart
  {
    private Transform _bulletSpawnPos;

    public override void Initialize(IState parent, Transform objectTr)
    {
      base.Initialize(parent, objectTr);
      
      // Transform.Find returns null for a missing child, which would throw at the first
      // PerformEnter.
      _bulletSpawnPos = transform.Find("ShotPos");
    }

    public override void PerformEnter(DataBundle bundle)
    {
      _selector.PhysicBody.UpdateForce(new Vector2(40*this._selector.FacingDir,0));
      // The bullet travels opposite to the lunge, since its direction is -FacingDir.
      var bullet = Selectors.Pools.Bullet.Bullets.SpawnRandomAt(this._bulletSpawnPos.position, -_selector.FacingDir, damage);
      // Unity object truthiness; the shot is skipped when the pool gives no bullet.
      if (bullet)
        bullet.Shot(_selector.Position, this._bulletSpawnPos.position, Team.Player);
      base.PerformEnter(bundle);
    }

    public override void PerformFixedUpdate()
    {
      base.PerformFixedUpdate();
      if (base.TimeSinceStarted < .2f)
      {
        return;
      }
     
      _director.AttackPartDone();
    }

    protected override void OnAnimationTrigger(ref TriggerCallback trigger)
    {
      if (!this.ShouldAnimationCallbackBeProcessed(animationName, trigger.animationName)) 
        return;

      if (trigger.strValue == "StartMovement")
      {
        AudioService.PlaySound("SFX_Gunshots_Pistol");
        // The trail is not turned off here; it stays on after this part ends.
        _selector.ToggleGhostTrail(true, .025f , Color.red, .1f, .35f);
      }
    }

    protected override void OnAnimationEnded(string finishedAnimation)
    {
    }
    
    protected override void OnHit(HitReceiver hitReceiver)
    {
      if (this._alreadyHit)
        return;

      Feedback.ShakeCamera(15,10, .3f, .2f);
      AudioService.PlaySound("SFX_Kick");
      this._alreadyHit = true;
    }
  }
}

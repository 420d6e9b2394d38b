/*
 * Third ground part. It pushes forward with force 5, turns hit checking on at the "Attack_3"
 * trigger, and finishes when its clip ends. The first hit of each entry zooms the camera's
 * orthographic size to 8 over 0.1 s, shakes the camera and pauses time for 0.3 s. Exiting kills
 * the zoom tween.
 */
using DG.Tweening;
using Game.Combat.Common.Extensions.State;
using Game.Scripts.Components.ClipAnimators;
using ElreZo.StateMachine;
using UnityEngine;

namespace Game.Combat.Player.Scripts.States.SpecialAttackParts.Ground
{
  public class Attack3 : SpecialAttackPart
  {
    private DG.Tweening.Tweener _cameraZoomTweener;

    public override void PerformEnter(DataBundle bundle)
    {
      _selector.PhysicBody.UpdateForce(new Vector2(5*this._selector.FacingDir,0));
      _checkHit = false;
      base.PerformEnter(bundle);
    }
    
    protected override void OnAnimationTrigger(ref TriggerCallback trigger)
    {
      if (trigger.strValue == "Attack_3")
        this._checkHit = true;
    }

    protected override void OnAnimationEnded(string finishedAnimation)
    {
      if (!this.ShouldAnimationCallbackBeProcessed(animationName, finishedAnimation))
        return;

      this._director.AttackPartDone();
    }

    protected override void OnHit(HitReceiver hitReceiver)
    {
      if (this._alreadyHit)
        return;

      // The tween is kept so PerformExit can stop it. Killing it leaves the size wherever the
      // tween reached; nothing here restores it.
      this._cameraZoomTweener = DOTween.To(() => SelectorsManager.CameraGroup.OrthographicSize,
        (float zoom) => SelectorsManager.CameraGroup.OrthographicSize = zoom, 8f, 0.1f);
        
      Feedback.ShakeCamera(20,15, .4f, .5f);
      Feedback.PauseTime(.3f);
      this._alreadyHit = true;
    }

    public override void PerformExit()
    {
      base.PerformExit();
      
      this._cameraZoomTweener?.Kill();
      this._cameraZoomTweener = null;
    }
  }
}

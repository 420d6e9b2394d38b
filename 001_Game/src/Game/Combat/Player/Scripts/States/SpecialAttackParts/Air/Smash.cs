/*
 * Air landing part. On entry it shakes the camera, flashes the scenario black, spawns an impact
 * effect at the player, plays an explosion sound, fades a set of bolt sprites in and out, and runs
 * one hit check at once. The part ends when its clip finishes; that advances the sequence and
 * hides the bolts.
 */
using DG.Tweening;
using Game.Combat.Common.Extensions.State;
using static Game.Combat.Selectors.Pools.Effects;
using Game.Scripts.Components.ClipAnimators;
using Services.Audio;
using ElreZo.StateMachine;
using UnityEngine;

namespace Game.Combat.Player.Scripts.States.SpecialAttackParts.Air
{
  public class Smash : SpecialAttackPart
  {
    private GameObject _boltContainer;
    private SpriteRenderer[] _bolts;
    
    public override void Initialize(IState parent, Transform objectTr)
    {
      base.Initialize(parent, objectTr);
      // Requires a child named "Bolt"; if it is missing, reading gameObject from the null result
      // throws during initialization.
      this._boltContainer = this.transform.Find("Bolt").gameObject;
      // Passing true includes inactive renderers, which is needed because the container is
      // deactivated right after.
      this._bolts = this._boltContainer.GetComponentsInChildren<SpriteRenderer>(true);
      this._hitInfo.hitPauseTime = 0;
      this.DeactivateBolts();
    }

    public override void PerformEnter(DataBundle bundle)
    {
      base.PerformEnter(bundle);
      Feedback.ShakeCamera(30,20,.2f,.5f);
      Feedback.FlashScenario(new Color(0,0,0,1), .05f, .1f, .2f);
      StrongHits.SpawnRandomAt(this._selector.Position, this._selector.Position.y, this._selector.FacingDir);
      AudioService.PlaySound("SFX_CarExplosion_Far");
      this.SpawnBolts();
      // Runs one check immediately on landing, in addition to the periodic checks the base class
      // makes while _checkHit stays true.
      this.CheckHit();
    }

    protected override void OnAnimationTrigger(ref TriggerCallback trigger)
    {
    }

    protected override void OnAnimationEnded(string finishedAnimation)
    {
      if (!this.ShouldAnimationCallbackBeProcessed(animationName, finishedAnimation))
        return;
      this._director.AttackPartDone();
      this.DeactivateBolts();
    }

    protected override void OnHit(HitReceiver hitReceiver)
    {
    }

    private void DeactivateBolts()
    {
      this._boltContainer.gameObject.SetActive(false);
    }

    private void SpawnBolts()
    {
      // Each bolt's fade-in (0.1 s) and fade-out (0.5 s) are joined into one parent sequence so
      // all bolts run together; after 0.6 s the container is hidden.
      var sequence = DOTween.Sequence();
      this._boltContainer.gameObject.SetActive(true);
      foreach (var bolt in this._bolts)
      {
        // Every bolt starts as fully transparent red, so the fade is what makes it appear.
        bolt.color = new Color(1,0,0,0);
        sequence.Join(DOTween.Sequence().Append(bolt.DOFade(1f, 0.1f)).Append(bolt.DOFade(0f, 0.5f)));
      }
      sequence.OnComplete(this.DeactivateBolts);
    }
  }
}

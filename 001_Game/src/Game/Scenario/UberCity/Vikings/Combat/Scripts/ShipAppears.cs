/*
 * Runs the corridor wave in which the drakkar arrives carrying enemies. Awake puts every NPC under
 * the ship's Enemies child into a paused explore state and stores it with its JumpToPoint.
 * StartWave disables input, shows a localized dialog after 1.5 s, and tweens the ship to
 * TargetPosition's x. When the tween ends, the engine stops, each enemy jumps after a random
 * delay, and input is restored. Once every stored enemy is dead, PerformUpdate reveals the
 * boarding trigger, and the player entering it finishes the wave.
 */
using System;
using System.Collections;
using System.Linq;
using Game.Combat.Common.Scripts.CombatCorridorFlow;
using Game.Combat.Common.Scripts.TriggerDelegation;
using static Game.Combat.Selectors.Pools.InGameDialogBox;
using Game.Scenario.UberCity.Vikings.Combat.Scripts.Components;
using Services.Audio;
using Services.Input;
using ElreZo.StateMachine;
using DG.Tweening;
using Game.Combat.Player.Scripts.AutoHandled.Generic;
using NonPlayableCharacters;
using UnityEngine;

namespace Game.Scenario.UberCity.Vikings.Combat.Scripts
{
  public class ShipAppears : CorridorWave, ITriggerDelegate
  {
    public Drakkar drakkar;
    public GameObject enterDrakkarPoint;

    private Transform shipTr;
    //States
    private bool _finished;
    private EnemyContainer[] _enemies;

    private void Awake()
    {
      shipTr = drakkar.transform;
      enterDrakkarPoint.SetActive(false);
      enterDrakkarPoint.GetComponent<TriggerEmitter>().triggerDelegate = this;
      var enemies = shipTr.Find("Enemies");
      var count = enemies.childCount;
      _enemies = new EnemyContainer[count];
      // Each NPC is initialized, set to Exploring, and paused, so it stays still on the ship until
      // MakeEnemyJumpToShip resumes it.
      for (int i = count - 1; i >= 0; i--)
      {
        var container = enemies.GetChild(i);
        var npc = container.GetComponentInChildren<NpcFSM>();
        npc.TriggerInitialization();
        npc.initialStateName = "Exploring";
        npc.GoToExploreState();
        npc.ManualPause();
        var jumpToPoint = container.GetComponentInChildren<JumpToPoint>();
        // After landing, the jump plays the land sound and switches the NPC to SeekingTarget.
        jumpToPoint.onFinished = (npcSelector) =>
        {
          AudioService.PlaySound("SFX_JumpLand");
          npc.CombatFsm.SetCurrentState("SeekingTarget");
        };
        _enemies[i] = new EnemyContainer()
        {
          npc = npc,
          jumpToPoint = jumpToPoint
        };
      }
    }
    
    public override void Prepare()
    {
      // The bottom cliff stays off during this wave; DrakkarSails.StartWave turns it back on.
      drakkar.ToggleBottomCliff(false);
    }

    public override void StartWave()
    {
      InputService.HandlerForCombat.Disable();
      var dropToPosition = transform.Find("TargetPosition");
      var dropToX = dropToPosition.position.x;
      // The dialog sequence runs in parallel with the movement sequence below. It is not chained
      // to that sequence.
      DOTween.Sequence()
          .AppendInterval(1.5f)
          .AppendCallback(() =>
          {
            var text = LocalizationManager.GetLocalizedValue("ship_arrives_rast");
            InGameDialog.SpawnDialogForPlayer(text, 2f);
          });
      drakkar.SetEngineStatus(true);
      // The ship waits 1 s, then eases out to the target x over 3 s.
      DOTween.Sequence()
          .AppendInterval(1f)
          .Append(shipTr.DOMoveX(dropToX, 3f).SetEase(Ease.OutQuint))
          .OnComplete(() =>
          {
            drakkar.SetEngineStatus(false);
            for (var i = _enemies.Length - 1; i >= 0; i--)
            {
              StartCoroutine(MakeEnemyJumpToShip(i));
            }

            InputService.HandlerForCombat.Enable();
          });
    }
    
    public override void PerformUpdate()
    {
      // This runs every frame. The trigger stays hidden while any enemy is alive, and once all are
      // dead it is set active again each frame.
      if (_enemies.Any(enemyContainer => !enemyContainer.npc.IsDead()))
      {
        return;
      }
      enterDrakkarPoint.SetActive(true);
    }
    

    public override bool IsCompleted()
    {
      return _finished;
    }

    public override void OnFinished()
    {
      _enemies = null;
    }
    
    private IEnumerator MakeEnemyJumpToShip(int index)
    {
      // A random 0–0.5 s delay staggers the jumps so enemies do not leave the ship together.
      var timeToOpenContainer = UnityEngine.Random.Range(0f, .5f);
      yield return new WaitForSeconds(timeToOpenContainer);
      var container = _enemies[index];
      var npc = container.npc;
      // Setting the combat FSM's initial state to Wait before GoToCombatState is followed by an
      // immediate switch to Handled, which carries the JumpToPoint bundle. ManualResume then
      // undoes the pause from Awake.
      npc.CombatFsm.initialStateName = "Wait";
      var jumpToPoint = container.jumpToPoint;
      npc.GoToCombatState();
      DataBundle bundle = DataBundle.Create().PutObject(jumpToPoint);
      npc.CombatFsm.SetCurrentState("Handled", bundle);
      npc.ManualResume();
    }

    public void OnDelegatedTriggerEnter2D(Collider2D other, Transform emitter)
    {
      // Only the player's collider counts. The emitter is not checked, because Awake registers
      // this wave only with enterDrakkarPoint's emitter.
      if (!enabled || other.name != SelectorsManager.Player.name)
      {
        return;
      }
      enterDrakkarPoint.SetActive(false);
      _finished = true;
    }

    public void OnDelegatedTriggerStay2D(Collider2D other, Transform emitter)
    {
    }

    public void OnDelegatedTriggerExit2D(Collider2D other, Transform emitter)
    {
    }

    private struct EnemyContainer
    {
      public NpcFSM npc;
      public JumpToPoint jumpToPoint;
    }
  }
}

/*
 * Runs a corridor wave that releases the enemies listed in waves one at a time, 1–2 s apart, with
 * at most four alive at once. An entry with a landPosition drops its enemy straight in from the
 * top. An entry without one hands its enemy to a free little drakkar from the LittleDrakkarPool
 * child, which sails right until it passes a random jump point and then makes the enemy jump off.
 * A global NPC_DEAD_COMPLETED listener lowers the alive counter. The wave completes once every
 * entry has been spawned and that counter is back to zero.
 */
using System;
using Game.Combat.Common.Scripts.CombatCorridorFlow;
using Game.Combat.Player.Scripts.AutoHandled.Generic;
using static Game.Combat.Selectors.Pools.InGameDialogBox;
using Outriders.Events;
using Services.Audio;
using Services.Input;
using ElreZo.StateMachine;
using UnityEngine;
using NonPlayableCharacters;

namespace Game.Scenario.UberCity.Vikings.Combat.Scripts
{
  public class CombatInDrakkar : CorridorWave
  {
    public Transform jumpPoints;
    public EnemySpawn[] waves;
    

    /// <summary>
    /// One boat for each child of LittleDrakkarPool, built in Prepare and advanced every frame by
    /// PerformUpdate.
    /// </summary>
    private LittleDrakkar[] _littleDrakkars;
    /// <summary>
    /// Goes up in SpawnEnemy and down in OnEnemyDead; it caps concurrent enemies at 4 and gates
    /// IsCompleted.
    /// </summary>
    private int _aliveCount;
    private float _timeSinceSpawned;
    private int _totalSpawned;
    private float _intervalToNextSpawn;

    [Serializable]
    public class EnemySpawn
    {
      public EnemyDefinition definition;
      public Transform landPosition;
    }

    private static string EventToListen
    {
      get { return "NPC_DEAD_COMPLETED"; }
    }

    public override void Prepare()
    {
      // A large starting value beats any spawn interval, so the first enemy appears on the first
      // update.
      _timeSinceSpawned = 99f;
      var td = transform.Find("LittleDrakkarPool");
      _littleDrakkars = new LittleDrakkar[td.childCount];
      var rightMargin = _parentBlock.BottomRightAnchor.position.x;
      for (var i = _littleDrakkars.Length - 1; i >= 0; i--)
      {
        _littleDrakkars[i] = new LittleDrakkar(td.GetChild(i), rightMargin);
      }
      // Removing before adding keeps a repeated Prepare from registering the handler twice.
      EventQueue.instance.RemoveListener(EventToListen, OnEnemyDead);
      EventQueue.instance.AddListener(EventToListen, OnEnemyDead);
    }

    public override void StartWave()
    {
    }

    public override void PerformUpdate()
    {
      _timeSinceSpawned += Time.deltaTime;
      // Boats keep moving after the last spawn so that empty ones can still sail off and reset.
      for (var i = _littleDrakkars.Length - 1; i >= 0; i--)
        _littleDrakkars[i].Update();
      // With 6 entries, spawning stops once _totalSpawned reaches 6.
      if (_totalSpawned > waves.Length - 1) return;
      if (_timeSinceSpawned > _intervalToNextSpawn && _aliveCount < 4) SpawnEnemy();
    }

    public override bool IsCompleted()
    {
      return _totalSpawned > waves.Length - 1 && _aliveCount == 0;
    }

    public override void OnFinished()
    {
      EventQueue.instance.RemoveListener(EventToListen, OnEnemyDead);
    }

    private void OnEnemyDead(Outriders.Events.Event data)
    {
      // The event is global, so deaths that happen while another wave is current must not change
      // this counter.
      if (_parentBlock.CurrentWave != this) return;
      _aliveCount--;
    }

    private void SpawnEnemy()
    {
      var enemySpawn = waves[_totalSpawned];
      var definition = enemySpawn.definition;
      if (enemySpawn.landPosition)
      {
        // The enemy starts in the EntranceFromTop state at the land position, with no boat.
        definition.SpawnWithState("EntranceFromTop", enemySpawn.landPosition.position);
      }
      else
      {
        // The enemy waits at the origin until a boat picks it up. If no boat is free, the method
        // returns before any counter or timer changes.
        var npc = definition.SpawnWithState("Wait", Vector3.zero);
        var drakkar = Array.Find(_littleDrakkars, candidate => candidate.IsAvailable);
        if (drakkar == null) return;
        drakkar.Spawn(npc, jumpPoints.GetChild(UnityEngine.Random.Range(0, jumpPoints.childCount)));
      }
      _aliveCount++;
      _timeSinceSpawned = 0f;
      _totalSpawned++;
      // The next spawn comes 1–2 s later, and only if fewer than 4 enemies are alive.
      _intervalToNextSpawn = UnityEngine.Random.Range(1f, 2f);
      definition.Reset();
    }

    /// <summary>
    /// A single boat: it carries one NPC right until it passes that NPC's jump point, then sails on
    /// empty past the screen edge and becomes available again.
    /// </summary>
    private class LittleDrakkar
    {
      private readonly Transform _tr;
      private readonly float _screenRightMargin;
      private readonly JumpToPoint _jumpToPoint;
      private NpcFSM _currentNpc;
      
      public bool IsAvailable { get; private set; }

      public LittleDrakkar(Transform tr, float screenRightMargin)
      {
        IsAvailable = true;
        _tr = tr;
        _screenRightMargin = screenRightMargin;
        _currentNpc = null;
        _jumpToPoint = _tr.GetComponent<JumpToPoint>();
      }

      public void Spawn(NpcFSM npc, Transform destinationPoint)
      {
        IsAvailable = false;
        _currentNpc = npc;
        var selector = npc.CombatFsm.Selector;
        selector.Transform.SetParent(_tr);
        // The NPC rides parented 0.2 units above the boat, with cliff checks and hit reception
        // off. The onFinished callback turns both back on after the jump and sends the NPC to
        // SeekingTarget.
        selector.Transform.localPosition = new Vector3(0f, .2f, 0f);
        selector.Feet.checkCliffOverlap = false;
        selector.HitReceiver.Disable(true);
        _jumpToPoint.destinationPoint = destinationPoint;
        _jumpToPoint.onFinished = npcSelector =>
        {
          npcSelector.HitReceiver.Enable();
          npcSelector.Feet.checkCliffOverlap = true;
          npcSelector.CombatStateMachine.SetCurrentState("SeekingTarget");
        };
        AudioService.PlaySound("SFX_Ch4_Vikings_Drakkar_Small", _tr.gameObject);
      }

      public void Update()
      {
        if (IsAvailable) return;
        var pos = _tr.localPosition;
        var worldPos = _tr.position;
        // The boat is empty after its drop-off. It keeps moving at 15 units/s until its world x is
        // more than 5 past the right margin, then snaps back to local x 0 and frees itself.
        if (!_currentNpc)
        {
          pos.x += 15f * Time.deltaTime;
          _tr.localPosition = pos;
          if (worldPos.x > _screenRightMargin + 5f)
          {
            pos.x = 0f;
            _tr.localPosition = pos;
            IsAvailable = true;
          }

          return;
        }
        if (worldPos.x < _jumpToPoint.destinationPoint.position.x)
        {
          pos.x += 15f * Time.deltaTime;
          _tr.localPosition = pos;
          return;
        }
        // Once past the jump point x, the NPC gets the Handled state with the JumpToPoint in its
        // bundle, is unparented from the boat, and is released.
        var bundle = DataBundle.Create().PutObject(_jumpToPoint);
        _currentNpc.CombatFsm.SetCurrentState("Handled", bundle, true);
        _currentNpc.CombatFsm.Selector.Transform.SetParent(null);
        _currentNpc = null;
      }
    }
  }
}

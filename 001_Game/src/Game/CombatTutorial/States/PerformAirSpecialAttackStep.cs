/*
 * Tutorial step for the aerial special attack, in which an enemy is spawned at each spawn
 * transform, facing the direction taken from that transform. The step completes a little over a
 * second after the player hits one with the attack named by attackState. Every update keeps the
 * enemies at 999 health and the player's special attack level fully charged. It also checks the
 * one-second delay after the latest matching hit.
 */
using Game.Combat;
using Game.Events;
using NonPlayableCharacters;
using Outriders.Events;
using UnityEngine;
using ElreZo.StateMachine;

namespace Game.CombatTutorial.States
{
  public class PerformAirSpecialAttackStep : TutorialStep
  {
    public Transform[] enemySpawnPositions;
    public GameObject attackState;

    private bool _hitSuccess;
    private float _hitAt;
    private NpcFSM[] _enemies;

    public override void PerformEnter(DataBundle bundle)
    {
      base.PerformEnter(bundle);

      EventQueue.instance.RemoveListener("Player_Hit_An_Enemy", OnPlayerHitAnEnemy);
      EventQueue.instance.AddListener("Player_Hit_An_Enemy", OnPlayerHitAnEnemy);

      _enemies = new NpcFSM[enemySpawnPositions.Length];
      for (int i = 0, enemyCount = _enemies.Length; i < enemyCount; i++)
      {
        var position = enemySpawnPositions[i];
        _enemies[i] = _director.SpawnNonAttackerNpc(position.position, position.GetDirOf());
      }
    }

    public override void PerformUpdate()
    {
      base.PerformUpdate();

      foreach (var npcFsm in _enemies)
      {
        npcFsm.GameCharacter.SetTotalHealthPoints(999);
      }

      SelectorsManager.Player.CombatFSM.specialAttackLevel.FullCharge();

      if (_hitSuccess && Time.time - _hitAt > 1)
      {
        AllActionsCompleted();
      }
    }

    private void OnPlayerHitAnEnemy(global::Outriders.Events.Event eventData)
    {
      if (((PlayerHitAnEnemy)eventData.data).attackName != attackState.name) return;

      ButtonObjectiveCompleted();
      _hitSuccess = true;
      _hitAt = Time.time;
    }
  }
}

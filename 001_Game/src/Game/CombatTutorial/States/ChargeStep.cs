/*
 * Tutorial step that asks the player to kill one weak, passive enemy while a given combo tree is
 * active. The enemy is spawned on enter with enemyLife health points, which is 1 by default.
 * CheckCompletion respawns it whenever at least a second has passed and it is no longer active in
 * the hierarchy. It completes the step and plays the rest music cue once the combo tree is active
 * and the enemy is dead.
 */
using Game.Combat.Player.Scripts.ComboSystem;
using Game.CombatTutorial.NewTutorial.Helpers;
using GameGUI.Combat;
using NonPlayableCharacters;
using Services.Audio;
using UnityEngine;
using ElreZo.StateMachine;

namespace Game.CombatTutorial.States
{
  public class ChargeStep : TutorialStep
  {
    public int enemyLife = 1;
    public ComboTree attackState;
    public Transform spawnEnemyPosition;

    private NpcFSM _spawnedEnemy;

    public override void PerformEnter(DataBundle bundle)
    {
      base.PerformEnter(bundle);
      SpawnNewEnemy();
    }

    protected override void CheckCompletion()
    {
      if (TimeSinceStarted >= 1f && !IsEnemyActive())
      {
        SpawnNewEnemy();
      }

      if (attackState.Active && IsEnemyDead())
      {
        ButtonObjectiveCompleted();
        AudioService.PlaySound("MUS_Tutorial_Rest", null);
        AllActionsCompleted();
      }
    }

    private bool IsEnemyDead()
    {
      return _spawnedEnemy && _spawnedEnemy.IsDead();
    }

    private bool IsEnemyActive()
    {
      return _spawnedEnemy && _spawnedEnemy.gameObject.activeInHierarchy;
    }

    private void SpawnNewEnemy()
    {
      _spawnedEnemy = _director.SpawnNonAttackerNpc(spawnEnemyPosition.position, -1);
      _spawnedEnemy.GameCharacter.SetTotalHealthPoints(enemyLife);
      _spawnedEnemy.CombatFsm.OverrideBrain(new PassiveBrain(_spawnedEnemy.CombatFsm.Selector));
    }
  }
}

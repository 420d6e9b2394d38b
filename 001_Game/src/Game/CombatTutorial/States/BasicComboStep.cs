/*
 * Tutorial step that spawns unkillable, passive enemies and waits for the player to hit one with a
 * specific attack. The step finishes a little over a second after that hit. PerformEnter
 * subscribes to the player-hit event and spawns one enemy per spawn point through the director.
 * PerformUpdate resets their health to 999 every frame. The hit handler records a matching hit and
 * its time, CheckCompletion ends the step once more than a second has passed since then, and
 * PerformExit unsubscribes.
 */
using Game.CombatTutorial.NewTutorial.Helpers;
using Game.Events;
using NonPlayableCharacters;
using Outriders.Events;
using UnityEngine;
using ElreZo.StateMachine;

namespace Game.CombatTutorial.States
{
  public class BasicComboStep : TutorialStep
  {
    public GameObject attackState;
    public Transform[] spawnEnemyPositions;

    private NpcFSM[] _spawnedEnemies;

    private bool _hitSuccess;
    private float _hitAt;

    public override void PerformEnter(DataBundle bundle)
    {
      base.PerformEnter(bundle);

      // Removing first keeps a single subscription when the step is entered again.
      EventQueue.instance.RemoveListener("Player_Hit_An_Enemy", OnPlayerHitAnEnemy);
      EventQueue.instance.AddListener("Player_Hit_An_Enemy", OnPlayerHitAnEnemy);

      _hitSuccess = false;
      
      _spawnedEnemies = new NpcFSM[spawnEnemyPositions.Length];
      for (int i = 0; i < spawnEnemyPositions.Length; i++) {
        SpawnNewEnemy(spawnEnemyPositions[i].position, i);
      }
    }

    public override void PerformUpdate ()
    {
      base.PerformUpdate ();
      foreach (var npcFsm in _spawnedEnemies)
      {
        npcFsm.GameCharacter.SetTotalHealthPoints(999);
      }
    }

    private void OnPlayerHitAnEnemy(global::Outriders.Events.Event eventData)
    {
      // A hit counts only when its attack name equals the name of the attackState object, and each
      // later match moves _hitAt forward again.
      if (((PlayerHitAnEnemy) eventData.data).attackName != attackState.name) return;
      
      ButtonObjectiveCompleted();
      _hitSuccess = true;
      _hitAt = Time.time;
    }

    protected override void CheckCompletion()
    {
      base.CheckCompletion();
      
      if (_hitSuccess && Time.time - _hitAt > 1)
      {
        AllActionsCompleted();
      }
    }

    public override void PerformExit ()
    {
      base.PerformExit ();
      EventQueue.instance.RemoveListener("Player_Hit_An_Enemy", OnPlayerHitAnEnemy);
    }

    private void SpawnNewEnemy(Vector3 position, int index)
    {
      var newEnemy = _director.SpawnNonAttackerNpc(position, -1);
      newEnemy.GameCharacter.SetTotalHealthPoints(999);
      newEnemy.CombatFsm.OverrideBrain(new PassiveBrain(newEnemy.CombatFsm.Selector));
      _spawnedEnemies[index] = newEnemy;
    }
  }
}

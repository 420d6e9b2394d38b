/*
 * Tutorial step that waits for the player's melee state machine to enter the state named like
 * stateToReach. It marks the objective at once and completes more than one second later.
 */
using ElreZo.StateMachine;
using UnityEngine;

namespace Game.CombatTutorial.States
{
  public class ReachStateStep : TutorialStep
  {
    public GameObject stateToReach;
    private bool _completed;
    private float _completedAt;

    public override void PerformEnter(DataBundle bundle)
    {
      base.PerformEnter(bundle);
      _completed = false;
    }

    protected override void CheckCompletion()
    {
      if (_completed)
      {
        if (Time.time - _completedAt > 1) Completed();
        return;
      }

      if (_provider.RastMeleeFsm.currentStateName != stateToReach.name) return;
      
      _completed = true;
      _completedAt = Time.time;
      ButtonObjectiveCompleted();

    }

    private void Completed()
    {
      ButtonObjectiveCompleted();
      AllActionsCompleted();
    }
  }
}

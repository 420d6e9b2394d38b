/*
 * Tutorial step that shows a pickable bullet and waits until the player has one available, no
 * earlier than one second after entering. It marks the objective at that moment and completes more
 * than two seconds later.
 */
using UnityEngine;
using ElreZo.StateMachine;

namespace Game.CombatTutorial.States
{
  public class PickBulletStep : TutorialStep
  {
    private GameObject _bulletGameObject;

    private float _completedAt = NOT_COMPLETED;

    private bool IsObjectiveCompleted
    {
      get { return _completedAt > NOT_COMPLETED; }
    }
    
    public override void Initialize(IState parent, Transform objectTr)
    {
      base.Initialize(parent, objectTr);
      _bulletGameObject = transform.Find("PickableBullet").gameObject;
      _bulletGameObject.SetActive(false);
    }

    public override void PerformEnter(DataBundle bundle)
    {
      base.PerformEnter(bundle);
      _completedAt = NOT_COMPLETED;
      _bulletGameObject.SetActive(true);
    }

    public override void PerformExit()
    {
      base.PerformExit();
      _bulletGameObject.SetActive(false);
    }

    protected override void CheckCompletion()
    {
      if (!IsObjectiveCompleted)
      {
        if (TimeSinceStarted < 1f || !SelectorsManager.Player.BulletCollection.IsOneAvailable) return;

        // For example, a bullet available at 3.4 s completes the step once more than 5.4 s have
        // elapsed.
        _completedAt = TimeSinceStarted;

        ButtonObjectiveCompleted();
      }
      else if (TimeSinceStarted - _completedAt > 2f)
      {
        AllActionsCompleted();
      }
    }


    /// <summary>
    /// Sentinel below any real elapsed time, so IsObjectiveCompleted stays false until a completion
    /// time is recorded.
    /// </summary>
    private const float NOT_COMPLETED = -99;
  }
}
